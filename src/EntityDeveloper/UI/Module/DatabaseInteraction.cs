using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper
{
    internal static class DatabaseInteraction
    {
        // The create-model wizard for the ORM: the new model, the classes to show on its first
        // diagram and whether to make a diagram per schema; null when the user cancels.
        public static ContextModel LaunchREWizard(ModelDescriptor descriptor, out List<Class> classesToAdd, out bool splitDiagramsBySchemas)
        {
            classesToAdd = null;
            splitDiagramsBySchemas = false;
            using (UpdateWizard wizard = new UpdateWizard(descriptor))
            {
                if (wizard.ShowWizard(ServiceManager.Windows.DialogOwner) != DialogResult.OK || wizard.Model == null)
                    return null;
                classesToAdd = wizard.AddedClasses;
                splitDiagramsBySchemas = wizard.SplitDiagramsBySchemas;
                // The ORM's code generation template in the language chosen on the wizard's template page.
                string templateName = descriptor.GetDefaultTemplateName(wizard.DefaultModelTemplateLanguage);
                PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Find(t => t.Name == templateName);
                if (template != null)
                    wizard.Model.Settings.AddTemplate(new ModelTemplate(template.DisplayName, template.Name, wizard.Model) { Description = template.Description });
                return wizard.Model;
            }
        }
    }
}
