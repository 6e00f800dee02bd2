// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
  // Docks contents to the four sides of a container (between OuterControl and InnerControl),
  // floats them in tool forms or auto-hides them in side strips.
  public class DockingManager
  {
    public delegate void ContentHandler(Content c, EventArgs cea);
    public delegate void ContentHiddenHandler(Content c, ContentHiddenEventArgs e);
    public delegate void ContentHidingHandler(Content c, CancelEventArgs cea);
    public delegate void DoubleClickDockHandler(DockingManager dm);
    public delegate void FloatingFormHandler(DockingManager dm, FloatingForm ff);
    public delegate void WindowHandler(DockingManager dm, Window wd);

    private static readonly State[] Sides = { State.DockTop, State.DockBottom, State.DockLeft, State.DockRight };
    private readonly ContainerControl container;
    private readonly ContentCollection contents = new ContentCollection();
    private readonly Dictionary<State, Zone> zones = new Dictionary<State, Zone>();
    private readonly Dictionary<State, Splitter> splitters = new Dictionary<State, Splitter>();
    private readonly Dictionary<State, AutoHidePanel> autoHidePanels = new Dictionary<State, AutoHidePanel>();

    public event ContentHandler ContentShown;
    public event ContentHandler ContentClosed;
    public event ContentHandler ContentAutoHideClosed;
    public event ContentHiddenHandler ContentHidden;
    public event ContentHidingHandler ContentHiding;
    public event DoubleClickDockHandler DoubleClickDock;
    public event FloatingFormHandler FloatingFormActivated;
    public event WindowHandler WindowActivated;
    public event EventHandler LayoutChanged;

    public DockingManager(ContainerControl container, VisualStyle vs)
    {
      this.container = container;
      // The style is only stored here and no drawing uses it, while the library draws its docking
      // windows in the chosen style.
      Style = vs;
      contents.Manager = this;
      AllowFloating = true;
      AllowRedocking = true;
      AllowResize = true;
      TextShowAll = "Show All";
      TextHideAll = "Hide All";
    }

    public ContainerControl Container { get { return container; } }
    public ContentCollection Contents { get { return contents; } }
    public Control InnerControl { get; set; }
    public Control OuterControl { get; set; }
    public Size InnerMinimum { get; set; }
    public bool AllowFloating { get; set; }
    public bool AllowRedocking { get; set; }
    public bool AllowResize { get; set; }
    public bool InsideFill { get; set; }
    public VisualStyle Style { get; set; }
    public string TextShowAll { get; set; }
    public string TextHideAll { get; set; }
    // While above zero, showing and hiding contents raises no events.
    public int SurpressVisibleEvents { get; set; }

    public void ShowContent(Content content)
    {
      if (!contents.Contains(content))
        return;
      if (!content.Visible)
      {
        content.SetVisible(true);
        Place(content);
        if (SurpressVisibleEvents == 0 && ContentShown != null)
          ContentShown(content, EventArgs.Empty);
        OnLayoutChanged();
      }
    }

    public void HideContent(Content content)
    {
      HideContent(content, false);
    }

    public void HideAllContents()
    {
      foreach (Content content in contents.Copy())
        HideContent(content);
    }

    public void ToggleContentAutoHide(Content content)
    {
      content.SetAutoHidden(!content.IsAutoHidden);
      Replace(content);
    }

    public AutoHidePanel AutoHidePanelForState(State state)
    {
      AutoHidePanel panel;
      if (!autoHidePanels.TryGetValue(state, out panel))
      {
        panel = new AutoHidePanel(this, state);
        autoHidePanels[state] = panel;
        container.Controls.Add(panel);
        Reorder();
      }
      return panel;
    }

    /// <summary>
    /// Shows nothing in this stub. The library's version pops up a menu listing the contents, with
    /// Show All and Hide All entries.
    /// </summary>
    public virtual void OnShowContextMenu(ContentCollection cc, Point screenPos)
    {
    }

    // Lets the caller see the menu before it is shown; true shows it.
    public virtual bool OnContextMenu(ContentCollection cc, ContextMenuStrip menu)
    {
      return true;
    }

    internal void Replace(Content content)
    {
      if (!content.Visible)
        return;
      Unplace(content);
      Place(content);
      OnLayoutChanged();
    }

    internal void HideContent(Content content, bool closeOnHide)
    {
      if (!content.Visible)
        return;
      Unplace(content);
      content.SetVisible(false);
      if (SurpressVisibleEvents == 0)
      {
        if (ContentClosed != null)
          ContentClosed(content, EventArgs.Empty);
        if (ContentHidden != null)
          ContentHidden(content, new ContentHiddenEventArgs(closeOnHide));
      }
      OnLayoutChanged();
    }

    // The user closed the content: it may be vetoed through ContentHiding.
    internal void UserHideContent(Content content)
    {
      CancelEventArgs e = new CancelEventArgs();
      if (ContentHiding != null)
        ContentHiding(content, e);
      if (!e.Cancel)
        HideContent(content, true);
    }

    internal void ContentRemoved(Content content)
    {
      if (content.Visible)
      {
        Unplace(content);
        content.SetVisible(false);
        if (SurpressVisibleEvents == 0 && ContentClosed != null)
          ContentClosed(content, EventArgs.Empty);
        OnLayoutChanged();
      }
    }

    internal void BringContentToFront(Content content)
    {
      if (!content.Visible)
        return;
      if (content.AutoHideHost != null)
      {
        AutoHidePanel panel = content.AutoHideHost;
        TabStub stub = panel.TabStubForContent(content);
        if (stub != null)
          panel.OnPageClicked(stub, stub.TabPages.IndexOf(panel.TabPageForContent(content)));
      }
      else if (content.Window != null)
      {
        content.Window.SelectContent(content);
        if (content.FloatingHost != null)
          content.FloatingHost.BringToFront();
      }
    }

    internal void ToggleFloating(WindowContent window)
    {
      Content content = window.CurrentContent;
      if (content == null || (!AllowFloating && content.Docked))
        return;
      content.Docked = !content.Docked;
      if (DoubleClickDock != null)
        DoubleClickDock(this);
    }

    private void Place(Content content)
    {
      if (content.IsAutoHidden)
        AutoHidePanelForState(Side(content)).AddContent(content);
      else if (!content.Docked && AllowFloating)
      {
        FloatingForm form = new FloatingForm(this, content);
        form.Show(container.FindForm());
      }
      else
      {
        Zone zone = ZoneFor(Side(content));
        if (zone.Windows[0] is WindowContent)
          ((WindowContent)zone.Windows[0]).AddContent(content);
        UpdateZone(zone);
      }
    }

    private void Unplace(Content content)
    {
      if (content.AutoHideHost != null)
        content.AutoHideHost.RemoveContent(content);
      if (content.FloatingHost != null)
      {
        FloatingForm form = content.FloatingHost;
        content.FloatingHost = null;
        ((WindowContent)form.Zone.Windows[0]).RemoveContent(content);
        content.FloatingSize = form.Size;
        content.DisplayLocation = form.Location;
        form.Dispose();
      }
      else if (content.Window != null)
      {
        Zone zone = content.Window.Parent as Zone;
        content.Window.RemoveContent(content);
        if (zone != null)
          UpdateZone(zone);
      }
    }

    private static State Side(Content content)
    {
      return content.DockState == State.Floating ? State.DockRight : content.DockState;
    }

    private Zone ZoneFor(State state)
    {
      Zone zone;
      if (!zones.TryGetValue(state, out zone))
      {
        zone = new Zone(state);
        zone.Dock = DockFor(state);
        zone.Visible = false;
        zone.AddWindow(new WindowContentTabbed(this));
        zones[state] = zone;
        Splitter splitter = new Splitter();
        splitter.Dock = zone.Dock;
        splitter.Visible = false;
        splitter.SplitterMoved += delegate { ZoneResized(zone); };
        splitters[state] = splitter;
        container.Controls.Add(zone);
        container.Controls.Add(splitter);
        Reorder();
      }
      return zone;
    }

    private void UpdateZone(Zone zone)
    {
      WindowContent window = (WindowContent)zone.Windows[0];
      bool any = window.Contents.Count > 0;
      if (any)
      {
        Size size = window.Contents[0].DisplaySize;
        if (zone.Dock == DockStyle.Left || zone.Dock == DockStyle.Right)
          zone.Width = Math.Max(50, size.Width);
        else
          zone.Height = Math.Max(50, size.Height);
      }
      zone.Visible = any;
      splitters[zone.State].Visible = any && AllowResize;
    }

    private void ZoneResized(Zone zone)
    {
      foreach (Content content in ((WindowContent)zone.Windows[0]).Contents)
        content.DisplaySize = zone.Size;
      OnLayoutChanged();
    }

    private static DockStyle DockFor(State state)
    {
      switch (state)
      {
        case State.DockLeft: return DockStyle.Left;
        case State.DockTop: return DockStyle.Top;
        case State.DockBottom: return DockStyle.Bottom;
        default: return DockStyle.Right;
      }
    }

    // Docking order: outer control, auto-hide strips, zones and their splitters, inner control.
    private void Reorder()
    {
      if (InnerControl == null || InnerControl.Parent != container)
        return;
      List<Control> order = new List<Control>();
      foreach (State side in Sides)
        if (autoHidePanels.ContainsKey(side))
          order.Add(autoHidePanels[side]);
      foreach (State side in Sides)
        if (zones.ContainsKey(side))
        {
          order.Add(zones[side]);
          order.Add(splitters[side]);
        }
      foreach (Control control in order)
        container.Controls.SetChildIndex(control, container.Controls.GetChildIndex(InnerControl) + 1);
    }

    internal void OnWindowActivated(Window window)
    {
      if (WindowActivated != null)
        WindowActivated(this, window);
    }

    internal void OnFloatingFormActivated(FloatingForm form)
    {
      if (FloatingFormActivated != null)
        FloatingFormActivated(this, form);
    }

    internal void OnContentAutoHideClosed(Content content)
    {
      if (ContentAutoHideClosed != null)
        ContentAutoHideClosed(content, EventArgs.Empty);
    }

    private void OnLayoutChanged()
    {
      if (LayoutChanged != null)
        LayoutChanged(this, EventArgs.Empty);
    }
  }
}
