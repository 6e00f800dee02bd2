// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  public class Scrolling
  {
    public bool DisableRedrawOnScrolling { get; set; }
  }
}
