/*
 * Handles link selection so that the link's in and out end handles stay hidden after each
 * validated response. Each bend handle it creates lets double-click commands pass through.
 */
namespace EntityDeveloper
{
	using Devart.Diagram;

	internal class EndlessSelectCommandHandler : LinkSelectCommandHandler
	{
		public EndlessSelectCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{ }

		protected override void ValidateResponse(Command command)
		{
			base.ValidateResponse(command);

			if (inHandleController != null)
			{
				inHandleController.Shape.Visible = false;
			}
			if (outHandleController != null)
			{
				outHandleController.Shape.Visible = false;
			}
		}

		protected override BendHandleController CreateHandleController()
		{
			BendHandleController controller = base.CreateHandleController();
			// Registers double-click as a transparent command type on every bend handle this
			// handler creates.
			controller.AddTransParentCommandTypes(new System.Type[] {typeof (MouseDoubleClickCommand)});
			return controller;
		}
	}
}
