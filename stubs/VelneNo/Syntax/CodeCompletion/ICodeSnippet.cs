// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.CodeCompletion
{
  // A named piece of code the edit can insert.
  public interface ICodeSnippet
  {
    string Name { get; }
    string Code { get; }
  }
}
