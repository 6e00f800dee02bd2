using System;

namespace Devart.Shell
{
    public interface ICommandBarService
    {
        int Count { get; }
        ICommandBar this[int index] { get; }
        ICommandBar this[string name] { get; }
        ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
            bool defaultVisible, string commandName, string commandGroup, Guid id);
        ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
            string commandBarName, int position, string attachedCommandBarName);
    }
}
