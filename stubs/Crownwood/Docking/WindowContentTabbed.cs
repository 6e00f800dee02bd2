// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Crownwood.DotNetMagic.Docking
{
  // Window with a caption bar (title, close button) and one tab per content.
  public class WindowContentTabbed : WindowContent
  {
    private readonly Panel caption;
    private readonly TabControl tabs;

    internal WindowContentTabbed(DockingManager manager) : base(manager)
    {
      caption = new Panel();
      caption.Dock = DockStyle.Top;
      caption.Height = 20;
      caption.BackColor = SystemColors.InactiveCaption;
      caption.Paint += Caption_Paint;
      caption.MouseDown += Caption_MouseDown;
      caption.DoubleClick += delegate { DockingManager.ToggleFloating(this); };
      tabs = new TabControl();
      tabs.Dock = DockStyle.Fill;
      tabs.HideTabsMode = HideTabsModes.HideUsingLogic;
      tabs.SelectionChanged += delegate { caption.Invalidate(); };
      Controls.Add(tabs);
      Controls.Add(caption);
    }

    public override Content CurrentContent
    {
      get { return tabs.SelectedTab == null ? null : tabs.SelectedTab.Tag as Content; }
    }

    internal override void AddContent(Content content)
    {
      TabPage page = new TabPage(content.Title);
      page.Tag = content;
      page.ImageList = content.ImageList;
      page.ImageIndex = content.ImageIndex;
      if (content.Control != null)
      {
        content.Control.Dock = DockStyle.Fill;
        page.Controls.Add(content.Control);
        content.Control.Visible = true;
      }
      int index = 0;
      while (index < tabs.TabPages.Count && ((Content)tabs.TabPages[index].Tag).Order <= content.Order)
        index++;
      Contents.Add(content);
      content.Window = this;
      tabs.TabPages.Insert(index, page);
      tabs.SelectedTab = page;
      caption.Invalidate();
    }

    internal override void RemoveContent(Content content)
    {
      TabPage page = PageOf(content);
      if (page != null)
      {
        if (content.Control != null && content.Control.Parent == page)
          page.Controls.Remove(content.Control);
        tabs.TabPages.Remove(page);
      }
      Contents.Remove(content);
      content.Window = null;
      caption.Invalidate();
    }

    internal override void SelectContent(Content content)
    {
      TabPage page = PageOf(content);
      if (page != null)
        tabs.SelectedTab = page;
    }

    internal override void ContentChanged(Content content)
    {
      TabPage page = PageOf(content);
      if (page != null)
        page.Title = content.Title;
      caption.Invalidate();
    }

    private TabPage PageOf(Content content)
    {
      foreach (TabPage page in tabs.TabPages)
        if (page.Tag == content)
          return page;
      return null;
    }

    private Rectangle CloseRect
    {
      get { return new Rectangle(caption.Width - 18, 3, 14, 14); }
    }

    protected override void OnEnter(EventArgs e)
    {
      base.OnEnter(e);
      caption.BackColor = SystemColors.ActiveCaption;
      DockingManager.OnWindowActivated(this);
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
      caption.BackColor = SystemColors.InactiveCaption;
    }

    private void Caption_Paint(object sender, PaintEventArgs e)
    {
      Content current = CurrentContent;
      string text = current == null ? string.Empty : current.Title;
      bool active = ContainsFocus;
      TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(4, 0, caption.Width - 24, caption.Height),
        active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
      if (current != null && current.CloseButton)
      {
        Rectangle r = CloseRect;
        e.Graphics.DrawLine(SystemPens.ControlText, r.Left + 3, r.Top + 3, r.Right - 3, r.Bottom - 3);
        e.Graphics.DrawLine(SystemPens.ControlText, r.Right - 3, r.Top + 3, r.Left + 3, r.Bottom - 3);
      }
    }

    private void Caption_MouseDown(object sender, MouseEventArgs e)
    {
      Content current = CurrentContent;
      if (current == null)
        return;
      if (e.Button == MouseButtons.Left && current.CloseButton && CloseRect.Contains(e.Location))
      {
        DockingManager.UserHideContent(current);
        return;
      }
      WindowDetailGotFocus(WindowDetails[0]);
      if (e.Button == MouseButtons.Right)
      {
        ContentCollection cc = new ContentCollection();
        cc.Add(current);
        DockingManager.OnShowContextMenu(cc, caption.PointToScreen(e.Location));
      }
    }
  }
}
