// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  // Outlining of an edit: collapsible blocks addressed by their first line.
  public interface ICollapsable
  {
    bool AllowOutlining { get; set; }
    bool IsCollapsed(int line);
    void Expand(int line);
    void Collapse(int line);
    void ToggleOutlining();
  }
}
