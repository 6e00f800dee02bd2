/*
 * Adds a property to the class behind a class node and selects it when one is created;
 * EditAfterAdd, true by default, is passed to AddNewProperty, and when it is false InternalExecute
 * runs EditAction afterward.
 */
using Devart.Diagram;

namespace EntityDeveloper
{
	internal partial class AddPropertyAction : ModelActionBase<ClassNode>
	{
		public AddPropertyAction(ControllerService controllerService)
			: base(controllerService)
		{
			this.EditAfterAdd = true;
		}

		public override string Name
		{
			get
			{
				return "Add Property...";
			}
		}

		public bool EditAfterAdd
		{
			get
			{
				return this.editAfterAdd;
			}
			set
			{
				this.editAfterAdd = value;
			}
		}

		protected override bool AddProperty(ClassNode node, ContextModel model, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
		{
			Class modelClass = node.GetClass();
			Property property = actionProvider.AddNewProperty(modelClass, this.EditAfterAdd);
			if (property != null)
			{
				Services.GetSelectionService(model).SelectObject(null, property);
			}
			// A null from AddNewProperty means no property was added, so nothing is selected and
			// false is returned.
			return property != null;
		}

		protected override bool InternalExecute(Controller controller)
		{
			bool result = base.InternalExecute(controller);
			// The follow-up edit runs only after a successful add with EditAfterAdd false.
			if (result && !this.EditAfterAdd)
			{
				this.controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return result;
		}
	}
}
