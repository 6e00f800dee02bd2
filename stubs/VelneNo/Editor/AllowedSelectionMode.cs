// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  // The text box selects a character stream from start to end.
  public enum AllowedSelectionMode
  {
    Stream
  }
}
