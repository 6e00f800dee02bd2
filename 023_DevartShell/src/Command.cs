/*
 * Holds one shell command's state (name, category, texts, visibility, enabled and checked flags,
 * icon) and tracks the command-bar controls that show it. The CommandBehaviour flags given to the
 * constructor set the starting visibility, enabled and checked state, and decide whether Text and
 * ToolTip can change later. The icon is resolved lazily, first from an assigned memory stream and
 * otherwise from the shared image service by ImageId. Dispose releases whichever of the image and
 * stream is still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
namespace Devart.Shell
{
  internal class Command : ICommand, IDisposable
  {
    private bool isChecked;
    private bool enabled;
    private bool visible;
    private string name;
    private string text;
    private string toolTip;
    private string group;
    private string category;
    private CommandBehaviour flags;
    private string defaultText;
    private string defaultToolTip;
    private Image icon;
    private int imageId = -1;
    private MemoryStream iconMemoryStream;

    /// <summary>
    /// Controls currently bound to this command, added and removed through OnControlAdded and
    /// OnControlRemoved and walked by OnRemove.
    /// </summary>
    private List<ICommandBarControl> controls = new List<ICommandBarControl>();

    public Command(string name, string group, string category, string text,
      string toolTip, int imageId, CommandBehaviour flags)
    {
      this.name = name;
      this.group = group;
      this.category = category;
      this.text = text;
      this.toolTip = toolTip;
      this.imageId = imageId;
      // A flag missing from the mask means the default state, so flags without Invisible or
      // Disabled give a visible, enabled command.
      this.visible = (flags & CommandBehaviour.Invisible) == 0;
      this.enabled = (flags & CommandBehaviour.Disabled) == 0;
      this.flags = flags;
      // The constructor values are kept apart so DefaultText and DefaultToolTip still report them
      // after Text or ToolTip change.
      this.defaultText = text;
      this.defaultToolTip = toolTip;
      this.Checked = (flags & CommandBehaviour.Checked) != 0;
    }

    public string DefaultText
    {
      get { return this.defaultText; }
    }

    public string DefaultToolTip
    {
      get { return this.defaultToolTip; }
    }

    public void OnControlAdded(ICommandBarControl control)
    {
      this.controls.Add(control);
    }

    public void OnControlRemoved(ICommandBarControl control)
    {
      this.controls.Remove(control);
    }

    /// <summary>
    /// Asks each bound control's parent bar to drop that control, which detaches the command from
    /// every bar showing it.
    /// </summary>
    public void OnRemove()
    {
      foreach (ICommandBarControl control in this.controls)
        control.ParentBar.RemoveControl(control);
    }

    public override string ToString()
    {
      return Category + "." + Name;
    }

    #region ICommand Members

    public string Name
    {
      get { return name; }
    }

    public string Text
    {
      get { return text; }
      set
      {
        // Either CanChangeText or CanChangeToolTip allows a new text; with neither flag the
        // assignment is silently ignored.
        if (((flags & (CommandBehaviour.CanChangeText | CommandBehaviour.CanChangeToolTip)) != 0) &&
         (text != value))
        {
          text = value;
        }
      }
    }

    public string ToolTip
    {
      get
      {
        // An empty tooltip falls back to the text without ampersand markers, so "&Open" yields
        // "Open"; a null tooltip is returned as null.
        if (toolTip != null && toolTip.Equals(string.Empty))
        {
          return text.Replace("&", "");
        }
        else
          return toolTip;
      }
      set
      {
        if (((flags & CommandBehaviour.CanChangeToolTip) != 0) &&
         (toolTip != value))
        {
          toolTip = value;
        }
      }
    }

    public string Category
    {
      get { return category; }
    }

    public string Group
    {
      get { return group; }
    }

    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled != value)
        {
          enabled = value;
          // Disabling also clears the checked state, and enabling again does not restore it.
          if (!enabled)
            isChecked = false;
        }
      }
    }

    public bool Checked
    {
      get { return isChecked; }
      set
      {
        if (isChecked != value)
        {
          isChecked = value;
        }
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible != value)
        {
          visible = value;
        }
      }
    }

    public int ImageId
    {
      get { return this.imageId; }
    }

    public Image Icon
    {
      get
      {
        if (icon == null)
        {
          // A stream set through IconMemoryStream is decoded once and the field is then cleared,
          // so later reads return the cached image.
          if (iconMemoryStream != null)
          {
            icon = Image.FromStream(iconMemoryStream);
            iconMemoryStream = null;
          }

          // Only a non-negative ImageId is looked up, so the default -1 leaves the icon null.
          if (icon == null && this.ImageId >= 0)
            icon = ServiceManager.Images.GetImage(this.ImageId);
        }

        return icon;
      }
      set
      {
        // The previous image is disposed before it is replaced, so an image read earlier from Icon
        // must not be used afterwards.
        if (this.icon != null)
          this.icon.Dispose();

        icon = value;
      }
    }

    internal MemoryStream IconMemoryStream
    {
      get { return iconMemoryStream; }
      set { iconMemoryStream = value; }
    }

    public CommandBehaviour Behaviour
    {
      get { return flags; }
    }

    public IList<ICommandBarControl> Controls
    {
      get { return controls; }
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      if (icon != null)
      {
        icon.Dispose();
        icon = null;
      }

      if (iconMemoryStream != null)
      {
        iconMemoryStream.Dispose();
        iconMemoryStream = null;
      }
    }

    #endregion
  }
}
