namespace Devart.Shell.Controls
{
  // Window message ids the shell controls handle in WndProc.
  public enum MsgID
  {
    WM_SIZE = 0x0005,
    WM_PAINT = 0x000F,
    WM_ERASEBKGND = 0x0014,
    WM_THEMECHANGED = 0x031A
  }
}
