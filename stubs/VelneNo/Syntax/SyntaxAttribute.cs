// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  public class SyntaxAttribute : ISyntaxAttribute
  {
    public SyntaxAttribute(string name, object value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; private set; }
    public object Value { get; private set; }
  }
}
