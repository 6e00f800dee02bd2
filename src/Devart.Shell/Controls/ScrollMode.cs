namespace Devart.Shell.Controls
{
  // How the shell ListBox scrolls: by pixels, or by whole rows (its parent is then sized to whole rows).
  public enum ScrollMode
  {
    Default,
    ByItem
  }
}
