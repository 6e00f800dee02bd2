// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor.TextSource
{
  // CompoundRedoUndo: the edits of the update form one undo step.
  public enum UpdateReason
  {
    CompoundRedoUndo
  }
}
