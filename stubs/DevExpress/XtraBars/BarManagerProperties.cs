// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public class BarManagerProperties
  {
    public bool AllowLinkLighting { get; set; } = true;
    public bool ScaleIcons { get; set; } = true;
    public AnimationType MenuAnimationType { get; set; } = AnimationType.System;
  }
}
