using System;
using System.Text;
using System.Text.RegularExpressions;

namespace EntityDeveloper
{
  // Shared by the data type generators: reads "name(a)" or "name(a,b)" and writes the dimensions
  // of a type back.
  internal static class DimensionParser
  {
    // Returns the bare type name; first and second are -1 where absent.
    public static string Split(string serverDataType, out int first, out int second)
    {
      first = second = -1;
      Match m = Regex.Match(serverDataType.Trim(), @"^(?<name>[^(]+?)\s*\(\s*(?<first>\d+)\s*(,\s*(?<second>\d+)\s*)?\)(?<rest>.*)$");
      if (!m.Success)
        return serverDataType.Trim();
      first = int.Parse(m.Groups["first"].Value);
      if (m.Groups["second"].Success)
        second = int.Parse(m.Groups["second"].Value);
      return (m.Groups["name"].Value + m.Groups["rest"].Value).Trim();
    }

    public static void Append(StringBuilder sb, int first, int second)
    {
      if (first <= 0)
        return;
      sb.Append('(').Append(first);
      if (second >= 0)
        sb.Append(',').Append(second);
      sb.Append(')');
    }
  }
}
