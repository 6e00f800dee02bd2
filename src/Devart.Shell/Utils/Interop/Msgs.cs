namespace Devart.Shell.Interop
{
  // Window message ids.
  public enum Msgs
  {
    WM_KEYDOWN = 0x0100,
    WM_CONTEXTMENU = 0x007B
  }
}
