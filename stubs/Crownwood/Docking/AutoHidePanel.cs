// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Crownwood.DotNetMagic.Docking
{
  // Thin strip at one side of the container listing auto-hidden contents; a content slides out
  // over the container when its button is clicked or hovered and slides back when left.
  [ToolboxItem(false)]
  public class AutoHidePanel : Panel
  {
    private readonly DockingManager manager;
    private readonly TabStub stub;
    private Panel slide;
    private WindowContentTabbed slideWindow;
    private Content shown;
    private readonly Timer timer;

    internal AutoHidePanel(DockingManager manager, State state)
    {
      this.manager = manager;
      State = state;
      Dock = state == State.DockLeft ? DockStyle.Left : state == State.DockRight ? DockStyle.Right : state == State.DockTop ? DockStyle.Top : DockStyle.Bottom;
      if (Dock == DockStyle.Left || Dock == DockStyle.Right)
        Width = 24;
      else
        Height = 24;
      stub = new TabStub(this);
      stub.Dock = DockStyle.Fill;
      Controls.Add(stub);
      Visible = false;
      timer = new Timer();
      timer.Interval = 400;
      timer.Tick += Timer_Tick;
    }

    public State State { get; private set; }

    public TabStub TabStubForContent(Content content)
    {
      return TabPageForContent(content) != null ? stub : null;
    }

    public TabPage TabPageForContent(Content content)
    {
      foreach (TabPage page in stub.TabPages)
        if (page.Tag == content)
          return page;
      return null;
    }

    public void OnPageClicked(TabStub tabStub, int index)
    {
      SlideOut((Content)tabStub.TabPages[index].Tag, true);
    }

    public void OnPageOver(TabStub tabStub, int index)
    {
      SlideOut((Content)tabStub.TabPages[index].Tag, false);
    }

    internal void AddContent(Content content)
    {
      TabPage page = new TabPage(content.Title);
      page.Tag = content;
      page.ImageList = content.ImageList;
      page.ImageIndex = content.ImageIndex;
      stub.TabPages.Add(page);
      content.AutoHideHost = this;
      Visible = true;
    }

    internal void RemoveContent(Content content)
    {
      if (shown == content)
        SlideIn(false);
      TabPage page = TabPageForContent(content);
      if (page != null)
        stub.TabPages.Remove(page);
      content.AutoHideHost = null;
      Visible = stub.TabPages.Count > 0;
    }

    internal void ContentChanged(Content content)
    {
      TabPage page = TabPageForContent(content);
      if (page != null)
        page.Title = content.Title;
    }

    private void SlideOut(Content content, bool activate)
    {
      if (shown != content)
      {
        SlideIn(true);
        Control container = manager.Container;
        slide = new Panel();
        slide.BorderStyle = BorderStyle.FixedSingle;
        slideWindow = new WindowContentTabbed(manager);
        slideWindow.State = State;
        slideWindow.Dock = DockStyle.Fill;
        slide.Controls.Add(slideWindow);
        slideWindow.AddContent(content);
        Size size = content.AutoHideSize.IsEmpty ? content.DisplaySize : content.AutoHideSize;
        Rectangle strip = RectangleToScreen(ClientRectangle);
        Rectangle area = container.RectangleToClient(strip);
        switch (State)
        {
          case State.DockLeft: slide.Bounds = new Rectangle(area.Right, area.Top, size.Width, area.Height); break;
          case State.DockRight: slide.Bounds = new Rectangle(area.Left - size.Width, area.Top, size.Width, area.Height); break;
          case State.DockTop: slide.Bounds = new Rectangle(area.Left, area.Bottom, area.Width, size.Height); break;
          default: slide.Bounds = new Rectangle(area.Left, area.Top - size.Height, area.Width, size.Height); break;
        }
        // The panel appears at full size at once in this stub, while DotNetMagic slides it out
        // with an animation.
        container.Controls.Add(slide);
        slide.BringToFront();
        shown = content;
        timer.Start();
      }
      if (activate)
        slideWindow.WindowDetailGotFocus(slideWindow.WindowDetails[0]);
    }

    private void SlideIn(bool raise)
    {
      timer.Stop();
      if (slide == null)
        return;
      Content content = shown;
      slideWindow.RemoveContent(content);
      slide.Parent.Controls.Remove(slide);
      slide.Dispose();
      slide = null;
      slideWindow = null;
      shown = null;
      if (raise)
        manager.OnContentAutoHideClosed(content);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      if (slide == null)
        return;
      Point mouse = Control.MousePosition;
      bool over = slide.RectangleToScreen(slide.ClientRectangle).Contains(mouse) || RectangleToScreen(ClientRectangle).Contains(mouse);
      if (!over && !slide.ContainsFocus)
        SlideIn(true);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        timer.Dispose();
      base.Dispose(disposing);
    }
  }
}
