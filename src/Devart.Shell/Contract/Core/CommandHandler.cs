namespace Devart.Shell
{
    /// <summary>
    /// CommandTargetHelper passes status in as Complete, and the handler may change it.
    /// </summary>
    public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);
}
