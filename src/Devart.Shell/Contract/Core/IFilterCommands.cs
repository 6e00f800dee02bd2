namespace Devart.Shell
{
    /// Lets a target see every command before the regular target chain.
    public interface IFilterCommands
    {
        void AddCommandsFilter(ICommandTarget target);
        void RemoveCommandsFilter(ICommandTarget target);
    }
}
