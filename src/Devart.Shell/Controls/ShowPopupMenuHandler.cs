using System.Drawing;

namespace Devart.Shell.Controls
{
  // Raised before a control shows its popup menu at point (in screen coordinates).
  public delegate void ShowPopupMenuHandler(object sender, Point point);
}
