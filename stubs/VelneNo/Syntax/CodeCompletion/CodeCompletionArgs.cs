// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Syntax.CodeCompletion
{
  // A code completion request (the key typed, what is asked for) and its answer: the list
  // (Provider), where it shows and which text range an item replaces, and whether to show it.
  public class CodeCompletionArgs
  {
    public char KeyChar { get; set; }
    public CodeCompletionType CompletionType { get; set; }
    public Point StartPosition { get; set; }
    public Point DisplayPosition { get; set; }
    public Point EndPosition { get; set; }
    public IListMembers Provider { get; set; }
    public bool NeedShow { get; set; }
  }
}
