// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;

namespace VelneNo.Syntax
{
  // A list of syntax nodes (the top-level nodes of a tree, the children of a node).
  public interface ISyntaxNodes : IEnumerable<ISyntaxNode>
  {
    int Count { get; }
    ISyntaxNode this[int index] { get; }
  }

  public class SyntaxNodes : List<ISyntaxNode>, ISyntaxNodes
  {
    public SyntaxNodes(IEnumerable<ISyntaxNode> nodes) : base(nodes) { }
  }
}
