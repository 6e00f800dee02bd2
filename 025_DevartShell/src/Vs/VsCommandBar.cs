/*
 * Describes a shell command bar by its type, name, display name, parent name and GUID, all fixed
 * in the constructor. Visibility always reads as visible and ignores writes. Adding or removing
 * controls has no effect, and Controls throws NotSupportedException. ShowPopup only raises the
 * Popup event, and Delete removes this bar from ServiceManager.CommandBars through its IList view.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio.Shell.Interop;
using Devart.Shell;

namespace Devart.Shell.Vs
{
  internal class VsCommandBar : ICommandBar
  {
    string name;
    string displayName;
    string parentName;
    CommandBarType type;
    Guid menuGuid;

    public VsCommandBar(CommandBarType type, string name, string displayName, string parentName, Guid id)
    {
      this.type = type;
      this.name = name;
      this.displayName = displayName;
      this.parentName = parentName;
      this.menuGuid = id;
    }

    public string DisplayName
    {
      get { return displayName; }
    }

    public string Name
    {
      get { return name; }
    }

    public Guid Id
    {
      get { return menuGuid; }
    }

    public string ParentName
    {
      get { return parentName; }
    }

    public CommandBarType Type
    {
      get { return type; }
    }

    public bool Visible
    {
      get { return true; }
      set { }
    }

    public Visibility Visibility
    {
      get { return Visibility.Visible; }
      set { }
    }

    public ICommandBarControlCollection Controls
    {
      get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Returns null rather than a control, so callers get no handle for the command they added.
    /// </summary>
    public ICommandBarControl AddControl(ICommand command, CommandBarControlType type, int position)
    {
      return null;
    }

    public void RemoveControl(ICommandBarControl control)
    {
    }

    public event EventHandler Popup;

    public void ShowPopup(Point position, ICommandTarget priorCommandTarget)
    {
      if (Popup != null)
        Popup(this, EventArgs.Empty);
    }

    public void Delete()
    {
      ((System.Collections.IList)ServiceManager.CommandBars).Remove(this);
    }
  }

}
