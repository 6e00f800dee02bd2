// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  // A style applied to a range of the text source; Line is the range's first line.
  public interface ILineStyle
  {
    int Line { get; }
  }
}
