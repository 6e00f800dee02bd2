// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  public enum AnimationType { System, None, Fade, Slide }
}
