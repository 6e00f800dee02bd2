namespace Devart.Common
{
  /// <summary>
  /// Values follow the Win32 scroll-bar codes SB_HORZ, SB_VERT, SB_CTL and SB_BOTH (0 to 3).
  /// </summary>
  public enum ScrollBarType
  {
    Horizontal = 0,
    Vertical = 1,
    Control = 2,
    Both = 3
  }
}
