// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.ComponentModel;

namespace VelneNo.Editor.TextSource
{
  // The undo history of a text (TextSource keeps it).
  public abstract class TextUndoManager : Component
  {
    // The index of the last undo entry, -1 when there is nothing to undo.
    public abstract int GetLastUndoDescription(out string description);
  }
}
