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
                return wizard.Model;
            }
        }
    }
}
