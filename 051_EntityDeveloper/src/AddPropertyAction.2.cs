/*
 * Adds a property to a class through the action provider and selects it when one is returned. A
 * successful run with EditAfterAdd turned off then runs the separate EditAction.
 */
using Devart.Diagram;

using EntityDeveloper;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
    internal partial class AddPropertyAction : ModelActionBase<ClassSelection>
    {
        public AddPropertyAction(ControllerService service) : base(service)
        {
            // Defaults to true, and the value is passed to AddNewProperty on each run.
            EditAfterAdd = true;
        }

        public override string Name
        {
            get { return "Add Property..."; }
        }

        public bool EditAfterAdd
        {
            get { return editAfterAdd; }
            set { editAfterAdd = value; }
        }

        protected override bool ApplyAction(ClassSelection selection, ContextModel model, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
        {
            Class cls = selection.c();
            Property property = actionProvider.AddNewProperty(cls, EditAfterAdd);
            // A null result selects nothing and makes the action report failure.
            if (property != null)
                Services.GetSelectionService(model).SelectObject((ISelectionProvider)null, property);
            return (property != null);
        }

        protected override bool InternalExecute(Controller controller)
        {
            bool result = base.InternalExecute(controller);
            // EditAction runs only after a successful base execution with EditAfterAdd false.
            if (result && !EditAfterAdd)
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            return result;
        }
    }
}
