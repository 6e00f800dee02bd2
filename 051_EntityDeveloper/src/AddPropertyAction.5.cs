/*
 * Adds a new property to the class held by a class target through the action provider, then
 * selects it. The edit-after-add flag, true from construction, is passed to the provider and also
 * decides whether an edit action follows.
 */
namespace EntityDeveloper
{
	using System.Windows.Forms;
	using Devart.Diagram;

	internal class AddPropertyAction : ModelActionBase<ClassTarget>
	{
		private bool editAfterAdd;

		public AddPropertyAction(ControllerService service)
			: base(service)
		{
			this.SetEditAfterAdd(true);
		}

		public override string Name
		{
			get { return "Add Property..."; }
		}

		public bool GetEditAfterAdd() => editAfterAdd;

		public void SetEditAfterAdd(bool value) => editAfterAdd = value;

		protected override bool AddPropertyToClass(ClassTarget target, ContextModel sv, ModelActionProvider cx, ModelDialogProvider a9)
		{
			Class cls = target.c();
			Property property = cx.AddNewProperty(cls, GetEditAfterAdd());
			if (property != null)
			{
				Services.GetSelectionService(sv).SelectObject(null, property);
			}
			// A null from the provider means no property was created and reports failure.
			return property != null;
		}

		protected override bool InternalExecute(Controller controller)
		{
			bool flag1 = base.InternalExecute(controller);
			// The edit action runs only after a successful base run with the flag cleared.
			if (flag1 && !GetEditAfterAdd())
			{
				controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return flag1;
		}
	}
}
