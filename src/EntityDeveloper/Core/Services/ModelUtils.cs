using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EntityDeveloper
{
  // Small helpers shared by the model, its services and the code generation.
  public static class ModelUtils
  {
    public static void CheckArgumentNull(object value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }

    public static string Join(string separator, IEnumerable<string> values)
    {
      return string.Join(separator, values);
    }

    // Text put between quotes in generated code: both C# verbatim strings and Visual Basic
    // strings write a quote as two quotes.
    public static string GetQuotedString(string value)
    {
      return value == null ? null : value.Replace("\"", "\"\"");
    }

    // The identifier as the language must write it: a keyword gets the language's escape.
    public static string GetEscapedString(string identifier, ModelLanguage language)
    {
      return NamesValidator.GetEscapedIdentifier(identifier, language);
    }

    public static string ReplaceString(string value, string oldValue, string newValue, StringComparison comparison)
    {
      if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(oldValue))
        return value;
      StringBuilder sb = new StringBuilder();
      int start = 0, index;
      while ((index = value.IndexOf(oldValue, start, comparison)) >= 0)
      {
        sb.Append(value, start, index - start).Append(newValue);
        start = index + oldValue.Length;
      }
      return sb.Append(value, start, value.Length - start).ToString();
    }

    // Drops the characters XML can't hold. Text that isn't a value (a comment) is trimmed too.
    public static string SanitizeXmlString(string value, bool isValue)
    {
      if (value == null)
        return null;
      StringBuilder sb = new StringBuilder(value.Length);
      for (int i = 0; i < value.Length; i++)
      {
        char c = value[i];
        if (char.IsHighSurrogate(c) && i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
          sb.Append(c).Append(value[++i]);
        else if (c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD))
          sb.Append(c);
      }
      return isValue ? sb.ToString() : sb.ToString().Trim();
    }

    // The default value a column gets for the property; none when the property has none.
    public static string GetStorageDefaultValue(Property property, ServerInfoBase serverInfo)
    {
      string value = property.DefaultValue;
      return string.IsNullOrEmpty(value) ? null : SanitizeXmlString(value, true);
    }

    // A relative file name is taken from basePath.
    public static string GetFullFileName(string fileName, string basePath)
    {
      if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
        return fileName;
      return Path.GetFullPath(Path.Combine(basePath ?? string.Empty, fileName));
    }

    // The folders of path below basePath, each followed by the separator ("Models.Sales." for
    // basePath\Models\Sales); empty when path is not below basePath.
    public static string GetRelationalDirectoryPath(string path, string basePath, string separator)
    {
      string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
        return string.Empty;
      string[] folders = full.Substring(root.Length + 1).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
      return string.Concat(folders.Select(f => f + separator));
    }

    // An included template is looked up beside the including template, then in the model store;
    // null when neither has it.
    public static string GetIncludedTemplateFileName(string includeFileName, string templateFileName, string modelStorePath)
    {
      if (string.IsNullOrEmpty(includeFileName))
        return null;
      if (Path.IsPathRooted(includeFileName))
        return File.Exists(includeFileName) ? includeFileName : null;
      foreach (string dir in new[] { string.IsNullOrEmpty(templateFileName) ? null : Path.GetDirectoryName(templateFileName), modelStorePath })
      {
        if (string.IsNullOrEmpty(dir))
          continue;
        string candidate = Path.Combine(dir, includeFileName);
        if (File.Exists(candidate))
          return Path.GetFullPath(candidate);
      }
      return null;
    }

    public static void CleanReadOnlyAttribute(string fileName)
    {
      FileAttributes attributes = File.GetAttributes(fileName);
      if ((attributes & FileAttributes.ReadOnly) != 0)
        File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
    }
  }
}
