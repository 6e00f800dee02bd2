/*
 * Holds two handlers that respond only to FocusCommand on property rows. The first highlights the
 * row's name editor while the focus response is displayed and clears the highlight when it is
 * erased. The second, on display, makes its own controller the focused controller of the selection
 * service.
 */
namespace EntityDeveloper
{
	using System;

	using Devart.Diagram;

	internal class PropertyFocusCommandHandler : CommandHandler
	{
		public PropertyFocusCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{ }

		public override void DisplayResponse(Command command)
		{
			((PropertyControllerBase)Controller).EdName.SetState(ControllerState.Highlighted, true);
		}

		public override void EraseResponse(Command command)
		{
			((PropertyControllerBase)Controller).EdName.SetState(ControllerState.Highlighted, false);
		}

		public override Type[] SupportedCommands()
		{
			return new Type[] {typeof (FocusCommand)};
		}
	}

	internal class PropertyNameFocusCommandHandler : CommandHandler
	{
		public PropertyNameFocusCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{ }

		public override void DisplayResponse(Command command)
		{
			ControllerService.SelectionService.FocusedController = Controller;
		}

		public override Type[] SupportedCommands()
		{
			return new Type[] {typeof (FocusCommand)};
		}
	}
}
