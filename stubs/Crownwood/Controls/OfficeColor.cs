// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  public enum OfficeColor
  {
    Disable, Base, Light, Dark
  }
}
