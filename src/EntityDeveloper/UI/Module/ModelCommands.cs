using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.Project;
using EntityDeveloper.Storage;

namespace EntityDeveloper.NetShell
{
    // The model commands of the Model menu and of Model Explorer's menus (EntityDeveloperUI declares
    // them), on the active model project and the object they are invoked for: each runs what the
    // model's ORM holds for it (its action provider, dialog provider, descriptor, mapper), and is
    // enabled as the ORM's descriptor says. On an open diagram the diagram's own actions come first
    // (EdDocument), so what is added also gets its shape.
    internal static class ModelCommands
    {
        /// <summary>
        /// The command group name. ModelExplorerControl looks these commands up under the same
        /// string, so the two must stay equal.
        /// </summary>
        private const string Group = "EdModelCommands";

        public static void Register(CommandTargetHelper target)
        {
            // Commands whose check is simply true need only an open project, because Add tests for
            // a null project before asking the check.
            Add(target, "AddClass", (p, o) => true, (p, o) => p.Model.GetActionProvider().AddNewClass(true));
            Add(target, "AddAssociation", (p, o) => true, (p, o) => p.Model.GetActionProvider().AddNewAssociation());
            Add(target, "AddInheritance", (p, o) => true, (p, o) => p.Model.GetActionProvider().AddNewInheritance());
            // Complex types, enum types and methods are offered only when the model's ORM
            // descriptor supports them. The explorer hides the matching tree groups by the same
            // flags.
            Add(target, "AddComplexType", (p, o) => p.Model.GetModelDescriptor().IsComplexTypeSupported, (p, o) => p.Model.GetActionProvider().AddNewComplexType(true));
            Add(target, "AddEnumType", (p, o) => p.Model.GetModelDescriptor().GetEnumSupported(p.Model), (p, o) => p.Model.GetActionProvider().AddNewEnumType());
            Add(target, "AddMethod", (p, o) => p.Model.GetModelDescriptor().IsMethodSupported, (p, o) => AddMethod(p.Model));
            Add(target, "AddDiagram", (p, o) => true, (p, o) => p.CreateDiagram(NamesValidator.GetNewDiagramName(p.Model), null, false));
            Add(target, "AddTemplate", (p, o) => true, (p, o) => AddTemplate(p));
            Add(target, "AddBlankTemplate", (p, o) => true, (p, o) => AddBlankTemplate(p));
            Add(target, "AddTemplateFromFile", (p, o) => true, (p, o) => AddTemplateFromFile(p));
            // The object is the instance the command is invoked for. A template is enabled or
            // disabled only when that instance is a ModelTemplate.
            Add(target, "EnableTemplate", (p, o) => o is ModelTemplate, (p, o) => ((ModelTemplate)o).IsUsed = true);
            Add(target, "DisableTemplate", (p, o) => o is ModelTemplate, (p, o) => ((ModelTemplate)o).IsUsed = false);
            Add(target, "RegenerateStorage", (p, o) => p.Model.GetModelDescriptor().IsSynchronizationMappingSupported,
                (p, o) => Services.GetUndoHelper(p.Model).ExecuteInTransaction("Regenerate Storage and Mapping", () =>
                {
                    // The mapper is created fresh for each run, and the whole regeneration is one
                    // undo step named "Regenerate Storage and Mapping".
                    p.Model.GetModelDescriptor().CreateModelMapper(p.Model).RegenerateMapping();
                    return true;
                }));

            // On the selected object.
            Add(target, "AddProperty", (p, o) => o is BaseClass, (p, o) => Select(p, p.Model.GetActionProvider().AddNewProperty((BaseClass)o, true)));
            Add(target, "AddEnumMember", (p, o) => o is EnumType, (p, o) => Select(p, p.Model.GetActionProvider().AddNewEnumTypeMember((EnumType)o)));
            // Preview also needs a query executor service registered for the model. Without one,
            // the command stays disabled even when the ORM supports query execution.
            Add(target, "RetrieveData", (p, o) => o is Class && p.Model.GetModelDescriptor().IsQueryExecutionSupported && Services.GetService<ModelServices.ModelQueryExecutorService>(p.Model) != null, (p, o) => p.Model.GetDialogProvider().ShowClassPreviewData((Class)o));
            Add(target, "EditAttributes", (p, o) => o is AttributedModelObject && p.Model.GetModelDescriptor().IsAttributesSupport,
                (p, o) => p.Model.GetDialogProvider().ShowAttributesEditor(new List<AttributedModelObject> { (AttributedModelObject)o }, true));
            // By precedence this reads as: for a Class, the class flag; otherwise (o is
            // Association && association flag). Any other object leaves the command disabled.
            Add(target, "MappingDetails", (p, o) => o is Class ? p.Model.GetModelDescriptor().IsClassMappingDetailsSupported : o is Association && p.Model.GetModelDescriptor().IsAssociationMappingDetailsSupported,
                (p, o) => p.Model.GetDialogProvider().ShowMappingDetailsDialog(o));
            Add(target, "ResultMappingDetails", (p, o) => o is Method, (p, o) => p.Model.GetDialogProvider().ShowMethodResultTypeMappingDitailsDialog((Method)o));
            Add(target, "ConfigureBehaviour", (p, o) => o is Class && p.Model.GetModelDescriptor().IsCRUDSupported, (p, o) => p.Model.GetDialogProvider().ShowClassMethodMappingDialog((Class)o));
            Add(target, "TransformClasses", (p, o) => o is BaseClass && p.Model.GetModelDescriptor().IsClassTransformationSupported,
                (p, o) => new TransformWizard(new List<BaseClass> { (BaseClass)o }).ShowWizard(ServiceManager.Windows.DialogOwner));
            // StorageActions is null when the model has no storage model, so both storage commands
            // are disabled then.
            Add(target, "SelectStorage", (p, o) => o is ModelObjectBase && StorageActions(p) != null, (p, o) => StorageActions(p).FindAndSelectStorageObjects(new List<ModelObjectBase> { (ModelObjectBase)o }));
            Add(target, "CreateStorage", (p, o) => o is ModelObjectBase && StorageActions(p) != null, (p, o) => StorageActions(p).CreateStorageAndMapping(new List<ModelObjectBase> { (ModelObjectBase)o }));
            // A target diagram must exist: the active one of this model, or else any open diagram
            // of the project (see ActiveDiagram).
            Add(target, "AddOnDiagram", (p, o) => (o is BaseClass || o is EnumType) && ActiveDiagram(p) != null, (p, o) => AddOnDiagram(p, o, false));
            Add(target, "AddOnDiagramWithRelated", (p, o) => (o is BaseClass || o is EnumType) && ActiveDiagram(p) != null, (p, o) => AddOnDiagram(p, o, true));
            Add(target, "FindOnDiagrams", (p, o) => o is BaseClass || o is EnumType, (p, o) => FindOnDiagrams(p, (ModelObjectBase)o));
        }

        // A command on the active project, enabled while it is open and enabled(project, object) holds.
        private static void Add(CommandTargetHelper target, string name, Func<ModelProject, object, bool> enabled, Action<ModelProject, object> invoke)
        {
            // The first delegate runs the command and the second updates its state. Both read the
            // active project at call time, so the commands follow whichever project is active.
            target.RegisterCommandHandlers(name, Group,
                delegate(ICommand command, ref CommandStatus status, object instance) { invoke(ModelProjectManager.Current.ActiveProject, instance); },
                delegate(ICommand command, ref CommandStatus status, object instance)
                {
                    ModelProject project = ModelProjectManager.Current.ActiveProject;
                    command.Enabled = project != null && enabled(project, instance);
                });
        }

        // What was added is selected in the model's views.
        private static void Select(ModelProject project, object added)
        {
            // A null result adds nothing to the selection.
            if (added != null)
                Services.GetSelectionService(project.Model).SelectObject(null, added);
        }

        // A new method joins the model when its editor is confirmed, as one undo step.
        private static void AddMethod(ContextModel model)
        {
            // The method joins the model inside the transaction, before its editor opens. The
            // editor's answer becomes the transaction's result.
            Method method = model.CreateNewMethod();
            Services.GetUndoHelper(model).ExecuteInTransaction("Add Method", () =>
            {
                model.AddMethod(method);
                return model.GetDialogProvider().ShowMethodEditor(method, false, false);
            });
        }

        private static IStorageActionProvider StorageActions(ModelProject project)
        {
            IStorageModelProvider provider = project.Model as IStorageModelProvider;
            // Null when the model does not provide storage or its storage model is not loaded.
            return provider != null && provider.StorageModel != null ? provider.StorageModel.ActionProvider : null;
        }

        // The diagram of the project in the active document window, else its first open one.
        private static EdDocument ActiveDiagram(ModelProject project)
        {
            EdDocument active = ServiceManager.Documents.ActiveDocument as EdDocument;
            // The active document counts only if it shows this project's model. Otherwise the
            // first open diagram is used, or null when none is open.
            return active != null && active.Model == project.Model ? active : project.OpenedDiagrams.FirstOrDefault();
        }

        private static void AddOnDiagram(ModelProject project, object element, bool withRelated)
        {
            List<BaseClass> classes = new List<BaseClass>();
            List<EnumType> enumTypes = new List<EnumType>();
            // Only a BaseClass or an EnumType reaches here, as the enabled check requires.
            // Everything that is not a BaseClass is cast to EnumType.
            if (element is BaseClass)
                classes.Add((BaseClass)element);
            else
                enumTypes.Add((EnumType)element);
            // ActiveDiagram is evaluated again here and is non-null while the command is enabled.
            DiagramUtils.AddOnDiagram(ActiveDiagram(project).Diagram, project.Model, classes, enumTypes, withRelated);
        }

        // Opens the first diagram that shows the object (an open one by its shapes, a closed one by
        // its view file) and selects the object there.
        private static void FindOnDiagrams(ModelProject project, ModelObjectBase element)
        {
            // Diagrams are tried in the model's settings order, and the first one that shows the
            // object wins.
            foreach (ModelDiagram diagram in project.Model.Settings.Diagrams)
            {
                EdDocument open = project.OpenedDiagrams.FirstOrDefault(d => d.ModelDiagram == diagram);
                // An open diagram is checked through its live view models, which may hold unsaved
                // shapes. A closed one is checked through its saved view file.
                bool shown = open != null ? open.Diagram.GetService<Devart.Diagram.DiagramSyncService>().GetViewModel(element) != null : diagram.CheckViewFileContainsObject(element);
                if (!shown)
                    continue;
                EdDocument document = (EdDocument)project.OpenDiagram(diagram);
                // The object is selected after the diagram opens, so the diagram's view takes the
                // selection too.
                Services.GetSelectionService(project.Model).SelectObject(null, element);
                DiagramUtils.EnsureVisibility(document.Diagram, element);
                return;
            }
            // Reached only when no diagram shows the object. The object's ToString names it in the
            // message.
            ServiceManager.Messages.ShowMessage(ServiceManager.Windows.DialogOwner, string.Format("'{0}' is not shown on any diagram.", element));
        }

        // New Template: one of the templates the model's ORM offers (those it has the text of), added to
        // the model and opened.
        private static void AddTemplate(ModelProject project)
        {
            // Descriptors without template text are left out. When none remain, the list is empty
            // and Choose returns null, so nothing is added.
            List<PredefinedTemplateDescriptor> templates = project.Model.GetModelDescriptor().GetPredefinedTemplates().Where(t => !string.IsNullOrEmpty(t.TemplateText)).ToList();
            PredefinedTemplateDescriptor chosen = TemplateChoiceForm.Choose(templates);
            if (chosen != null)
                AddAndOpen(project, new ModelTemplate(chosen.DisplayName, chosen.Name, project.Model));
        }

        // New Blank Template: an empty template file beside the model, named "Template", "Template1", ...
        private static void AddBlankTemplate(ModelProject project)
        {
            string folder = Path.GetDirectoryName(project.Moniker);
            string name = TemplateDocumentFactory.DefaultTemplateName;
            // A name is taken if a template of the model has it or its file already exists. With
            // Template and Template1 taken, the result is Template2.
            for (int i = 1; project.Model.Settings.Templates.Any(t => t.Name == name) || File.Exists(Path.Combine(folder, name + ".tmpl")); i++)
                name = TemplateDocumentFactory.DefaultTemplateName + i;
            // The loop guarantees the file is new, so WriteAllText creates an empty file and never
            // overwrites one.
            File.WriteAllText(Path.Combine(folder, name + ".tmpl"), string.Empty);
            AddAndOpen(project, new ModelTemplate(name, TemplateType.User, project.Model) { FileName = name + ".tmpl" });
        }

        // New Template From File: a template file chosen on disk (kept by a path relative to the model
        // when it is in the model's folder).
        private static void AddTemplateFromFile(ModelProject project)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "New Template From File";
                dialog.Filter = EdRes.TemplateFileFilter;
                if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
                    return;
                string file = dialog.FileName;
                string folder = Path.GetDirectoryName(project.Moniker);
                // Only a file directly in the model's folder becomes relative, compared
                // case-insensitively. A file in a subfolder keeps its full path.
                if (string.Equals(Path.GetDirectoryName(file), folder, StringComparison.InvariantCultureIgnoreCase))
                    file = Path.GetFileName(file);
                // The template is named after the file without its extension, e.g. "Orders" for
                // "Orders.tmpl".
                AddAndOpen(project, new ModelTemplate(Path.GetFileNameWithoutExtension(file), TemplateType.User, project.Model) { FileName = file });
            }
        }

        private static void AddAndOpen(ModelProject project, ModelTemplate template)
        {
            // The template joins the model's settings before its document opens.
            project.Model.Settings.AddTemplate(template);
            TemplateDocumentFactoryService.Instance.OpenDocument(project, template);
        }

        // The list of the ORM's templates that New Template chooses from.
        private sealed class TemplateChoiceForm : Form
        {
            private readonly ListBox list = new ListBox();

            private TemplateChoiceForm(List<PredefinedTemplateDescriptor> templates)
            {
                Text = "New Template";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                ClientSize = new System.Drawing.Size(360, 250);
                list.SetBounds(12, 12, 336, 192);
                list.DisplayMember = "Name";
                list.Items.AddRange(templates.ToArray());
                // The first template is preselected, so OK returns one without a click.
                if (list.Items.Count > 0)
                    list.SelectedIndex = 0;
                // Setting DialogResult closes the modal form, so a double click acts as OK.
                list.DoubleClick += delegate { DialogResult = DialogResult.OK; };
                Button ok = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK };
                ok.SetBounds(192, 214, 75, 24);
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                cancel.SetBounds(273, 214, 75, 24);
                Controls.AddRange(new Control[] { list, ok, cancel });
                AcceptButton = ok;
                CancelButton = cancel;
            }

            public static PredefinedTemplateDescriptor Choose(List<PredefinedTemplateDescriptor> templates)
            {
                using (TemplateChoiceForm form = new TemplateChoiceForm(templates))
                    return form.ShowDialog(ServiceManager.Windows.DialogOwner) == DialogResult.OK ? form.list.SelectedItem as PredefinedTemplateDescriptor : null;
            }
        }
    }
}
