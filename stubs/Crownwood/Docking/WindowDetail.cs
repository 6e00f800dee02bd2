// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Docking
{
  // Part of a window's frame (its caption).
  public class WindowDetail
  {
    internal WindowDetail(WindowContent parentWindow)
    {
      ParentWindow = parentWindow;
    }

    public WindowContent ParentWindow { get; private set; }
  }
}
