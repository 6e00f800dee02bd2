using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("056AABD7-E7AF-563B-A067-2412A3E0BB02")]
    public interface ICommandService : ICommandTarget
    {
        /// <summary>
        /// Unless given, the texts are null, imageId is -1 and the behaviour is None.
        /// </summary>
        ICommand AddCommand(string commandName, string commandGroup, string category, string displayText = null, string toolTipText = null, int imageId = -1, CommandBehaviour behavior = CommandBehaviour.None);
        bool RemoveCommand(ICommand command);
        ICommand FindCommand(string commandName, string commandGroup);
        void RegisterCommandGroup(string commandGroup, Guid moduleId);
        CommandStatus InvokeCommand(string commandName, string commandGroup, object instance);
        /// <summary>
        /// The name-and-group overloads find the command first. These take the command and an
        /// explicit chain of targets.
        /// </summary>
        CommandStatus InvokeCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain);
        CommandStatus UpdateCommand(string commandName, string commandGroup, object instance);
        CommandStatus UpdateCommand(ICommand command, object instance, IEnumerable<ICommandTarget> commandTargetChain);
    }
}
