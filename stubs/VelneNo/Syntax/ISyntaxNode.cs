// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;

namespace VelneNo.Syntax
{
  // A node of the syntax tree: a declaration (NodeType is a NetNodeType value) with its children
  // and attributes. Position is the (column, line) point where the declaration starts.
  public interface ISyntaxNode
  {
    string Name { get; }
    int NodeType { get; }
    Point Position { get; }
    ISyntaxNode Parent { get; }
    bool HasChildren { get; }
    IList<ISyntaxNode> ChildList { get; }
    bool HasAttributes { get; }
    IList<ISyntaxAttribute> AttributeList { get; }
    ISyntaxNode FindNode(int nodeType);
    ISyntaxAttribute FindAttribute(string name);
  }
}
