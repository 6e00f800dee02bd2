using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EntityDeveloper
{
  // Writes newly generated code over an existing file, keeping the lines the file has that the new code lacks
  // where the new code has nothing in their place (user additions); where both differ, the new code wins.
  public class CodeMerger
  {
    /// <summary>
    /// Cap on the (n+1)*(m+1) table. Past it, the whole differing middle is taken from the new code
    /// and any user additions there are lost.
    /// </summary>
    private const int MaxCells = 4000000;

    public void Merge(string newSource, string fileName)
    {
      string[] oldLines = File.ReadAllLines(fileName);
      // ReadAllLines splits on both "\r\n" and "\n", so the new text is split the same way for its
      // lines to compare equal. Null counts as one empty line.
      string[] newLines = (newSource ?? string.Empty).Replace("\r\n", "\n").Split('\n');
      List<string> result = Merge(oldLines, newLines);
      FileAttributes attributes = File.GetAttributes(fileName);
      // WriteAllText fails on a read-only file, so the flag is cleared first and is not set again
      // afterwards.
      if ((attributes & FileAttributes.ReadOnly) != 0)
        File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
      File.WriteAllText(fileName, string.Join("\r\n", result), Encoding.UTF8);
    }

    private static List<string> Merge(string[] a, string[] b)
    {
      int start = 0;
      while (start < a.Length && start < b.Length && a[start] == b[start])
        start++;
      int endA = a.Length, endB = b.Length;
      // Stops at start so that no line is counted in both the common prefix and the common suffix.
      while (endA > start && endB > start && a[endA - 1] == b[endB - 1]) { endA--; endB--; }
      List<string> result = new List<string>();
      for (int i = 0; i < start; i++)
        result.Add(b[i]);
      int n = endA - start, m = endB - start;
      // The long cast keeps the product from overflowing int before it is compared.
      if ((long)(n + 1) * (m + 1) > MaxCells)
        for (int j = start; j < endB; j++) result.Add(b[j]);
      else
      {
        int[,] lcs = new int[n + 1, m + 1];
        // lcs[i, j] is the longest common subsequence of the two middles from i and j onward. It
        // is filled from the end so the cells it reads are already set.
        for (int i = n - 1; i >= 0; i--)
          for (int j = m - 1; j >= 0; j--)
            lcs[i, j] = a[start + i] == b[start + j] ? lcs[i + 1, j + 1] + 1 : System.Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
        int x = 0, y = 0;
        List<string> oldOnly = new List<string>();
        bool newChanged = false;
        while (x < n || y < m)
        {
          if (x < n && y < m && a[start + x] == b[start + y])
          {
            Flush(result, oldOnly, newChanged);
            newChanged = false;
            result.Add(b[start + y]);
            x++; y++;
          }
          else if (y < m && (x >= n || lcs[x, y + 1] >= lcs[x + 1, y]))
          {
            // On a tie the new line is taken first, so within a gap the new lines come before the
            // old-only ones.
            result.Add(b[start + y++]);
            newChanged = true;
          }
          else
            oldOnly.Add(a[start + x++]);
        }
        Flush(result, oldOnly, newChanged);
      }
      for (int i = endB; i < b.Length; i++)
        result.Add(b[i]);
      return result;
    }

    /// <summary>
    /// Old-only lines of a gap survive only where the new code put nothing. Old "A X B" with new "A
    /// B" keeps X; with new "A Y B" it gives Y alone.
    /// </summary>
    private static void Flush(List<string> result, List<string> oldOnly, bool newChanged)
    {
      if (!newChanged)
        result.AddRange(oldOnly);
      oldOnly.Clear();
    }
  }
}
