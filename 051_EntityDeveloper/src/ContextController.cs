/*
 * Runs the root diagram surface of a context model. The constructor registers the diagram actions
 * offered there, adding complex-type creation only when the model descriptor supports it. Command
 * handler registration adds drag-drop, database-explorer drop, model-object drop, paste and
 * double-click handling. The domain model is looked up through the diagram's sync service on every
 * access rather than stored. Moving a shape goes through that shape's own controller and then
 * brings three selection stores into line. The background fill comes from diagram options, or the
 * system window colour when none are registered.
 */
using System;
using System.Drawing;
using Devart.Diagram;
using Devart.Shell;
using EntityDeveloper.Options.Diagram;

namespace EntityDeveloper
{
    internal class ContextController : FreeFormRootController
    {
        public ContextController(ControllerService controllerService, IModel model) : base(controllerService, model)
		{     
            RegisterAdditionalActions(typeof(AddClassAction),
                                      typeof(InsertClassAction),
                                      typeof (AddAssociationAction),
                                      typeof(AddInheritanceAction));
            
            // Reading ContextModel here already needs the diagram's sync service to be available
            // during construction.
            if (Services.GetModelDescriptor(ContextModel).IsComplexTypeSupported)
            RegisterAdditionalActions(typeof(AddComplexTypeAction));

            RegisterAdditionalActions(typeof(AddEnumTypeAction));
            RegisterAdditionalActions(typeof(AddNoteAction));
            RegisterAdditionalActions(typeof(AddStampAction));
            RegisterAdditionalActions(typeof(ExportToImageAction));
            RegisterAdditionalActions(typeof(EdPasteAction));
            RegisterAdditionalActions(typeof(CollapseAllAction));
            RegisterAdditionalActions(typeof(ExpandAllAction));
        }

        public ContextModel ContextModel
        {
            get
            {
                DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
                return (ContextModel) syncService.GetDomainModel(Model);
            }
        }

        public void ModifyShapeObjectLocation(ModelObjectBase modelObject, PointD location)
        {
            DiagramSyncService syncService = ControllerService.Diagram.GetService<DiagramSyncService>();
            // A view model of another type makes this cast throw, so only a missing view model
            // reaches the null check below.
            ShapeObjectVwModel objectView = (ShapeObjectVwModel) syncService.GetViewModel(modelObject);
            if (objectView == null)
            {
                throw new InvalidOperationException("No corresponding view model for dropped class");
            }
            else
            {
                Controller objectController = ControllerService.GetControllerForModel(objectView);
                // The move runs as a command on the shape's own controller, not by setting
                // coordinates directly.
                objectController.Execute(new MoveCommand(location));
                ControllerService.SelectionService.SetSelection(objectController);
                ControllerService.SelectionService.FocusedController = objectController;
                // This must follow SetSelection, because it copies the model selections that call
                // has just produced into the operation service so both agree.
                ControllerService.ModelService.OperationService.SetSelections(ControllerService.SelectionService.ModelSelections);
            }
        }
        public static Color AssignObjectColor = Color.FromArgb(49, 106, 197);
        
        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            CommandHandlers.Add(new DragDropCommandHandler(this, ControllerService));
            CommandHandlers.Add(new DatabaseExplorerControl.DropHandler(this, ControllerService));
            CommandHandlers.Add(new ModelObjectDropCommandHandler(this, ControllerService));
            CommandHandlers.Add(new PasteCommandHandler(this, ControllerService));
            // Only MouseDoubleClickCommand is routed here, and the handler is declared against
            // ContextEditAction, which it runs below.
            CommandHandlers.Add(new AnonymousCommandHandler(this, ControllerService, 
                new Type[] { typeof(MouseDoubleClickCommand) }, new Type[] { typeof(ContextEditAction) }, OnDblClickExecute));
        }

        public override Type GetKeyboardHandlerType()
        {
            return typeof (ContextKeyboardHandler);
        }

        private void OnDblClickExecute(object sender, CommandExecuteEventArgs e)
        {
            // Prevent default double click handling execution when this is unhandled
            // and contextTreeEdit action is actually executed 
            if (!((MouseDoubleClickCommand)e.Command).Handled)
            {
                Devart.Diagram.Action action = ControllerService.InteractionService.ActionService.GetAction<ContextEditAction>();
                action.Execute(this);
                ((MouseDoubleClickCommand)e.Command).Handled = true;
            }
        }

        protected override void FillShape(IShape shapeToFill)
        {
        	base.FillShape(shapeToFill);
            // Set after the base fill so this colour is the one left on the back layer.
            BackLayer.Color = BackgroundColor;
        }

        private Color BackgroundColor
        {
            get
            {
                EdDiagramOptions options = ControllerService.Diagram.GetService<EdDiagramOptions>();
                // Alpha is forced to 255, so an option colour saved with alpha 0 is still painted
                // fully opaque rather than see-through.
                return options != null ? Color.FromArgb(255, options.BackgroundColor) : SystemColors.Window;
            }
        }
    }
}
