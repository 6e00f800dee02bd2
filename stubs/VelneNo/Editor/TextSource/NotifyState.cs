// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Editor.TextSource
{
  // Pending notifications of a text source. Undo is on while edits are recorded for undo; a client
  // clears it to keep the next edit (or the current compound update) out of the undo history.
  [Flags]
  public enum NotifyState
  {
    None = 0,
    Edit = 0x1,
    PositionChanged = 0x2,
    Undo = 0x4
  }
}
