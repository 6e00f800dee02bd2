// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Common
{
  public enum ButtonStyle
  {
    PushButton,
    ToggleButton
  }
}
