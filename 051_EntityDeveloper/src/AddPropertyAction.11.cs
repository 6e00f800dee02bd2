/*
 * Adds a property to the selected class node through the action provider and makes the new
 * property the current selection. When SelectAfterAdd is false, a successful base execution also
 * runs the edit action.
 */
using Devart.Diagram;
using EntityDeveloper;
using EntityDeveloper.ModelProvider;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
    class AddPropertyAction : PrimarySelectionAction<ClassNode>
    {
        public AddPropertyAction(ControllerService controllerService)
            : base(controllerService)
        {
            // Defaults to true, so the edit action in InternalExecute is skipped unless a caller
            // clears this flag.
            SelectAfterAdd = true;
        }


        public override string Caption
        {
            get
            {
                return "Add Property...";
            }
        }

        public bool SelectAfterAdd { get; set; }

        protected override bool ApplyToClassNode(ClassNode classElement, ContextModel contextModel, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
        {
            // A null result means nothing was added, so selection is skipped and the action
            // reports false.
            Property newProp = actionProvider.AddNewProperty(classElement.Class, SelectAfterAdd);
            if (newProp != null)
                Services.GetSelectionService(contextModel).SelectObject(null, newProp);

            return (newProp != null);
        }

        protected override bool InternalExecute(Controller controller)
        {
            bool executed = base.InternalExecute(controller);

            // The edit action runs only after a successful execution with SelectAfterAdd turned
            // off.
            if (executed && (!SelectAfterAdd))
            {
                this.controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            }

            return executed;
        }
    }
}
