namespace Devart.Shell.Utils
{
  public enum ValidatePathResult
  {
    /// <summary>
    /// OK is 0, the value of an unset result.
    /// </summary>
    OK,
    InvalidPathFormat,
    InvalidCharsInName,
    InvalidCharsInFolderName,
    RelativePathButMustBeAbsolute,
    FileDoesNotExist
  }
}
