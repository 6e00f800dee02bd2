using System;

namespace Devart.Shell
{
  // The hosted shell's files (025) add commands, bars and controls with their own parameter names
  // (module, group, text, tooltip, ...); they map onto the shell's command and bar services.
  internal static class CommandServiceExtensions
  {
    public static ICommand AddCommand(this ICommandService commands, string commandName, string moduleName, string groupName,
      string text, string tooltip, int imageId, CommandBehaviour behaviour)
    {
      return commands.AddCommand(commandName, moduleName, groupName, text, tooltip, imageId, behaviour);
    }

    // tooltip names the parent bar (a menu's place), menuName and moduleName the command that opens the bar.
    public static ICommandBar AddCommandBar(this ICommandBarService bars, CommandBarType type, string name, string text,
      string tooltip, int position, bool visible, string menuName, string moduleName, Guid id = default(Guid))
    {
      return bars.AddCommandBar(type, name, text, tooltip, position, visible, menuName, moduleName, id);
    }

    // A combo box control of the given width on a bar (with or without its caption).
    public static ICommandBarControl AddBarComboBox(this ICommandBarService bars, CommandBarControlType type, string name,
      string moduleName, string barName, int position, int width, bool showCaption)
    {
      ICommandBarControl control = bars.AddBarControl(type, name, moduleName, barName, position);
      if (control != null)
      {
        control.CaptionVisible = showCaption;
        ICommandBarComboBox combo = control as ICommandBarComboBox;
        if (combo != null)
          combo.Width = width;
      }
      return control;
    }

    public static ICommandBarControl AddBarControl(this ICommandBarService bars, CommandBarControlType type, string name,
      string moduleName, string barName, int position, string additional)
    {
      return bars.AddBarControl(type, name, moduleName, barName, position, additional);
    }
  }
}
