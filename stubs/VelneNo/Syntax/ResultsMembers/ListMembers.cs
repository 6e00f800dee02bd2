// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using VelneNo.Syntax.CodeCompletion;

namespace VelneNo.Syntax.ResultsMembers
{
  // A completion list kept in memory.
  public class ListMembers : IListMembers
  {
    private readonly List<IListMember> members = new List<IListMember>();

    public int Count { get { return members.Count; } }
    public IListMember this[int index] { get { return members[index]; } }
    public System.Windows.Forms.ImageList Images { get; set; }
    public bool ShowDescriptions { get; set; }
    public bool ShowResults { get; set; }
    public bool ShowQualifiers { get; set; }
    public bool UseHtmlFormatting { get; set; }
    public IListMember CreateListMember() { return new ListMember(); }
    public void Add(IListMember member) { members.Add(member); }
  }

  public class ListMember : IListMember
  {
    public string Name { get; set; }
    public string DisplayText { get; set; }
    public string Description { get; set; }
    public int ImageIndex { get; set; } = -1;
    public string DataType { get; set; }
    public IList<IParameterMember> Parameters { get; } = new List<IParameterMember>();
    public override string ToString() { return DisplayText ?? Name; }
  }
}
