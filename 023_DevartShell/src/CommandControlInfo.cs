/*
 * Plain data record for one command-bar control: its type, the command it binds to by name and
 * group, the target bar, position, an optional attached bar name, width and caption flag. The
 * constructor only copies its arguments into public, writable fields.
 */
using System;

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
    
    public CommandControlInfo(CommandBarControlType type, string commandName, 
      string commandGroup, string commandBarName, 
      int position, string attachedCommandBar, int width, bool showCaption)
    {
      Type = type;
      CommandName = commandName;
      this.CommandGroup = commandGroup;
      CommandBarName = commandBarName;
      Position = position;
      AttachedCommandBar = attachedCommandBar;
      Width = width;
      ShowCaption = showCaption;
    }
  }
}
