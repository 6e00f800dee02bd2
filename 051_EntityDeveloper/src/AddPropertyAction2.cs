/*
 * Adds a new property to the current class of a class controller and selects it whenever one is
 * created. When SelectOnAdd is false, a successful add is followed by running the edit action.
 */
using Devart.Diagram;
using EntityDeveloper;
using EntityDeveloper.ModelServices;

namespace EntityDeveloper
{
	internal class AddPropertyAction2 : ModelActionBase<ClassController>
	{
		public AddPropertyAction2(ControllerService controllerService) : base(controllerService)
		{
			this.SelectOnAdd = true;
		}

		public override string Name
		{
			get
			{
				return "Add Property...";
			}
		}

		public bool SelectOnAdd { get; set; }

		protected override bool AddProperty(ClassController classController, ContextModel model, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
		{
			Class @class = classController.CurrentClass;
			Property property = actionProvider.AddNewProperty(@class, this.SelectOnAdd);
			if (property != null)
			{
				Services.GetSelectionService(model).SelectObject(null, property);
			}
			// A null property from the provider counts as failure, so nothing is selected.
			return property != null;
		}

		protected override bool InternalExecute(Controller controller)
		{
			bool flag = base.InternalExecute(controller);
			// Editing follows only a successful add; the base result is returned unchanged.
			if (flag && !this.SelectOnAdd)
			{
				this.controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return flag;
		}
	}
}
