/*
 * Adds a new member to the enum type behind a diagram node and selects it. When the base execution
 * reports success, it then immediately launches the edit action.
 */
using Devart.Common.Diagramming;
using Devart.Diagram;
using EntityDeveloper.ModelServices;
using EntityDeveloper.ORMDesigner;
using System.Windows.Forms;

namespace EntityDeveloper
{
	internal class AddMemberAction : ActionBase<EnumTypeNode>
	{
		public AddMemberAction(Devart.Diagram.ControllerService controllerService)
			: base(controllerService)
		{
		}

		protected override bool Perform(EnumTypeNode node, ContextModel model, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
		{
			EnumType enumType = node.GetEnumType();
			EnumTypeMember member = actionProvider.AddNewEnumTypeMember(enumType);
			// A null member means nothing was added, so selection is skipped and false is
			// returned.
			if (member != null)
			{
				Services.GetSelectionService(model).SelectObject(null, member);
			}
			return member != null;
		}

		protected override bool InternalExecute(Controller controller)
		{
			bool result = base.InternalExecute(controller);
			if (result)
			{
				// Starts the edit action only after a successful base execution.
				controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return result;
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
