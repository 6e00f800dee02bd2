using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface ICommandService : ICommandTarget
    {
        ICommand AddCommand(string commandName, string commandGroup, string category, string displayText, string toolTipText, int imageId, CommandBehaviour behavior);
        bool RemoveCommand(ICommand command);
        ICommand FindCommand(string commandName, string commandGroup);
        void RegisterCommandGroup(string commandGroup, Guid moduleId);
        CommandStatus InvokeCommand(string commandName, string commandGroup, object instance);
        CommandStatus InvokeCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain);
        CommandStatus UpdateCommand(string commandName, string commandGroup, object instance);
        CommandStatus UpdateCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain);
    }
}
