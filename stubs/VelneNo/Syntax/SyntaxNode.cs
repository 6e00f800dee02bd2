// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;

namespace VelneNo.Syntax
{
  // A syntax tree node spanning the text from Position to EndPosition.
  public class SyntaxNode : ISyntaxNode
  {
    private readonly List<ISyntaxNode> children = new List<ISyntaxNode>();
    private readonly List<ISyntaxAttribute> attributes = new List<ISyntaxAttribute>();

    public SyntaxNode(string name, int nodeType, Point position)
    {
      Name = name;
      NodeType = nodeType;
      Position = position;
      EndPosition = position;
    }

    public string Name { get; private set; }
    public int NodeType { get; private set; }
    public Point Position { get; private set; }
    public Point EndPosition { get; set; }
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

    private static int Compare(Point a, Point b)
    {
      return a.Y != b.Y ? a.Y - b.Y : a.X - b.X;
    }
  }
}
