/*
 * Adds a new property to the class taken from the class context, selects the new property, and
 * reports whether one was created. After a successful run, InternalExecute can start the edit
 * action, depending on SuppressEdit.
 */
using Devart.Diagram;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
    internal class AddPropertyAction : ModelActionBase<ClassContext>
    {
        public AddPropertyAction(ControllerService controllerService)
            : base(controllerService)
        {
            // SuppressEdit starts out true, so by default no edit action follows the add.
            SuppressEdit = true;
        }

        public override string Name { get { return "Add Property..."; } }

        public bool SuppressEdit
        {
            get
            {
                return xg;
            }
            set
            {
                xg = value;
            }
        }

        protected override bool ApplyToClass(ClassContext controller, ContextModel model, ModelActionProvider actions, ModelDialogProvider dialogs)
        {
            Class owner = controller.c();
            // A null result means no property was added. Selection is skipped and false is
            // returned.
            var newProperty = actions.AddNewProperty(owner, SuppressEdit );

            if( newProperty != null)
            {
                model.GetSelectionService().SelectObject(null, newProperty);
            }

            return newProperty != null;
        }

        protected override bool InternalExecute(Controller controller)
        {
            var result = base.InternalExecute(controller);

            // The edit action runs only when the base execution succeeded and SuppressEdit has
            // been set to false.
            if (result && !SuppressEdit)
            {
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            }

            return result;
        }
    }
}
