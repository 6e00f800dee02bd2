// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Collections.Generic;

namespace Crownwood.DotNetMagic.Docking
{
  // Window that hosts one or more contents, one of them current.
  public abstract class WindowContent : Window
  {
    private readonly ContentCollection contents = new ContentCollection();
    private readonly List<WindowDetail> details = new List<WindowDetail>();

    internal WindowContent(DockingManager manager) : base(manager)
    {
      details.Add(new WindowDetail(this));
    }

    public ContentCollection Contents { get { return contents; } }
    public List<WindowDetail> WindowDetails { get { return details; } }
    public abstract Content CurrentContent { get; }

    // Focuses the current content and reports this window as activated.
    public virtual void WindowDetailGotFocus(WindowDetail detail)
    {
      Content current = CurrentContent;
      if (current != null && current.Control != null && !current.Control.ContainsFocus)
        current.Control.Focus();
      DockingManager.OnWindowActivated(this);
    }

    internal abstract void AddContent(Content content);
    internal abstract void RemoveContent(Content content);
    internal abstract void SelectContent(Content content);
    internal abstract void ContentChanged(Content content);
  }
}
