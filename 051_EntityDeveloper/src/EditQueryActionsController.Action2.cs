/*
 * Provides the "Add Member" action for a primary-selected EnumController. It asks the model
 * provider to add a member to the enum type and selects the new member. After every successful
 * add, EditAction starts.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    internal class AddEnumMemberAction : PrimarySelectionAction<EnumController>
    {
        #region .ctor

        public AddEnumMemberAction(ControllerService controllerService) : base(controllerService)
        {
        }

        #endregion

        #region Methods

        public override string GetCaption()
        {
            return "Add Member";
        }

        protected override bool Apply(EnumController controller, ContextModel context, 
            ModelActionProvider modelProvider, ModelDialogProvider dialogProvider)
        {
            var enumType = controller.EnumModel;
            // A null result means no member was added, so nothing is selected and Apply returns
            // false.
            var par = modelProvider.AddNewEnumTypeMember(enumType);
            if (par != null)
                Services.GetSelectionService(context).SelectObject(null, par);
            return par != null;
        }

        protected override bool InternalExecute(Controller contr)
        {
            if (base.InternalExecute(contr))
            {
                // Unlike AddPropertyAction2, this action has no repeatable mode, so EditAction
                // follows every successful add.
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
                return true;
            }
            return false;
        }

        #endregion
    }
}
