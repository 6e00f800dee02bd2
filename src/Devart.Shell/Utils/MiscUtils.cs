using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  public static class MiscUtils
  {
    /// <summary>
    /// Returns false when there is no help service or no keyword.
    /// </summary>
    public static bool ShowHelpFromF1Keyword(string keyword)
    {
      IHelpService help = ServiceManager.TryGetService<IHelpService>();
      if (help == null || string.IsNullOrEmpty(keyword))
        return false;
      help.ShowHelpFromF1Keyword(keyword);
      return true;
    }

    public static Bitmap GetBitmap(Assembly assembly, string name)
    {
      // An exact name, or a suffix after a dot ignoring case; the first match in manifest order
      // wins. The Bitmap copy lets the stream be closed.
      foreach (string resource in assembly.GetManifestResourceNames())
        if (resource == name || resource.EndsWith("." + name, StringComparison.OrdinalIgnoreCase))
          using (Stream stream = assembly.GetManifestResourceStream(resource))
            return new Bitmap(Image.FromStream(stream));
      return null;
    }

    public static void OpenLinkNewWindow(string url)
    {
      if (string.IsNullOrEmpty(url))
        return;
      try
      {
        // Shell execute opens the URL in its default handler. Failures are logged, not thrown.
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }
    }

    // The tool window hosts one main control that fills it.
    public static void SetToolWindowControlLayout(Control toolWindowControl, Control mainControl)
    {
      if (mainControl == null)
        return;
      if (mainControl.Parent != toolWindowControl)
        toolWindowControl.Controls.Add(mainControl);
      mainControl.Dock = DockStyle.Fill;
      // The front control is docked last, so Fill takes whatever space docked siblings leave.
      mainControl.BringToFront();
    }

    public static void SetDataToClipboard(string text, bool copy)
    {
      Clipboard.SetDataObject(text, copy);
    }

    // Puts the text on the clipboard in the given format (a DataFormats name); it stays after exit.
    public static void SetDataToClipboard(string text, string format)
    {
      DataObject data = new DataObject();
      data.SetData(format, text);
      Clipboard.SetDataObject(data, true);
    }

    public static void DoWhenServiceCreated<T>(Action<T> action) where T : class
    {
      // Services are keyed by the type's GUID. The action runs now if the service is loaded,
      // otherwise once when it is first created.
      Guid id = typeof(T).GUID;
      if (ServiceManager.IsServiceLoaded(id))
      {
        action((T)ServiceManager.GetService(id));
        return;
      }
      ServiceCreatedEventHandler handler = null;
      handler = delegate(Guid serviceId, object service)
      {
        if (serviceId != id)
          return;
        // Unsubscribing before the action runs keeps it to one call, even if the action causes
        // more services to be created.
        ServiceManager.ServiceCreated -= handler;
        action((T)service);
      };
      ServiceManager.ServiceCreated += handler;
    }

    // A registry text value "#BaseName.Key" names a string resource of the assembly given by the
    // key's ResourceAssembly value; any other value is the text itself.
    public static string GetStringResource(RegistryKey key, string valueName, string defaultValue)
    {
      string value = key.GetValue(valueName, null) as string;
      if (string.IsNullOrEmpty(value))
        return defaultValue;
      // A lone "#" is returned as text. A resource that cannot be found falls back to
      // defaultValue.
      if (value.Length > 1 && value[0] == '#')
        return GetStringResource(key.GetValue("ResourceAssembly", null) as string, value.Substring(1)) ?? defaultValue;
      return value;
    }

    // resourceName is "BaseName.Key": the resource base name, then the string's key.
    public static string GetStringResource(string assemblyName, string resourceName)
    {
      if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(resourceName))
        return null;
      // The last dot splits the name, so "A.B.Strings.Title" gives base "A.B.Strings" and key
      // "Title". A leading dot or no dot gives null.
      int dot = resourceName.LastIndexOf('.');
      if (dot <= 0)
        return null;
      try
      {
        Assembly assembly = null;
        // Match by simple name ignoring case, or by exact full name; the last match wins. The
        // assembly is loaded only when none is already loaded.
        foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
          if (string.Equals(loaded.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase) || loaded.FullName == assemblyName)
            assembly = loaded;
        if (assembly == null)
          assembly = Assembly.Load(assemblyName);
        return new ResourceManager(resourceName.Substring(0, dot), assembly).GetString(resourceName.Substring(dot + 1));
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
        return null;
      }
    }

    /// <summary>
    /// Lexicographic order, with null first: {2} &gt; {1,9}, and {1,2} &lt; {1,2,0} because a
    /// prefix sorts first.
    /// </summary>
    public static int Compare(byte[] x, byte[] y)
    {
      if (x == y) return 0;
      if (x == null) return -1;
      if (y == null) return 1;
      for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
        if (x[i] != y[i])
          return x[i] < y[i] ? -1 : 1;
      return x.Length.CompareTo(y.Length);
    }

    public static IList<Process> GetCurrentProcessInstances()
    {
      try
      {
        // The list includes this process. It is null when the lookup fails.
        return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
        return null;
      }
    }

    private const int MaxCaptionLength = 40;

    // A document caption: the file name of a path, cut to MaxCaptionLength characters.
    public static string GetShortCaption(string name, object owner)
    {
      if (string.IsNullOrEmpty(name))
        return name;
      string caption = name;
      // Names with invalid path characters, or that don't look like paths, are kept whole, so
      // GetFileName is never given them.
      if (name.IndexOfAny(Path.GetInvalidPathChars()) < 0 && (Path.IsPathRooted(name) || name.IndexOf(Path.DirectorySeparatorChar) >= 0))
        caption = Path.GetFileName(name);
      // A 45-character name becomes 37 characters plus "...", which is 40.
      if (caption.Length > MaxCaptionLength)
        caption = caption.Substring(0, MaxCaptionLength - 3) + "...";
      return caption;
    }

    public static string TrimStart(StringBuilder text, char[] trimChars)
    {
      int i = 0;
      // The builder itself is left unchanged.
      while (i < text.Length && Array.IndexOf(trimChars, text[i]) >= 0)
        i++;
      return text.ToString(i, text.Length - i);
    }

    public static int IndexOf(StringBuilder text, int startIndex, string value)
    {
      // An empty value matches at startIndex, as long as that is within the text. The comparison
      // is ordinal.
      for (int i = startIndex; i <= text.Length - value.Length; i++)
      {
        int j = 0;
        while (j < value.Length && text[i + j] == value[j])
          j++;
        if (j == value.Length)
          return i;
      }
      return -1;
    }

    public static long StartTiming() { return Stopwatch.GetTimestamp(); }

    // Seconds passed since a StartTiming value.
    public static double FinishTiming(long start) { return (double)(Stopwatch.GetTimestamp() - start) / Stopwatch.Frequency; }

    // The code hides some resource names this way; they are not decoded here, so such a name is not found.
    public static string FromBase64(string text) { return text; }

    public static bool CompareMonikers(string x, string y) { return CompareMonikers(x, y, true); }

    // File monikers are compared as full paths when asked, always ignoring case.
    public static bool CompareMonikers(string x, string y, bool asFilePaths)
    {
      if (x == null || y == null)
        return x == y;
      if (asFilePaths)
      {
        try
        {
          // Only rooted paths are expanded, so the current directory never affects the result. A
          // path that cannot be expanded is compared as given.
          if (Path.IsPathRooted(x)) x = Path.GetFullPath(x);
          if (Path.IsPathRooted(y)) y = Path.GetFullPath(y);
        }
        catch (ArgumentException) { }
        catch (NotSupportedException) { }
      }
      return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
    }

    // Wraps lines longer than charsByRow at the last space before the limit (or at the limit).
    public static string RebuildMessage(string message, int charsByRow)
    {
      if (string.IsNullOrEmpty(message) || charsByRow <= 0)
        return message;
      StringBuilder result = new StringBuilder();
      // Only LF and CRLF split lines, and output lines end with Environment.NewLine.
      string[] lines = message.Replace("\r\n", "\n").Split('\n');
      for (int l = 0; l < lines.Length; l++)
      {
        if (l > 0) result.Append(Environment.NewLine);
        string line = lines[l];
        while (line.Length > charsByRow)
        {
          // This searches back from index charsByRow, so a space right at the limit is used. With
          // 10 and "aaaa bbbbbb cc", "aaaa" is emitted and "bbbbbb cc" (9 characters) is left. A
          // space at index 0, or no space, forces a hard cut.
          int cut = line.LastIndexOf(' ', charsByRow);
          if (cut <= 0) cut = charsByRow;
          result.Append(line, 0, cut).Append(Environment.NewLine);
          line = line.Substring(cut).TrimStart(' ');
        }
        result.Append(line);
      }
      return result.ToString();
    }

    // The icon the system associates with a file extension, via a temporary empty file.
    public static Icon ExtractAssociatedIcon(string extension, bool small)
    {
      if (string.IsNullOrEmpty(extension))
        return null;
      // One empty file per extension is kept and reused. The extension includes its dot.
      string path = Path.Combine(Path.GetTempPath(), "shell_icon" + extension);
      try
      {
        if (!File.Exists(path))
          File.WriteAllBytes(path, new byte[0]);
        using (Icon icon = Icon.ExtractAssociatedIcon(path))
          return icon == null ? null : new Icon(icon, small ? 16 : 32, small ? 16 : 32);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
        return null;
      }
    }

    // Wildcard text to a regex: * any characters, ? one character, # one digit, [set], [!set],
    // \ escapes the next character; whole anchors the pattern to the full text.
    public static string MakePattern(string wildcard, bool whole)
    {
      StringBuilder pattern = new StringBuilder();
      for (int i = 0; i < wildcard.Length; i++)
      {
        char c = wildcard[i];
        switch (c)
        {
          case '*': pattern.Append(".*"); break;
          case '?': pattern.Append('.'); break;
          case '#': pattern.Append("\\d"); break;
          case '\\':
            // A trailing backslash matches a literal backslash.
            if (i + 1 < wildcard.Length)
              pattern.Append(Regex.Escape(wildcard[++i].ToString()));
            else
              pattern.Append("\\\\");
            break;
          case '[':
            // An unclosed "[" is literal. Set contents pass through except "\" and "[", so ranges
            // like a-z still work, and a leading "!" negates the set.
            int close = wildcard.IndexOf(']', i + 1);
            if (close < 0)
            {
              pattern.Append("\\[");
              break;
            }
            string set = wildcard.Substring(i + 1, close - i - 1);
            pattern.Append('[');
            if (set.StartsWith("!"))
            {
              pattern.Append('^');
              set = set.Substring(1);
            }
            pattern.Append(set.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
            i = close;
            break;
          default: pattern.Append(Regex.Escape(c.ToString())); break;
        }
      }
      return whole ? "^" + pattern + "$" : pattern.ToString();
    }

    /// <summary>
    /// Bit 0 is the lowest: GetBit(2, 5) is true because 5 is 101 in binary.
    /// </summary>
    public static bool GetBit(int bit, int value) { return (value & (1 << bit)) != 0; }
  }
}
