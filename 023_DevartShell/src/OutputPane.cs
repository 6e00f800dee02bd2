/*
 * Holds the settings of one output pane owned by an OutputService. Everything is fixed at
 * construction except visibility and icon. The icon image loads lazily from the shared image list
 * and is released on Dispose or when replaced. A nesting counter tracks grouped output, so
 * BeginGroup and EndGroup calls must pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  internal class OutputPane: IDisposable
  {
    protected OutputService outputService;
    protected string name = String.Empty;
    protected string caption = String.Empty;
    /// <summary>
    /// -1 means no icon, so the Icon getter returns null unless an image was assigned.
    /// </summary>
    protected int iconIndex = -1;
    protected int position = -1;
    protected bool visible = true;
    protected bool showTime;
    /// <summary>
    /// Depth of open groups; IsGroup is true while it is above zero.
    /// </summary>
    protected int groupStarted = 0;
    protected Image icon = null;
    private bool canContainErrors;

    public OutputPane(OutputService service, string name, string caption, int iconIndex, int position, bool showTime, bool canContainErrors)
    {
      this.outputService = service;
      this.name = name;
      this.caption = caption;
      this.iconIndex = iconIndex;
      this.position = position;
      this.showTime = showTime;
      this.canContainErrors = canContainErrors;
    }

    public string Name
    {
      get { return this.name; }
    }

    public bool CanContainErrors
    {
      get { return canContainErrors; }
    }

    public virtual string Caption
    {
      get { return this.caption; }
    }

    public int IconIndex
    {
      get { return this.iconIndex; }
    }

    public bool ShowTime
    {
      get { return this.showTime; }
    }

    public int Position
    {
      get { return this.position; }
    }

    public bool IsGroup
    {
      get { return this.groupStarted > 0; }
    }

    public virtual bool Visible
    {
      get { return this.visible; }
      set { this.visible = value; }
    }

    public OutputService OutputService
    {
      get { return this.outputService; }
    }

    public Image Icon
    {
      get
      {
        // Caches the image so the lookup runs once, e.g. iconIndex 3 loads image 3 on first read.
        if (this.icon == null && this.iconIndex >= 0)
          this.icon = ServiceManager.Images.GetImage(this.iconIndex);
        return this.icon;
      }
      set
      {
        // Disposes the previous image, even one loaded from the image list, before storing the new
        // one.
        if (this.icon != null) this.icon.Dispose();
        this.icon = value;
      }
    }

    public void BeginGroup()
    {
      this.groupStarted++;
    }

    public void EndGroup()
    {
      // Throws on an unmatched EndGroup so the depth never goes negative.
      if (this.groupStarted == 0)
        throw new InvalidOperationException();
      this.groupStarted--;
    }

    #region IDisposable Members

    public virtual void Dispose()
    {
      // Nulling the field keeps a repeated Dispose from disposing the image twice.
      if (icon != null)
      {
        icon.Dispose();
        icon = null;
      }
    }

    #endregion
  }
}
