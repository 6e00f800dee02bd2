/*
 * A plain record describing one control placement: the command it binds, given as group and name,
 * the bar that holds it, its position, an optional attached bar name, its width and its caption
 * flag. The constructor copies the values without checking them, and all fields stay public and
 * writable.
 */
namespace Devart.Shell
{
  internal sealed class CommandControlInfo
  {
    public CommandBarControlType Type;
    public string CommandName;
    public string CommandGroup;
    public string CommandBarName;
    public int Position;
    public string AttachedCommandBar;
    public int Width;
    public bool ShowCaption;

    public CommandControlInfo(CommandBarControlType type, string commandName, string commandGroup, string commandBarName, int position, string attachedCommandBar, int width, bool showCaption)
    {
      this.Type = type;
      this.CommandName = commandName;
      this.CommandGroup = commandGroup;
      this.CommandBarName = commandBarName;
      this.Position = position;
      this.AttachedCommandBar = attachedCommandBar;
      this.Width = width;
      this.ShowCaption = showCaption;
    }
  }
}
