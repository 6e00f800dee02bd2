namespace Devart.Shell
{
    public interface ICommandTarget
    {
        /// <summary>
        /// May be null, as CommandTargetHelper returns by default.
        /// </summary>
        string ShortcutContext { get; }
        void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update);
        CommandStatus UpdateCommand(ICommand command, object instance);
        CommandStatus InvokeCommand(ICommand command, object instance);
    }
}
