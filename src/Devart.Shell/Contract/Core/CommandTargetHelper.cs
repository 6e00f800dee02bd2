using System.Collections.Generic;

namespace Devart.Shell
{
    /// A command target made of handler pairs registered per command name and group. A command
    /// with a registered handler is answered Complete unless the handler sets another status.
    /// Filter targets are asked first; the first one that completes the command wins.
    public class CommandTargetHelper : ICommandTarget, IFilterCommands
    {
        private readonly Dictionary<string, CommandHandler[]> handlers = new Dictionary<string, CommandHandler[]>();
        private readonly List<ICommandTarget> filters = new List<ICommandTarget>();

        private static string GetKey(string commandName, string commandGroup)
        {
            // Group, a dot, then the name. For example, group "Edit" and name "Copy" give
            // "Edit.Copy". A null part concatenates as empty.
            return commandGroup + "." + commandName;
        }

        public virtual string ShortcutContext
        {
            get { return null; }
        }

        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
        {
            // Registering again replaces both handlers of that command.
            handlers[GetKey(commandName, commandGroup)] = new CommandHandler[] { invoke, update };
        }

        public void UnregisterCommandHandlers(string commandName, string commandGroup)
        {
            handlers.Remove(GetKey(commandName, commandGroup));
        }

        public void AddCommandsFilter(ICommandTarget target)
        {
            // The newest filter goes first, so it is asked before older ones.
            filters.Insert(0, target);
        }

        public void RemoveCommandsFilter(ICommandTarget target)
        {
            filters.Remove(target);
        }

        private CommandStatus Call(ICommand command, object instance, bool invoke)
        {
            if (command == null)
                return CommandStatus.NotSupported;
            // Iterates a copy, so a filter may add or remove filters while it runs.
            foreach (ICommandTarget filter in filters.ToArray())
            {
                CommandStatus result = invoke ? filter.InvokeCommand(command, instance) : filter.UpdateCommand(command, instance);
                // Any other result from a filter is dropped, and the search goes on.
                if (result == CommandStatus.Complete)
                    return result;
            }
            CommandHandler[] pair;
            if (!handlers.TryGetValue(GetKey(command.Name, command.Group), out pair))
                return CommandStatus.NotSupported;
            CommandStatus status = CommandStatus.Complete;
            // Index 0 invokes and index 1 updates. A null handler leaves the status Complete.
            CommandHandler handler = pair[invoke ? 0 : 1];
            if (handler != null)
                handler(command, ref status, instance);
            return status;
        }

        public virtual CommandStatus UpdateCommand(ICommand command, object instance)
        {
            return Call(command, instance, false);
        }

        public virtual CommandStatus InvokeCommand(ICommand command, object instance)
        {
            return Call(command, instance, true);
        }
    }
}
