using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Devart.Diagram;
using Devart.Shell;
using EntityDeveloper.Options.Diagram;
using EntityDeveloper.Project;

namespace EntityDeveloper.NetShell
{
    // One diagram of a model project in a document window. Its moniker is "<model file> (<diagram>)";
    // its layout is kept in the diagram's view file beside the model file; saving it saves the project.
    internal class EdDocument : EdModelDocument
    {
        private const string ViewName = "Diagram";

        private readonly ModelDiagram modelDiagram;
        private readonly DiagramViewControl control;
        private string projectMoniker;
        private ModelDiagramSyncService sync;
        private OptionsObserver optionsObserver;

        /// <summary>
        /// isNew means there is no view file yet. Initialize then loads no layout.
        /// </summary>
        public EdDocument(ModelDiagram modelDiagram, string projectMoniker, bool isNew)
            : base(ViewName)
        {
            this.modelDiagram = modelDiagram;
            this.projectMoniker = projectMoniker;
            Name = modelDiagram.Name;
            IsNew = isNew;
            control = new DiagramViewControl(this);
            DocumentView view = new DocumentView(ViewName, ViewName, EdUIContexts.Diagram, string.Empty, -1);
            views.Add(view);
            view.Control = control;
            view.Visible = true;
            // The diagram draws with its own copy of the document options of Tools > Options > Diagram.
            EdDiagramOptions options = (EdDiagramOptions)((EdDiagramOptionsGroup)ServiceManager.Options.GetOptionGroup("Diagram")).DocumentOptions.Clone();
            control.Diagram.AddService(options);
            optionsObserver = new OptionsObserver(control.Diagram, options);
            RegisterCommandHandlers("DiagramOptions", "EdDiagramCommands", DiagramOptions_Invoke, null);
            RegisterCommandHandlers("LayoutDiagram", "EdDiagramCommands", Layout_Invoke, null);
            RegisterCommandHandlers("ExportAsImage", "EdDiagramCommands", ExportAsImage_Invoke, null);
            // These names are parsed by Zoom_Invoke. Each fixed Zoom<n> name must end in a whole
            // percentage.
            foreach (string zoom in new[] { "ZoomToFitDiagram", "ActualZoomDiagram", "ZoomInDiagram", "ZoomOutDiagram",
                "Zoom400", "Zoom300", "Zoom200", "Zoom150", "Zoom125", "Zoom100", "Zoom75", "Zoom66", "Zoom50", "Zoom33", "Zoom25", "Zoom10" })
                RegisterCommandHandlers(zoom, "EdDiagramCommands", Zoom_Invoke, null);
            RegisterAction<DeleteFromDiagramAction>("DeleteFromDiagram", "EdDiagramCommands");
            RegisterAction<IncludeRelatedToDiagramAction>("IncludeRelatedToDiagram", "EdDiagramCommands");
            RegisterAction<AddNoteAction>("AddNote", "EdModelCommands");
            RegisterAction<AddStampAction>("AddStamp", "EdModelCommands");
            RegisterAction<SelectAssociationAction>("SelectAssociation", "EdModelCommands");
            RegisterAction<SelectRelationClassAction>("SelectRelationClass", "EdModelCommands");
            // What the Model menu adds on a diagram also gets its shape; Rename edits a shape's name in place.
            RegisterAction<AddClassAction>("AddClass", "EdModelCommands");
            RegisterAction<AddAssociationAction>("AddAssociation", "EdModelCommands");
            RegisterAction<AddInheritanceAction>("AddInheritance", "EdModelCommands");
            RegisterAction<AddComplexTypeAction>("AddComplexType", "EdModelCommands");
            RegisterAction<AddEnumTypeAction>("AddEnumType", "EdModelCommands");
            RegisterAction<EditAction>("Rename", "EdModelCommands");
            RegisterAction<MigratePropertyAction>("MigrateProperties", "EdModelCommands");
            // Edit > Cut, Copy, Paste act on the diagram's shapes; Delete deletes their elements from the model.
            RegisterAction<CutAction>("Cut", "Standard");
            RegisterAction<CopyAction>("Copy", "Standard");
            // Paste acts on the diagram's root controller rather than the primary selection, so it
            // works with nothing selected.
            RegisterCommandHandlers("Paste", "Standard",
                delegate(ICommand command, ref CommandStatus status, object instance) { Actions.GetAction<EdPasteAction>().Execute(control.Diagram.ControllerService.RootController); },
                delegate(ICommand command, ref CommandStatus status, object instance) { Enable(command, ref status, Actions.GetAction<EdPasteAction>().IsEnabled(control.Diagram.ControllerService.RootController)); });
            RegisterCommandHandlers("Delete", "Standard", Delete_Invoke,
                delegate(ICommand command, ref CommandStatus status, object instance) { Enable(command, ref status, DeletableSelection().Any()); });
        }

        // While a name is typed in place on the diagram the commands are left to the text box.
        private void Enable(ICommand command, ref CommandStatus status, bool enabled)
        {
            if (control.Diagram.Controls.OfType<TextBox>().Any(t => t.Focused))
                status = CommandStatus.NotHandled;
            else
                command.Enabled = enabled;
        }

        private Controller[] DeletableSelection()
        {
            // A new DomainDeleteCommand serves only as a probe of whether each controller supports
            // deleting.
            return control.Diagram.ControllerService.SelectionService.Selections.Where(c => c.IsCommandSupported(new DomainDeleteCommand())).ToArray();
        }

        private void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            // The selection is copied to an array first, so deleting elements, which changes the
            // selection, does not alter the loop.
            foreach (Controller c in DeletableSelection())
                c.Execute(new DomainDeleteCommand(false));
        }

        // A command that runs a diagram action on the primary selection, enabled as the action says.
        private void RegisterAction<T>(string commandName, string commandGroup) where T : Devart.Diagram.Action
        {
            RegisterCommandHandlers(commandName, commandGroup,
                delegate(ICommand command, ref CommandStatus status, object instance) { Actions.ExecuteAction<T>(); },
                delegate(ICommand command, ref CommandStatus status, object instance)
                {
                    Enable(command, ref status, Actions.GetAction<T>().IsEnabled(control.Diagram.ControllerService.SelectionService.PrimarySelection));
                });
        }

        private ActionService Actions
        {
            get { return control.Diagram.ControllerService.InteractionService.ActionService; }
        }

        // Zoom in and out by a quarter, to 100%, to fit the window, or to a fixed percentage (Zoom<n>).
        private void Zoom_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            Diagram diagram = control.Diagram;
            switch (command.Name)
            {
                // Zoom in and zoom out use the same factor, so one of each returns to the previous
                // scale.
                case "ZoomInDiagram": diagram.Scale *= 1.25f; break;
                case "ZoomOutDiagram": diagram.Scale /= 1.25f; break;
                case "ActualZoomDiagram": diagram.Scale = 1f; break;
                case "ZoomToFitDiagram":
                    System.Drawing.RectangleF bounds = diagram.GetContentBounds();
                    // Fit scale is the window size over the content's far edge plus 20. For
                    // example, 800 wide over a right edge of 780 gives 800 / 800 = 1, and the
                    // smaller of the width and height ratios is taken. An empty diagram keeps its
                    // scale.
                    if (!bounds.IsEmpty)
                        diagram.Scale = Math.Min(diagram.ClientSize.Width / (bounds.Right + 20f), diagram.ClientSize.Height / (bounds.Bottom + 20f));
                    break;
                default:
                    // "Zoom66" gives 66 / 100 = 0.66. InvariantCulture keeps the parse independent
                    // of the user's locale.
                    diagram.Scale = int.Parse(command.Name.Substring("Zoom".Length), System.Globalization.CultureInfo.InvariantCulture) / 100f;
                    break;
            }
        }

        // Lays out the classes, complex types and enum types shown on the diagram.
        private void Layout_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            // sync is null before Initialize and after OnClose.
            if (sync == null || Model == null)
                return;
            // Only model elements that have a shape on this diagram (a view model) are passed to
            // the layout.
            sync.Layout(Model.Classes.Cast<object>().Concat(Model.ComplexTypes).Concat(Model.EnumTypes).Where(o => sync.GetViewModel(o) != null).ToList());
        }

        // Saves a picture of the whole diagram (PNG, JPEG or BMP by the file's extension).
        private void ExportAsImage_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Export As Image";
                dialog.Filter = "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp";
                dialog.FileName = modelDiagram.Name + ".png";
                if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
                    return;
                // The extension is compared in lower case, so ".PNG" also gives PNG. Any extension
                // not listed falls back to PNG.
                string extension = Path.GetExtension(dialog.FileName).ToLowerInvariant();
                System.Drawing.Imaging.ImageFormat format = extension == ".jpg" || extension == ".jpeg" ? System.Drawing.Imaging.ImageFormat.Jpeg
                    : extension == ".bmp" ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Png;
                using (System.Drawing.Bitmap image = control.Diagram.CreateImage())
                    image.Save(dialog.FileName, format);
            }
        }

        // The options of this diagram (view, page, print), starting from its current ones.
        private void DiagramOptions_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            OptionsForm.EditOptions(control.Diagram, (EdDiagramOptionsGroup)ServiceManager.Options.GetOptionGroup("Diagram"));
        }

        public override void OnClose()
        {
            base.OnClose();
            // Both are set to null after closing, so a second OnClose does nothing and SaveLayout
            // and Layout are skipped.
            if (optionsObserver != null)
                optionsObserver.Close();
            optionsObserver = null;
            if (sync != null)
                sync.Close();
            sync = null;
        }

        public ModelDiagram ModelDiagram
        {
            get { return modelDiagram; }
        }

        public Diagram Diagram
        {
            get { return control.Diagram; }
        }

        public ModelProject Project
        {
            get { return Model != null ? ModelProjectManager.Current.FindProject(Model) : null; }
        }

        public override string FileName
        {
            get { return projectMoniker; }
            // The file name is always the project's. It changes only through OnProjectSaved.
            set { }
        }

        public override string Moniker
        {
            get { return DiagramDocumentUtils.FormatMoniker(modelDiagram.Name, projectMoniker); }
        }

        public override object UndoManager
        {
            // Undo is the project's, so it is shared with the other documents of the same model.
            get
            {
                ModelProject project = Project;
                return project != null ? project.UndoManager : null;
            }
        }

        /// <summary>
        /// The view file path is resolved against the model file, so it follows projectMoniker
        /// after a save under a new name.
        /// </summary>
        private string ViewFilePath
        {
            get { return DiagramDocumentUtils.GetFullDiagramFileName(projectMoniker, modelDiagram.ViewFile); }
        }

        // Shows the diagram of the model and puts classesToAdd on it.
        public void Initialize(ContextModel contextModel, List<Class> classesToAdd)
        {
            ((IModelContainer)this).Initialize(contextModel);
            // AddClasses needs sync, which Initialize(ContextModel) creates, so the classes are
            // added only after the model is initialized.
            if (classesToAdd != null && classesToAdd.Count > 0)
                sync.AddClasses(classesToAdd);
        }

        protected override void Initialize(ContextModel contextModel)
        {
            ModelProject project = ModelProjectManager.Current.FindProject(contextModel);
            sync = new ModelDiagramSyncService(control.Diagram, contextModel, project.NotificationMediator);
            // A new diagram has no view file yet, so null is passed to Load.
            sync.Load(IsNew ? null : ViewFilePath);
            // Any change to the diagram marks its whole project modified, since the layout is
            // saved with the project.
            sync.Changed += delegate { ModelProject p = Project; if (p != null) p.SetModified(true); };
            // The elements selected on the diagram are the window's selection, which the Properties window shows.
            control.Diagram.ControllerService.SelectionService.SelectionChanged += delegate
            {
                if (Window != null && sync != null)
                    Window.SelectedObjects = control.Diagram.ControllerService.SelectionService.ModelSelections.Select(sync.GetDomainModel).Where(o => o != null).ToArray();
            };
        }

        public void SaveLayout()
        {
            if (sync != null)
                sync.Save(ViewFilePath);
        }

        // The project was written (maybe under a new name): the diagram now belongs to that file.
        public void OnProjectSaved(ModelProject project)
        {
            // The moniker, window title and view file all follow the project's moniker from here
            // on.
            projectMoniker = project.Moniker;
            IsNew = false;
            if (Window != null)
                Window.OnDocumentStateChanged();
        }

        /// <summary>
        /// The given file name is ignored, and the whole project is saved. The format flag is taken
        /// from the model file's extension.
        /// </summary>
        public override void Save(string fileName, int formatIndex, bool saveCopy)
        {
            ModelProject project = Project;
            if (project != null)
                ModelProjectManager.Current.SaveProject(project, DiagramDocumentUtils.IsMicrosoftFile(Path.GetExtension(projectMoniker)));
        }

        // The view of the document: the diagram control filling the window.
        private sealed class DiagramViewControl : UserControl, IDocumentViewControl, ITextSearchProvider
        {
            private readonly EdDocument document;
            private readonly Diagram diagram = new Diagram();
            private readonly ModelSearch search;

            public DiagramViewControl(EdDocument document)
            {
                this.document = document;
                search = new ModelSearch(document);
                diagram.Dock = DockStyle.Fill;
                Controls.Add(diagram);
            }

            public Diagram Diagram
            {
                get { return diagram; }
            }

            IDocument IDocumentViewControl.Document
            {
                get { return document; }
                set { }
            }

            /// <summary>
            /// Nothing goes into the shell's layout XML. The diagram layout goes to its own view
            /// file through SaveLayout.
            /// </summary>
            bool IDocumentViewControl.HasDataToSerialize
            {
                get { return false; }
            }

            bool IDocumentViewControl.Modified
            {
                get { return document.Modified; }
                set { }
            }

            void IDocumentViewControl.LoadFromXml(XmlReader reader)
            {
            }

            void IDocumentViewControl.SaveToXml(XmlWriter writer)
            {
            }

            // Find searches the names in the model (Find in Model).
            int ITextSearchProvider.ItemCount { get { return 1; } }
            /// <summary>
            /// Find has this single target and no next one.
            /// </summary>
            ITextSearchProvider ITextSearchProvider.NextTarget { get { return null; } }
            ITextSearchProvider ITextSearchProvider.SearchTarget { get { return search; } }
            void ITextSearchProvider.SetSearchFilter(string filter) { }

            event EventHandler IDocumentViewControl.Changed
            {
                // The shell gets no change notifications from this view. Modified is read from the
                // document.
                add { }
                remove { }
            }
        }
    }
}
