using System;

namespace Devart.Diagram
{
  public class CommandExecuteEventArgs : EventArgs
  {
    /// <summary>
    /// Result starts true, so a handler that never sets it reports success.
    /// </summary>
    public CommandExecuteEventArgs(Command command) { Command = command; Result = true; }
    public Command Command { get; }
    public bool Result { get; set; }
  }

  public delegate void CommandExecuteEventHandler(object sender, CommandExecuteEventArgs e);

  public class CommandValidateEventArgs : EventArgs
  {
    /// <summary>
    /// A command counts as supported unless a validator clears IsSupported.
    /// </summary>
    public CommandValidateEventArgs(Command command) { Command = command; IsSupported = true; }
    public Command Command { get; }
    public bool IsSupported { get; set; }
  }

  public delegate void CommandValidateEventHandler(object sender, CommandValidateEventArgs e);
}
