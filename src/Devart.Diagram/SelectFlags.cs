using System;

namespace Devart.Diagram
{
  [Flags]
  public enum SelectFlags
  {
    None = 0,
    SelectEntity = 1,
    SelectLink = 2,
    /// <summary>
    /// Both entity and link selection.
    /// </summary>
    All = SelectEntity | SelectLink
  }
}
