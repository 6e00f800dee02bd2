// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.CodeCompletion
{
  // What a code completion request shows.
  public enum CodeCompletionType
  {
    None,
    ListMembers,
    CompleteWord,
    ParameterInfo,
    QuickInfo,
    // Requests the IDE's language service makes: at a point, for the word typed, for a method's parameters.
    ByPoint = ListMembers,
    ByWord = CompleteWord,
    MetodParameters = ParameterInfo
  }
}
