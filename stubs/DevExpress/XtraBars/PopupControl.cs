// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraBars
{
  // Something a bar manager shows as a popup window at a screen point.
  public abstract class PopupControl : Component
  {
    public BarManager Manager { get; set; }
    public string Name { get; set; } = "";
    public abstract bool Visible { get; }
    public abstract void ShowPopup(Point screenPoint);
    public abstract void HidePopup();
  }
}
