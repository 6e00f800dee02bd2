// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
  // A dockable panel: a control with a title that the docking manager shows docked, floating or
  // auto-hidden.
  public class Content
  {
    public enum Property
    {
      Control,
      Title,
      FullTitle,
      ImageList,
      ImageIndex,
      CaptionBar,
      CloseButton,
      DisplaySize,
      AutoHideSize,
      FloatingSize,
      DisplayLocation
    }

    public delegate void PropChangeHandler(Content obj, Property prop);

    private static int orderCounter;
    private string title = string.Empty;
    private string fullTitle = string.Empty;
    private bool visible;
    private bool autoHidden;
    private bool docked = true;

    public event PropChangeHandler PropertyChanged;

    public Content(DockingManager manager)
    {
      DockingManager = manager;
      CaptionBar = true;
      CloseButton = true;
      ImageIndex = -1;
      DisplaySize = new Size(200, 200);
      AutoHideSize = new Size(200, 200);
      FloatingSize = new Size(250, 300);
      DockState = State.DockRight;
      Order = ++orderCounter;
      UniqueName = string.Empty;
    }

    public Content(DockingManager manager, Control control, string title) : this(manager)
    {
      Control = control;
      this.title = fullTitle = title ?? string.Empty;
    }

    public DockingManager DockingManager { get; private set; }
    public Control Control { get; set; }
    public string UniqueName { get; set; }
    public ImageList ImageList { get; set; }
    public int ImageIndex { get; set; }
    public object Tag { get; set; }
    public bool CaptionBar { get; set; }
    public bool CloseButton { get; set; }
    public Size DisplaySize { get; set; }
    public Point DisplayLocation { get; set; }
    public Size AutoHideSize { get; set; }
    public Size FloatingSize { get; set; }
    public OfficeColor Office2003BackColor { get; set; }
    public int Order { get; set; }
    public bool Tabbed { get; set; }
    public bool TabbedVisible { get; set; }
    // The caller's visibility policy value, kept for it.
    public int Visibility { get; set; }

    public Restore DefaultRestore { get; set; }
    public Restore AutoHideRestore { get; set; }
    public Restore DockingRestore { get; set; }
    public Restore FloatingRestore { get; set; }

    // Side the content docks to (or Floating).
    internal State DockState { get; set; }
    internal WindowContent Window { get; set; }
    internal AutoHidePanel AutoHideHost { get; set; }
    internal FloatingForm FloatingHost { get; set; }

    public string Title
    {
      get { return title; }
      set
      {
        title = value ?? string.Empty;
        OnPropertyChanged(Property.Title);
      }
    }

    public string FullTitle
    {
      get { return fullTitle; }
      set
      {
        fullTitle = value ?? string.Empty;
        OnPropertyChanged(Property.FullTitle);
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        if (IsManaged)
        {
          if (value)
            DockingManager.ShowContent(this);
          else
            DockingManager.HideContent(this);
        }
        else
          visible = value;
      }
    }

    public bool AutoHidden
    {
      get { return autoHidden; }
      set
      {
        if (autoHidden != value)
        {
          if (IsManaged && visible)
            DockingManager.ToggleContentAutoHide(this);
          else
            autoHidden = value;
        }
      }
    }

    public bool IsAutoHidden { get { return autoHidden; } }

    public bool Docked
    {
      get { return docked; }
      set
      {
        if (docked != value)
        {
          docked = value;
          if (IsManaged && visible)
            DockingManager.Replace(this);
        }
      }
    }

    public bool IsDocked { get { return docked; } }

    public WindowContent ParentWindowContent { get { return Window; } }

    public AutoHidePanel AutoHidePanel { get { return AutoHideHost; } }

    internal bool IsManaged
    {
      get { return DockingManager != null && DockingManager.Contents.Contains(this); }
    }

    internal void SetVisible(bool value) { visible = value; }
    internal void SetAutoHidden(bool value) { autoHidden = value; }

    // Selects the content in its window, or slides it out when auto-hidden.
    public void BringToFront()
    {
      if (DockingManager != null)
        DockingManager.BringContentToFront(this);
    }

    // Stores the current placement in the restore objects.
    public void RecordRestore()
    {
      State side = DockState == State.Floating ? State.DockRight : DockState;
      DockingRestore = new RestoreContentDockingAffinity(side, Order);
      AutoHideRestore = new RestoreAutoHideState(side);
      FloatingRestore = new RestoreContentFloatingAffinity(DisplayLocation, FloatingSize);
      if (!docked)
        DefaultRestore = new RestoreContentFloatingAffinity(DisplayLocation, FloatingSize);
      else if (autoHidden)
        DefaultRestore = new RestoreAutoHideState(side);
      else
        DefaultRestore = new RestoreContentDockingAffinity(side, Order);
    }

    // Takes the placement back from the restore objects.
    public void ReconnectRestore()
    {
      RestoreContentState state = DockingRestore as RestoreContentState ?? AutoHideRestore as RestoreContentState;
      if (state != null && state.State != State.Floating)
        DockState = state.State;
      RestoreContentDockingAffinity docking = DockingRestore as RestoreContentDockingAffinity;
      if (docking != null && docking.Order != 0)
        Order = docking.Order;
      RestoreContentFloatingAffinity floating = FloatingRestore as RestoreContentFloatingAffinity;
      if (floating != null && floating.Size.Width > 0 && floating.Size.Height > 0 && FloatingSize.IsEmpty)
        FloatingSize = floating.Size;
    }

    private void OnPropertyChanged(Property prop)
    {
      if (Window != null)
        Window.ContentChanged(this);
      if (AutoHideHost != null)
        AutoHideHost.ContentChanged(this);
      if (FloatingHost != null)
        FloatingHost.Text = title;
      if (PropertyChanged != null)
        PropertyChanged(this, prop);
    }

    public override string ToString()
    {
      return title;
    }
  }
}
