namespace Devart.Shell
{
    /// <summary>
    /// One command's control on a bar. Position is its place within ParentBar.
    /// </summary>
    public interface ICommandBarControl
    {
        ICommand Command { get; }
        ICommandBar ParentBar { get; }
        CommandBarControlType Type { get; }
        int Position { get; }
        string Caption { get; set; }
        string ToolTip { get; set; }
        bool CaptionVisible { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        IShortcutTableEntry Shortcut { get; set; }
    }
}
