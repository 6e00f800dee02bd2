// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.CodeCompletion
{
  // The items a completion list offers, and how the list shows them.
  // A completion list as a language service reads it: the members and the images their glyph indexes point into.
  public interface ICodeCompletionProvider
  {
    int Count { get; }
    IListMember this[int index] { get; }
    System.Windows.Forms.ImageList Images { get; }
  }

  public interface IListMembers : ICodeCompletionProvider
  {
    bool ShowDescriptions { get; set; }
    bool ShowResults { get; set; }
    bool ShowQualifiers { get; set; }
    bool UseHtmlFormatting { get; set; }
    IListMember CreateListMember();
    void Add(IListMember member);
  }

  // One item of a completion list: Name is inserted, DisplayText shown, Description told beside it.
  public interface IListMember
  {
    string Name { get; set; }
    string DisplayText { get; set; }
    string Description { get; set; }
    int ImageIndex { get; set; }
    // A method's result type and parameters (empty for other members).
    string DataType { get; set; }
    System.Collections.Generic.IList<IParameterMember> Parameters { get; }
  }

  public interface IParameterMember
  {
    string Name { get; set; }
    string DataType { get; set; }
    string Qualifier { get; set; }
    string Description { get; set; }
  }
}
