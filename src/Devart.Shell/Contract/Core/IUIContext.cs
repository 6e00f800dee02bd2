using System;

namespace Devart.Shell
{
    /// A named UI state that shows its command bars and tool windows while active.
    public interface IUIContext
    {
        string Name { get; }
        Guid Id { get; set; }
        bool IsActive { get; set; }
        ICommandBarCollection CommandBars { get; }
        IToolWindowCollection ToolWindows { get; }
        bool ExistsInActive(ICommandBar cmdBar);
        bool ExistsInActive(IToolWindow toolWnd);
    }
}
