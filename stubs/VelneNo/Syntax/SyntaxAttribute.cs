// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Syntax
{
  // A named value on a syntax node (a modifier, a type name, a scope mark at Position).
  public class SyntaxAttribute : ISyntaxAttribute
  {
    public SyntaxAttribute(string name, object value)
    {
      Name = name;
      Value = value;
    }

    public SyntaxAttribute(Point position, string name, object value) : this(name, value)
    {
      Position = position;
    }

    public string Name { get; private set; }
    public object Value { get; private set; }
    public Point Position { get; private set; }
  }
}
