namespace Devart.Shell
{
	// A command offered in a popup built for a set of objects, with the control that shows it.
	internal sealed class CommandInfo
	{
		public readonly ICommand Command;
		public readonly CommandBarControlType ControlType;
		public readonly int Position;

		public CommandInfo(ICommand command, CommandBarControlType controlType, int position)
		{
			Command = command;
			ControlType = controlType;
			Position = position;
		}
	}
}
