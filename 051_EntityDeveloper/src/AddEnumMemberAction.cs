/*
 * Adds a new member to the enum type behind an enum-type diagram controller, selects it, and then
 * starts editing it. AddEnumMember does the adding and selecting, and InternalExecute runs the
 * edit action only when the base execution reports success.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
    class AddEnumMemberAction : ContextAction<EnumTypeController>
    {
        public AddEnumMemberAction(ControllerService controllerService)
            : base(controllerService)
        {}

        /// <summary>
        /// Returns false and leaves the selection unchanged when the action provider yields no
        /// member.
        /// </summary>
        protected override bool AddEnumMember(EnumTypeController container, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
        {
            EnumType enumType = container.GetEnumType();
            EnumTypeMember enumTypeMember = actionProvider.AddNewEnumTypeMember(enumType);
            if (enumTypeMember != null)
                Services.GetSelectionService(context).SelectObject(null, enumTypeMember);

            return enumTypeMember != null;
        }

        /// <summary>
        /// The edit step depends on the base result, so no edit follows a failed add.
        /// </summary>
        protected override bool InternalExecute(Controller controller)
        {
            bool result = base.InternalExecute(controller);
            if (result)
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
            return result;
        }

        public override string Name
        {
            get { return "Add Member"; }
        }
    }
}
