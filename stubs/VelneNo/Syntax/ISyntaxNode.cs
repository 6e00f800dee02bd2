// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
  // A node of the syntax tree: a declaration (NodeType is a NetNodeType value) with its children
  // and attributes. Position is the (column, line) point where the declaration starts, Range its span.
  public interface ISyntaxNode
  {
    string Name { get; set; }
    int NodeType { get; set; }
    Point Position { get; set; }
    Range Range { get; }
    SyntaxNodeOptions Options { get; set; }
    ISyntaxNode Parent { get; }
    bool HasChildren { get; }
    IList<ISyntaxNode> ChildList { get; }
    bool HasAttributes { get; }
    IList<ISyntaxAttribute> AttributeList { get; }
    ISyntaxNode FindNode(int nodeType);
    ISyntaxAttribute FindAttribute(string name);
    void AddAttribute(ISyntaxAttribute attribute);
  }
}
