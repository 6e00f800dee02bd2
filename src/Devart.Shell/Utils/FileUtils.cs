using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Devart.Shell.Utils
{
  public static class FileUtils
  {
    public static void ClearReadOnlyAttribute(string fileName)
    {
      FileAttributes attributes = File.GetAttributes(fileName);
      if ((attributes & FileAttributes.ReadOnly) != 0)
        File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
    }

    public static void CompressFile(string sourceFileName, string targetFileName)
    {
      using (FileStream source = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (FileStream target = File.Create(targetFileName))
      using (GZipStream zip = new GZipStream(target, CompressionMode.Compress))
        source.CopyTo(zip);
    }

    public static void DecomposePath(string fullPath, out string folder, out string fileName)
    {
      folder = Path.GetDirectoryName(fullPath);
      fileName = Path.GetFileName(fullPath);
    }

    // Doubles '&' so that menus and captions do not take it for a mnemonic prefix.
    public static string DuplicateMnemonicChar(string text)
    {
      return text == null ? null : text.Replace("&", "&&");
    }

    // The extension without its dot ("xml" for "a.xml").
    public static string GetExtension(string path)
    {
      if (string.IsNullOrEmpty(path))
        return string.Empty;
      int dot = path.LastIndexOf('.');
      return dot < 0 || dot < path.LastIndexOfAny(new char[] { '\\', '/' }) ? string.Empty : path.Substring(dot + 1);
    }

    // The encoding named by the file's byte order mark, else Encoding.Default.
    public static Encoding GetFileEncoding(string fileName)
    {
      byte[] bom = new byte[4];
      int count;
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        count = stream.Read(bom, 0, 4);
      if (count >= 3 && bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) return Encoding.UTF8;
      if (count >= 4 && bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0 && bom[3] == 0) return Encoding.UTF32;
      if (count >= 2 && bom[0] == 0xFF && bom[1] == 0xFE) return Encoding.Unicode;
      if (count >= 2 && bom[0] == 0xFE && bom[1] == 0xFF) return Encoding.BigEndianUnicode;
      return Encoding.Default;
    }

    // The file's length in whole megabytes, rounded up: 0 only for an empty file.
    public static int GetFileLength(string fileName)
    {
      return (int)Math.Min(int.MaxValue, (new FileInfo(fileName).Length + (1 << 20) - 1) >> 20);
    }

    public static string[] GetFiles(string path, string mask, bool includeSubfolders)
    {
      if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
        return new string[0];
      return Directory.GetFiles(path, mask, includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
    }

    // The visible characters not allowed in a folder path (or in a file name).
    public static string GetInvalidCharsString(bool folder)
    {
      StringBuilder result = new StringBuilder();
      foreach (char c in folder ? Path.GetInvalidPathChars() : Path.GetInvalidFileNameChars())
        if (!char.IsControl(c))
          result.Append(c).Append(' ');
      return result.ToString().TrimEnd();
    }

    private const int MaxShortPathLength = 50;

    // A long path keeps its root and its last parts, the middle folders become "...".
    public static string GetShortPath(string path, int maxLength = MaxShortPathLength)
    {
      if (path == null || path.Length <= maxLength)
        return path;
      char separator = path.IndexOf('\\') >= 0 ? '\\' : '/';
      string[] parts = path.Split(separator);
      if (parts.Length < 3)
        return path;
      string head = parts[0] + separator;
      string tail = parts[parts.Length - 1];
      for (int i = parts.Length - 2; i > 0; i--)
      {
        string longer = parts[i] + separator + tail;
        if (head.Length + 4 + longer.Length > maxLength)
          break;
        tail = longer;
      }
      return head + "..." + separator + tail;
    }

    public static List<EncodingInfo> GetSystemEncodings(bool sorted)
    {
      List<EncodingInfo> result = new List<EncodingInfo>(Encoding.GetEncodings());
      if (sorted)
        result.Sort(delegate(EncodingInfo x, EncodingInfo y) { return string.Compare(x.DisplayName, y.DisplayName, StringComparison.CurrentCulture); });
      return result;
    }

    // The folder of this process's temporary documents; the hosted shell removes it when it closes.
    public static string TemporaryFolder
    {
      get { return Path.Combine(Path.GetTempPath(), "ShellTemp" + System.Diagnostics.Process.GetCurrentProcess().Id); }
    }

    public static string GetTempFilePath(string fileName)
    {
      return Path.Combine(Path.GetTempPath(), fileName);
    }

    // Whether the text is a well-formed file or folder path (relative or absolute), not a URL.
    public static bool IsFileOrFolderPathValid(string path)
    {
      if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return false;
      Uri uri;
      if (Uri.TryCreate(path, UriKind.Absolute, out uri) && !uri.IsFile && !uri.IsUnc)
        return false;
      try
      {
        Path.GetFullPath(path);
        return true;
      }
      catch (ArgumentException) { return false; }
      catch (NotSupportedException) { return false; }
      catch (PathTooLongException) { return false; }
    }

    // ValidatePath's answer as a yes or no: the path is well formed, absolute when required (a
    // relative one is otherwise taken from defaultFolder), and a folder path when required.
    public static bool IsPathValid(string path, bool absolutePathRequired, bool folderPathRequired, string defaultFolder)
    {
      ValidatePathOptions options = ValidatePathOptions.CheckForInvalidChars;
      if (absolutePathRequired)
        options |= ValidatePathOptions.AbsolutePathRequired;
      if (folderPathRequired)
        options |= ValidatePathOptions.FolderPathRequired;
      string checkedPath = path;
      return ValidatePath(ref checkedPath, absolutePathRequired ? null : defaultFolder, options) == ValidatePathResult.OK;
    }

    // The full path of relativePath taken from baseDirectory (an absolute relativePath is kept).
    public static string EvaluateAbsolutePath(string baseDirectory, string relativePath)
    {
      return Path.GetFullPath(Path.Combine(baseDirectory, relativePath));
    }

    // Checks a file (or folder) path and rewrites it to its full form; a relative path is taken
    // relative to defaultFolder, or reported when there is none.
    public static ValidatePathResult ValidatePath(ref string path, string defaultFolder, ValidatePathOptions options)
    {
      if (string.IsNullOrEmpty(path) || path.Trim().Length == 0)
        return ValidatePathResult.InvalidPathFormat;
      bool folderPath = (options & ValidatePathOptions.FolderPathRequired) != 0;
      string folder = folderPath ? path : Path.GetDirectoryName(path);
      string name = folderPath ? null : Path.GetFileName(path);
      if ((options & ValidatePathOptions.CheckForInvalidChars) != 0 || folderPath)
      {
        if (folder != null && folder.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
          return ValidatePathResult.InvalidCharsInFolderName;
        if (name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
          return ValidatePathResult.InvalidCharsInName;
      }
      ValidatePathResult result = ValidatePathResult.OK;
      try
      {
        if (!Path.IsPathRooted(path))
        {
          if (defaultFolder != null)
            path = Path.Combine(defaultFolder, path);
          else
            result = ValidatePathResult.RelativePathButMustBeAbsolute;
        }
        if (result == ValidatePathResult.OK)
          path = Path.GetFullPath(path);
      }
      catch (ArgumentException) { return ValidatePathResult.InvalidPathFormat; }
      catch (NotSupportedException) { return ValidatePathResult.InvalidPathFormat; }
      catch (PathTooLongException) { return ValidatePathResult.InvalidPathFormat; }
      // CheckExistent: the folder must exist (the path itself, or the folder holding the file).
      if (result == ValidatePathResult.OK && (options & ValidatePathOptions.CheckExistent) != 0
        && !Directory.Exists(folderPath ? path : Path.GetDirectoryName(path)))
        return ValidatePathResult.FileDoesNotExist;
      return result;
    }
  }
}
