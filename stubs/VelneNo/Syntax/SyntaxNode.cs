// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
  // A syntax tree node spanning the text from Position to EndPosition (its Range).
  public class SyntaxNode : ISyntaxNode
  {
    private readonly List<ISyntaxNode> children = new List<ISyntaxNode>();
    private readonly List<ISyntaxAttribute> attributes = new List<ISyntaxAttribute>();

    public SyntaxNode(string name, int nodeType, Point position)
    {
      Name = name;
      NodeType = nodeType;
      Range = new Range(position, position);
    }

    public SyntaxNode(Point position, string name, int nodeType) : this(name, nodeType, position)
    {
    }

    public SyntaxNode(Point position, string name, int nodeType, SyntaxNodeOptions options) : this(name, nodeType, position)
    {
      Options = options;
    }

    public string Name { get; set; }
    public int NodeType { get; set; }
    public SyntaxNodeOptions Options { get; set; }
    public Range Range { get; private set; }
    public Point Position { get { return Range.StartPoint; } set { Range.StartPoint = value; } }
    public Point EndPosition { get { return Range.EndPoint; } set { Range.EndPoint = value; } }
    public ISyntaxNode Parent { get; private set; }
    public bool HasChildren { get { return children.Count > 0; } }
    public IList<ISyntaxNode> ChildList { get { return children; } }
    public bool HasAttributes { get { return attributes.Count > 0; } }
    public IList<ISyntaxAttribute> AttributeList { get { return attributes; } }

    public SyntaxNode AddChild(SyntaxNode node)
    {
      node.Parent = this;
      children.Add(node);
      return node;
    }

    public void AddAttribute(string name, object value)
    {
      attributes.Add(new SyntaxAttribute(name, value));
    }

    public void AddAttribute(ISyntaxAttribute attribute)
    {
      attributes.Add(attribute);
    }

    // The first direct child of the given type.
    public ISyntaxNode FindNode(int nodeType)
    {
      return children.Find(n => n.NodeType == nodeType);
    }

    public ISyntaxAttribute FindAttribute(string name)
    {
      return attributes.Find(a => a.Name == name);
    }

    public bool Contains(Point point)
    {
      return Compare(Position, point) <= 0 && Compare(point, EndPosition) <= 0;
    }

    internal static int Compare(Point a, Point b)
    {
      return a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X);
    }
  }
}
