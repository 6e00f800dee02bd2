using System;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("E1DBD3F4-0431-540F-A80A-ABE85EB1C962")]
    public interface ICommandBarService
    {
        int Count { get; }
        ICommandBar this[int index] { get; }
        ICommandBar this[string name] { get; }
        ICommandBar AddCommandBar(CommandBarType type, string name, string displayName, string parentName, int position,
            bool defaultVisible, string commandName, string commandGroup, Guid id);
        void Remove(ICommandBar commandBar);
        /// <summary>
        /// The command is named by name and group, and the bar by its name, not by reference.
        /// </summary>
        ICommandBarControl AddBarControl(CommandBarControlType type, string commandName, string commandGroup,
            string commandBarName, int position, string attachedCommandBarName = null);
    }
}
