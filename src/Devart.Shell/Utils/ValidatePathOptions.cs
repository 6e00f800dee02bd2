using System;

namespace Devart.Shell.Utils
{
  /// <summary>
  /// Bit flags meant to be combined: CheckExistent | AbsolutePathRequired is 5.
  /// </summary>
  [Flags]
  public enum ValidatePathOptions
  {
    None = 0,
    CheckExistent = 1,
    CheckForInvalidChars = 2,
    AbsolutePathRequired = 4,
    FolderPathRequired = 8
  }
}
