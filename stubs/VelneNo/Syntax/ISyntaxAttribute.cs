// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  public interface ISyntaxAttribute
  {
    string Name { get; }
    object Value { get; }
    System.Drawing.Point Position { get; }
  }
}
