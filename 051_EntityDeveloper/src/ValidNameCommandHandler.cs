/*
 * Blocks renaming to an invalid name. As a required handler for SetTextCommand, it checks the new
 * text against the domain model behind the controller's diagram model. A rejected text marks the
 * command as denied, makes the command unsupported and shows the validation error to the user.
 */
namespace EntityDeveloper
{
	using System;

	using Devart.Diagram;
	using static Devart.Shell.ServiceManager;

	internal class ValidNameCommandHandler : CommandHandler
	{
		public ValidNameCommandHandler(Controller controller, ControllerService controllerService)
			: base(controller, controllerService)
		{ }

		public override Type[] SupportedCommands()
		{
			return new Type[] {typeof (SetTextCommand)};
		}

		public override bool IsRequired
		{
			get { return true; }
		}

		public override bool IsCommandSupported(Command command)
		{
			bool result = base.IsCommandSupported(command);
			if (command is SetTextCommand)
			{
				SetTextCommand tCommand = (SetTextCommand)command;
				if (!IsValidText(tCommand.Text))
				{
					tCommand.Denied = true;
					result = false;
				}
			}
			return result;
		}

		bool IsValidText(string text)
		{
			DiagramSyncService diagramSyncService = ControllerService.Diagram.GetService<DiagramSyncService>();
			ModelObjectBase model = (ModelObjectBase)diagramSyncService.GetDomainModel(Controller.Model);
			try
			{
				// Text equal to the current name is accepted without validation, so confirming an
				// unchanged name never fails.
				if (model.Name != text)
				{
					model.ValidateName(text);
				}
			}
			catch (EDApplicationException ex)
			{
				Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
				return false;
			}
			return true;
		}
	}
}
