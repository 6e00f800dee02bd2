// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars
{
  // A toolbar, the main menu or the status bar: a tool strip (menu strip, status strip) placed in
  // the manager's dock control of its DockStyle, in row DockRow and column DockCol.
  public class Bar : Component, IDockableObject
  {
    readonly LinkHost host;
    BarManager manager;
    ToolStrip strip;
    string barName = "";
    string text;
    BarDockStyle dockStyle = BarDockStyle.Top;
    int dockRow, dockCol;
    bool visible = true;

    public Bar()
    {
      host = new LinkHost(Sync);
      OptionsBar = new BarOptions(this);
    }

    public Bar(BarManager manager, string name) : this()
    {
      barName = name ?? "";
      manager.Bars.Add(this);
    }

    public event EventHandler VisibleChanged;

    public BarManager Manager
    {
      get { return manager; }
      internal set { manager = value; }
    }

    public BarOptions OptionsBar { get; }

    public string BarName
    {
      get { return barName; }
      set { barName = value ?? ""; }
    }

    public string Text
    {
      get { return text ?? barName; }
      set
      {
        text = value;
        if (strip != null)
          strip.Text = Text;
      }
    }

    public BarDockStyle DockStyle
    {
      get { return dockStyle; }
      set
      {
        if (dockStyle == value)
          return;
        dockStyle = value;
        manager?.UpdateDocking();
      }
    }

    /// <summary>
    /// Only stored in this stub; DevExpress uses it to limit the edges a user may dock the bar to.
    /// </summary>
    public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;

    public int DockRow
    {
      get { return dockRow; }
      set { dockRow = value; }
    }

    public int DockCol
    {
      get { return dockCol; }
      set { dockCol = value; }
    }

    /// <summary>
    /// Offset, the two item indents, FloatLocation and FloatSize are only stored in this stub,
    /// while DevExpress uses them to place the bar and space its items.
    /// </summary>
    public int Offset { get; set; }
    public int BarItemHorzIndent { get; set; }
    public int BarItemVertIndent { get; set; }
    public Point FloatLocation { get; set; }
    public Size FloatSize { get; set; }
    /// <summary>
    /// Always false in this stub, which never floats a bar; in DevExpress a floating bar gives
    /// true.
    /// </summary>
    public bool IsFloating => false;
    public bool IsCustomizedByUser { get; set; }
    public bool IsMainMenu => manager != null && manager.MainMenu == this;
    public bool IsStatusBar => manager != null && manager.StatusBar == this;

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        visible = value;
        manager?.UpdateDocking();
        VisibleChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public BarItemLinkCollection ItemLinks => host.Links;

    public LinksInfo LinksPersistInfo => host.Infos;

    public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

    public void ClearLinks()
    {
      host.Links.Clear();
    }

    // Re-docks the bar at its DockRow and DockCol.
    public void ApplyDockRowCol()
    {
      manager?.UpdateDocking();
      strip?.Parent?.PerformLayout();
    }

    Control IDockableObject.BarControl
    {
      get { return strip; }
      set
      {
        if (value == null && strip != null)
          strip.Parent = null;
      }
    }

    public override string ToString() => Text;

    internal ToolStrip Strip => strip;

    internal LinkPlace Place => IsMainMenu ? LinkPlace.MainMenu : IsStatusBar ? LinkPlace.StatusBar : LinkPlace.ToolBar;

    // Puts the bar's strip into the dock control, or takes it out when dock is null.
    internal void PlaceIn(BarDockControl dock)
    {
      if (dock == null)
      {
        if (strip != null)
          strip.Parent = null;
        return;
      }
      if (strip == null)
        CreateStrip();
      bool vertical = dock.Dock == System.Windows.Forms.DockStyle.Left || dock.Dock == System.Windows.Forms.DockStyle.Right;
      strip.LayoutStyle = vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
      if (strip.Parent != dock)
        dock.Controls.Add(strip);
    }

    void CreateStrip()
    {
      strip = IsMainMenu ? new MenuStrip() : IsStatusBar ? new StatusStrip() : new ToolStrip();
      strip.Dock = System.Windows.Forms.DockStyle.None;
      strip.GripStyle = ToolStripGripStyle.Hidden;
      strip.Text = Text;
      strip.Tag = this;
      strip.MouseUp += Strip_MouseUp;
      ApplySettings();
      Sync();
    }

    // The manager and controller settings that show on the strip.
    internal void ApplySettings()
    {
      if (strip == null)
        return;
      strip.AutoSize = !OptionsBar.UseWholeRow;
      if (strip is StatusStrip)
        ((StatusStrip)strip).SizingGrip = OptionsBar.DrawSizeGrip;
      if (manager == null)
        return;
      strip.ShowItemToolTips = manager.ShowScreenTipsInToolbars;
      strip.ImageScalingSize = manager.LargeIcons ? new Size(32, 32) : new Size(16, 16);
      manager.Controller.Apply(strip);
    }

    internal void OptionsChanged()
    {
      ApplySettings();
      strip?.Parent?.PerformLayout();
    }

    // The main menu and status bar use other strips and items, so a role change makes them anew.
    internal void RoleChanged()
    {
      if (strip == null)
        return;
      DropStrip();
      manager?.UpdateDocking();
    }

    void DropStrip()
    {
      foreach (BarItemLink link in host.Links)
        link.ResetTool();
      strip.Items.Clear();
      strip.Dispose();
      strip = null;
    }

    void Sync()
    {
      if (strip == null)
        return;
      host.Fill(strip, Place, null);
      strip.Parent?.PerformLayout();
    }

    void Strip_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right || manager == null)
        return;
      manager.ShowContextMenu(strip.Parent, strip.PointToScreen(e.Location));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (manager != null)
          manager.Bars.Remove(this);
        if (strip != null)
          DropStrip();
      }
      base.Dispose(disposing);
    }
  }
}
