// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.CodeCompletion
{
  // The items a completion list offers, and how the list shows them.
  public interface IListMembers
  {
    int Count { get; }
    IListMember this[int index] { get; }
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
  }
}
