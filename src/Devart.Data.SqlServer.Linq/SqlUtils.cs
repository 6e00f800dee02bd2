using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.Data.SqlServer
{
  // SQL Server names: quoting in brackets, splitting a multi-part name, and the server version.
  internal static class SqlUtils
  {
    public static string Quote(string name)
    {
      if (string.IsNullOrEmpty(name) || name.StartsWith("["))
        return name;
      return "[" + name.Replace("]", "]]") + "]";
    }

    public static string Unquote(string name)
    {
      if (name != null && name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
        return name.Substring(1, name.Length - 2).Replace("]]", "]");
      return name;
    }

    // The parts of "server.database.schema.object" (a dot inside brackets belongs to the part).
    public static string[] SplitName(string name)
    {
      List<string> parts = new List<string>();
      StringBuilder part = new StringBuilder();
      bool quoted = false;
      foreach (char c in name)
      {
        if (c == '[')
          quoted = true;
        else if (c == ']')
          quoted = false;
        if (c == '.' && !quoted)
        {
          parts.Add(part.ToString());
          part.Length = 0;
        }
        else
          part.Append(c);
      }
      parts.Add(part.ToString());
      return parts.ToArray();
    }

    // Whether the server is older than SQL Server 2008 (version 10), whose date and time types it lacks.
    public static bool IsLongServerVersion(string serverVersion)
    {
      Version version;
      return Version.TryParse(serverVersion, out version) && version.Major < 10;
    }
  }
}
