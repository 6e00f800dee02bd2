/*
 * Adds a member to the enum type shown by an enum-type controller, selects the new member on the
 * diagram, and then opens it for editing. AddEnumMember does the creation and selection;
 * InternalExecute runs EditAction only when the base execution reports success.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
	internal class AddEnumMemberAction : ModelActionBase<EnumTypeController>
	{
		public AddEnumMemberAction(ControllerService controllerService) : base(controllerService)
		{
		}

		protected override bool AddEnumMember(EnumTypeController controller, ContextModel context, ModelActionProvider actionsProvider, ModelDialogProvider dialogProvider)
		{
			// The provider returns null when no member was added, so selection is skipped and
			// false is reported.
			EnumType @class = controller.GetEnumType();
			EnumTypeMember enumTypeMember = actionsProvider.AddNewEnumTypeMember(@class);
			if (enumTypeMember != null)
			{
				Services.GetSelectionService(context).SelectObject(null, enumTypeMember);
			}
			return enumTypeMember != null;
		}

		protected override bool InternalExecute(Controller controller)
		{
			bool flag = base.InternalExecute(controller);
			if (flag)
			{
				// Editing starts only after a successful add, so a failed or cancelled add never
				// opens an editor on a stale selection.
				base.ControllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return flag;
		}

		public override string Name
		{
			get
			{
				return "Add Member";
			}
		}
	}
}
