/*
 * Shell document factory that never hands back a document of its own; it creates or loads a
 * ModelProject, and that project opens the diagram. For an existing file already held by a loaded
 * project it only activates that project. Otherwise, outside StartupInfo.IsUnderVs it first closes
 * the active project, then either runs the new-model wizard and builds diagrams, optionally one
 * per schema, or loads the file and picks a diagram to open. Once that work is done it throws
 * OperationAbortedException so the shell stops its own document creation. Subclasses supply the
 * ModelDescriptor for a view; EntityDacDocumentFactory is a single instance that writes the view
 * into its descriptor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Devart.Shell;
using EntityDeveloper.Project;
using System.Windows.Forms;

namespace EntityDeveloper.NetShell
{
    internal abstract class EdDocumentFactory : IDocumentFactory
    {
        protected abstract ModelDescriptor GetModelDescriptor(string view);

        #region IDocumentFactory
        /// <summary>
        /// Always reports false, whatever the moniker or view.
        /// </summary>
        public bool IsDocumentViewSupported(string moniker, string view)
        {
            return false;
        }

        /// <summary>
        /// The explicit interface form drops isModal and forwards the rest to the public overload.
        /// </summary>
        IDocument IDocumentFactory.CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
        {
            return CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item);
        }

        /// <summary>
        /// Returns null only in the two early cases; every other path ends in an exception.
        /// </summary>
        public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            var underVs = StartupInfo.IsUnderVs;

            ModelProject modelProject = null;
            if (!createNew)
            {
                // When a loaded project already has this moniker, it is activated on the requested
                // view and no document is produced.
                modelProject = ModelProjectManager.Current.FindProject(moniker);
                if (modelProject != null)
                {
                    modelProject.Activate(view);
                    return null; // no new document will be opened
                }
            }

            if (!underVs)
            {
                // Outside StartupInfo.IsUnderVs the active project is closed before another is
                // opened; if CloseProject returns false the whole request stops here.
                ModelProject oldModelProject = ModelProjectManager.Current.ActiveProject;
                if (oldModelProject != null && !ModelProjectManager.Current.CloseProject(oldModelProject))
                    return null; // user cancelled the closing of the project, nothing more to do
            }

            if (createNew)
                CreateProjectAndOpenDiagram(moniker, view);
            else
                LoadProjectAndOpenDiagram(moniker, view);

            // throw an exception to prevent the creation of a new ModelProject (the correct ModelProject was already created during the call of CreateDiagram/OpenDiagram above)
            throw new OperationAbortedException();
        }
        #endregion

        /// <summary>
        /// When CreateModel returns null no project is created, and CreateDocument still throws
        /// after this returns.
        /// </summary>
        private void CreateProjectAndOpenDiagram(string moniker, string view)
        {
            List<Class> classesToAdd;
            bool splitDiagramsBySchemas;
            var contextModel = CreateModel(view, out classesToAdd, out splitDiagramsBySchemas);
            if (contextModel == null)
                return; // user cancelled the dialog, nothing more to do
            contextModel.FullFileName = moniker;
            var project = ModelProjectManager.Current.CreateProject(moniker, contextModel, true);
            // Without schema splitting, all classes chosen in the wizard go into one diagram under
            // a new name, with true passed as the third argument.
            if (!splitDiagramsBySchemas)
            {
                project.CreateDiagram(NamesValidator.GetNewDiagramName(contextModel), classesToAdd, true);
            }
            else
            {
                // Defaults apply when there is no vendor; with a vendor whose CurrentSchema is
                // "dbo", the main diagram is named "dboDiagram" and "dbo" classes join it.
                string mainDiagramName = "DefaultDiagram";
                var schemaFilteredClass = "";
                if (contextModel.GetVendor() != null)
                {
                    schemaFilteredClass = contextModel.GetVendor().CurrentSchema;
                    mainDiagramName = schemaFilteredClass + "Diagram";
                }

                var mainDiagramClasses = new List<Class>();
                var schemaSortedClasses = contextModel.GetModelDescriptor().CreateModelClassesSorter(contextModel).SortBySchemas();
                foreach (var schemaClasses in schemaSortedClasses)
                {
                    // Classes with no schema or in the current schema go to the main diagram;
                    // every other schema gets its own diagram, e.g. schemas "", "dbo" and "sales"
                    // with current "dbo" give the main diagram plus "salesDiagram".
                    if (string.IsNullOrEmpty(schemaClasses.Key) || schemaClasses.Key == schemaFilteredClass)
                        mainDiagramClasses.AddRange(schemaClasses.Value);
                    else
                        project.CreateDiagram(NamesValidator.GetValidDiagramName(contextModel, schemaClasses.Key + "Diagram"), schemaClasses.Value, false);
                }
                // The main diagram is also created when it would be empty but Settings holds no
                // diagrams, so a model with no classes still gets a diagram.
                if (mainDiagramClasses.Count != 0 || contextModel.Settings.Diagrams.Count == 0)
                    project.CreateDiagram(NamesValidator.GetValidDiagramName(contextModel, mainDiagramName), mainDiagramClasses, true);
                // When no diagram is flagged as default, the first one in Settings receives the
                // flag.
                if (contextModel.Settings.Diagrams.Count(d => d.DefaultDiagram) == 0)
                    contextModel.Settings.Diagrams.First().DefaultDiagram = true;
            }
        }

        private void LoadProjectAndOpenDiagram(string moniker, string viewFile)
        {
            var model = LoadModel(moniker);
            if (model == null)
                return; // something wrong happened during loading, nothing more to do
            var project = ModelProjectManager.Current.CreateProject(moniker, model, false);
            if (project.Model.Settings.Diagrams.Count > 0)
            {
                // Chooses the diagram whose ViewFile equals the requested view, ignoring case;
                // failing that, the default diagram; failing both, the first diagram, which is
                // then marked default.
                var diagram = project.Model.Settings.Diagrams.FirstOrDefault(d => string.Equals(d.ViewFile, viewFile, StringComparison.InvariantCultureIgnoreCase))
                    ?? project.Model.Settings.Diagrams.FirstOrDefault(d => d.DefaultDiagram);
                if (diagram == null)
                {
                    diagram = project.Model.Settings.Diagrams[0];
                    diagram.DefaultDiagram = true;
                }
                project.OpenDiagram(diagram);
            }
            else
            {
                // For moniker "Shop.model" this checks "Shop.model.view", and the diagram made
                // from it is named "Shop.model" because only ".view" is stripped.
                string fileName = moniker + ".view";
                if (File.Exists(fileName))
                {
                    var newDiagram = new ModelDiagram(Path.GetFileNameWithoutExtension(fileName), model);
                    newDiagram.DefaultDiagram = true;
                    project.Model.Settings.AddDiagram(newDiagram);
                    project.OpenDiagram(newDiagram);
                }
                else
                {
                    // With neither stored diagrams nor a view file, a diagram named after the
                    // model plus "Diagram" is created with null classes.
                    project.CreateDiagram(NamesValidator.GetValidDiagramName(model, model.Name + "Diagram"), null, true);
                }
            }
        }

        /// <summary>
        /// Under StartupInfo.IsUnderVs, any exception from ValidateLaysense becomes
        /// OperationAbortedException, stopping before the wizard runs; otherwise LaunchREWizard
        /// supplies the model and both out values.
        /// </summary>
        private ContextModel CreateModel(string view, out List<Class> classesToAdd, out bool splitDiagramsBySchemas)
        {
            var descriptor = GetModelDescriptor(view);
            if (StartupInfo.IsUnderVs)
                try
                {
                    EdProductInfo.Instance.ValidateLaysense((int)EDFeature.NewModel, descriptor);
                }
                catch
                {
                    throw new OperationAbortedException();
                }

            return DatabaseInteraction.LaunchREWizard(descriptor, out classesToAdd, out splitDiagramsBySchemas);
        }

        private ContextModel LoadModel(string moniker)
        {
            // A null from LoadFromFile is turned into an exception, so this method never returns
            // null.
            var contextModel = EdModelManager.LoadFromFile(moniker);
            if (contextModel == null)
                throw new EDApplicationException("File type is not supported.");

            if (StartupInfo.IsUnderVs)
                try
                {
                    // Uses the same EDFeature.NewModel check as CreateModel, with the descriptor
                    // taken from the loaded model.
                    EdProductInfo.Instance.ValidateLaysense((int)EDFeature.NewModel, contextModel.GetModelDescriptor());
                }
                catch
                {
                    throw new OperationAbortedException();
                }
            return contextModel;
        }
    }

    #region EntityDacDocumentFactory
    [Guid("701AEF7F-3BAC-4F73-973E-E7AE3E8C2494")]
    internal class EntityDacDocumentFactory : EdDocumentFactory
    {
        private EntityDacDocumentFactory()
        {}

        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static readonly EdDocumentFactory Instance = new EntityDacDocumentFactory();

        protected override ModelDescriptor GetModelDescriptor(string view)
        {
            var descriptor = EdConfiguration.GetEntityDacDescriptor();
            // GetField with NonPublic and Instance finds only fields declared on the runtime type
            // itself, not private fields of its base classes; when none is found the descriptor is
            // returned unchanged.
            var field = descriptor.GetType().GetField("initialView", BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
                field.SetValue(descriptor, view);
            return descriptor;
        }
    }
    #endregion
}
