// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
  // Painted tab strip over a page area; the selected TabPage fills the page area.
  [ToolboxItem(false)]
  public class TabControl : Control
  {
    internal delegate void PageRemovingHandler(TabPage removingPage, ref TabPage nextSelectedTabPage);

    private readonly TabPageCollection pages = new TabPageCollection();
    private TabPage selected;
    private bool enableSelectPage = true;
    private VisualStyle style = VisualStyle.IDE2005;
    private HideTabsModes hideTabsMode = HideTabsModes.ShowAlways;
    private readonly List<Rectangle> tabRects = new List<Rectangle>();
    private TabPage hotPage;

    public event EventHandler PageGotFocus;
    internal event EventHandler SelectionChanged;
    internal event Action<TabPage> ClosePressed;
    internal event Action<TabPage, Point> PageContextMenuRequested;
    internal event PageRemovingHandler PageRemoving;
    internal event EventHandler PagesEmptied;

    public TabControl()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
      pages.Inserted = PageInserted;
      pages.Removed = PageRemoved;
      Appearance = VisualAppearance.MultiDocument;
    }

    public TabPageCollection TabPages { get { return pages; } }

    public TabPage SelectedTab
    {
      get { return selected; }
      set
      {
        if (value != null && !pages.Contains(value))
          return;
        Select(value);
      }
    }

    public int SelectedIndex
    {
      get { return selected == null ? -1 : pages.IndexOf(selected); }
      set { Select(value >= 0 && value < pages.Count ? pages[value] : null); }
    }

    public bool EnableSelectPage
    {
      get { return enableSelectPage; }
      set
      {
        enableSelectPage = value;
        if (value && selected == null && pages.Count > 0)
          Select(pages[0]);
      }
    }

    public VisualStyle Style
    {
      get { return style; }
      set { style = value; Invalidate(); }
    }

    public HideTabsModes HideTabsMode
    {
      get { return hideTabsMode; }
      set { hideTabsMode = value; LayoutPages(); }
    }

    internal bool HideTabsByOwner { get; set; }

    public VisualAppearance Appearance { get; set; }
    public IDE2005Style IDE2005Style { get; set; }
    public bool IDE2005HeaderBorder { get; set; }
    public bool IDE2005PixelBorder { get; set; }
    public int IDE2005ExtraTabInset { get; set; }
    public bool IDEPixelBorder { get; set; }
    public bool IDEPixelArea { get; set; }
    public bool OfficeHeaderBorder { get; set; }
    public bool OfficePixelBorder { get; set; }
    public bool OfficeDockSides { get; set; }
    public OfficeStyle OfficeStyle { get; set; }
    public bool CloseButtonsOnTabs { get; set; }
    public bool ShowClose { get; set; }
    public bool ShowArrows { get; set; }
    public bool DrawTabSeparators { get; set; }
    public bool HotTrack { get; set; }
    public bool ShowDropSelect { get; set; }
    public bool ToolTips { get; set; }
    public bool TextTips { get; set; }
    public bool DragOverSelect { get; set; }
    public bool AllowDragReorder { get; set; }
    public ImageList ImageList { get; set; }
    public Size ImageSize { get; set; }

    public TabPage TabPageFromPoint(Point point)
    {
      for (int i = 0; i < tabRects.Count && i < pages.Count; i++)
        if (tabRects[i].Contains(point))
          return pages[i];
      return null;
    }

    internal bool HeaderVisible
    {
      get { return pages.Count > 0 && !HideTabsByOwner && hideTabsMode != HideTabsModes.HideAlways && !(hideTabsMode == HideTabsModes.HideUsingLogic && pages.Count < 2); }
    }

    private int HeaderHeight
    {
      get { return HeaderVisible ? Font.Height + 8 : 0; }
    }

    private Rectangle CloseRect
    {
      get { return new Rectangle(Width - 18, (HeaderHeight - 14) / 2, 14, 14); }
    }

    internal void PagesChanged()
    {
      LayoutPages();
    }

    private void Select(TabPage page)
    {
      if (selected == page)
        return;
      TabPage old = selected;
      selected = page;
      if (page != null)
        page.Visible = true;
      if (old != null && old != page && pages.Contains(old))
        old.Visible = false;
      LayoutPages();
      if (SelectionChanged != null)
        SelectionChanged(this, EventArgs.Empty);
    }

    private void PageInserted(TabPage page)
    {
      page.Visible = false;
      page.Enter += Page_Enter;
      Controls.Add(page);
      if (selected == null && enableSelectPage)
        Select(page);
      else
        LayoutPages();
    }

    private void PageRemoved(TabPage page, int index)
    {
      page.Enter -= Page_Enter;
      bool wasSelected = page == selected;
      if (wasSelected)
      {
        TabPage next = pages.Count == 0 ? null : pages[Math.Min(index, pages.Count - 1)];
        if (PageRemoving != null)
          PageRemoving(page, ref next);
        if (next != null && !pages.Contains(next))
          next = null;
        Select(next);
      }
      Controls.Remove(page);
      page.Visible = false;
      LayoutPages();
      if (pages.Count == 0 && PagesEmptied != null)
        PagesEmptied(this, EventArgs.Empty);
    }

    private void Page_Enter(object sender, EventArgs e)
    {
      OnPageGotFocus();
    }

    protected virtual void OnPageGotFocus()
    {
      if (PageGotFocus != null)
        PageGotFocus(this, EventArgs.Empty);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (selected != null)
        FocusPage(selected);
      OnPageGotFocus();
    }

    internal void FocusPage(TabPage page)
    {
      Control target = page.StartFocus;
      if (target != null && target.CanFocus && page.Contains(target))
        target.Focus();
      else if (!page.ContainsFocus && !page.SelectNextControl(null, true, true, true, false))
        page.Focus();
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      LayoutPages();
    }

    private void LayoutPages()
    {
      int header = HeaderHeight;
      Rectangle area = new Rectangle(0, header, Math.Max(0, Width), Math.Max(0, Height - header));
      if (selected != null && pages.Contains(selected))
      {
        selected.Bounds = area;
        if (!selected.Visible)
          selected.Visible = true;
      }
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      tabRects.Clear();
      int header = HeaderHeight;
      if (header == 0)
        return;
      Graphics g = e.Graphics;
      g.FillRectangle(SystemBrushes.Control, 0, 0, Width, header);
      int x = 2;
      foreach (TabPage page in pages)
      {
        Image image = page.DisplayImage(ImageList);
        int width = TextRenderer.MeasureText(page.Title, Font).Width + 12 + (image != null ? 18 : 0) + (CloseButtonsOnTabs ? 16 : 0);
        Rectangle r = new Rectangle(x, 2, width, header - 2);
        tabRects.Add(r);
        bool isSelected = page == selected;
        g.FillRectangle(isSelected ? SystemBrushes.Window : (HotTrack && page == hotPage ? SystemBrushes.ControlLightLight : SystemBrushes.Control), r);
        g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height);
        int tx = r.X + 6;
        if (image != null)
        {
          g.DrawImage(image, new Rectangle(tx, r.Y + (r.Height - 16) / 2, 16, 16));
          tx += 18;
        }
        TextRenderer.DrawText(g, page.Title, Font, new Rectangle(tx, r.Y, r.Right - tx, r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        if (CloseButtonsOnTabs && isSelected)
          DrawCross(g, new Rectangle(r.Right - 16, r.Y + (r.Height - 10) / 2, 10, 10));
        x += width;
      }
      g.DrawLine(SystemPens.ControlDark, 0, header - 1, Width, header - 1);
      if (ShowClose && selected != null)
        DrawCross(g, CloseRect);
    }

    private static void DrawCross(Graphics g, Rectangle r)
    {
      g.DrawLine(SystemPens.ControlText, r.Left + 2, r.Top + 2, r.Right - 2, r.Bottom - 2);
      g.DrawLine(SystemPens.ControlText, r.Right - 2, r.Top + 2, r.Left + 2, r.Bottom - 2);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      TabPage page = TabPageFromPoint(e.Location);
      if (page != hotPage)
      {
        hotPage = page;
        if (HotTrack)
          Invalidate();
      }
      base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (HeaderVisible && ShowClose && selected != null && e.Button == MouseButtons.Left && CloseRect.Contains(e.Location))
      {
        RequestClose(selected);
        return;
      }
      TabPage page = TabPageFromPoint(e.Location);
      if (page == null)
        return;
      int index = pages.IndexOf(page);
      if (CloseButtonsOnTabs && page == selected && e.Button == MouseButtons.Left && tabRects[index].Right - e.X <= 18)
      {
        RequestClose(page);
        return;
      }
      Select(page);
      FocusPage(page);
      if (e.Button == MouseButtons.Right && PageContextMenuRequested != null)
        PageContextMenuRequested(page, PointToScreen(e.Location));
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Middle)
      {
        TabPage page = TabPageFromPoint(e.Location);
        if (page != null)
          RequestClose(page);
      }
    }

    private void RequestClose(TabPage page)
    {
      if (ClosePressed != null)
        ClosePressed(page);
      else
        pages.Remove(page);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & Keys.Control) != 0 && pages.Count > 1)
      {
        int step = (keyData & Keys.Shift) != 0 ? -1 : 1;
        TabPage page = pages[(SelectedIndex + step + pages.Count) % pages.Count];
        Select(page);
        FocusPage(page);
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }
  }
}
