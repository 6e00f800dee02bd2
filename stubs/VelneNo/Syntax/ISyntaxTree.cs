// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  // The syntax tree of a parser; while parsing, Current is the node new nodes go under (Push/Pop).
  public interface ISyntaxTree
  {
    ISyntaxNode Root { get; }
    ISyntaxNode Current { get; }
    void Push(ISyntaxNode node);
    ISyntaxNode Pop();
  }
}
