/*
 * Adds a new property to a class taken from the action context, selects it when one is created,
 * and reports success. When ShowDialog is off, a successful add is followed at once by EditAction.
 */
namespace EntityDeveloper
{
	using Devart.Diagram;
	using EntityDeveloper.ModelServices;
	
	internal class AddPropertyAction : ModelActionBase<ClassActionContext>
	{
		public AddPropertyAction(ControllerService controllerService) : base(controllerService)
		{
			// The dialog is on by default. Turning it off makes InternalExecute chain EditAction
			// after a successful add.
			this.ShowDialog = true;
		}
		
		public override string Name
		{
			get { return "Add Property...";  }
		}
		
		public bool ShowDialog
		{
			get { return this.showDialog; }
			set { this.showDialog = value; }
		}

		protected override bool a(ClassActionContext controllerArgs, ContextModel argContext, ModelActionProvider args, ModelDialogProvider argDp)
		{
			var targetClass = controllerArgs.c();
			var property = args.AddNewProperty(targetClass, ShowDialog);
			
			// A null result means no property was added. Selection is left unchanged and false is
			// returned.
			if (property != null)
				Services.GetSelectionService(argContext).SelectObject((ISelectionProvider)null, property);
			
			return (property != null);
		}
		
		protected override bool InternalExecute(Controller controller)
		{
			bool result = base.InternalExecute(controller);
			// EditAction runs only after a successful add with no dialog shown.
			if (result && !ShowDialog)
			{
				this.controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();
			}
			return result;
		}
	}
}
