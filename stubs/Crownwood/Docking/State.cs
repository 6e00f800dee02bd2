// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Docking
{
  public enum State
  {
    Floating,
    DockTop,
    DockBottom,
    DockLeft,
    DockRight
  }
}
