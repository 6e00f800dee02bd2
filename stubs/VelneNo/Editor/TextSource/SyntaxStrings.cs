// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VelneNo.Editor.TextSource
{
  // The lines of a text source, split at '\n' (a trailing '\r' is not part of a line). Offsets
  // count every character of the text, line breaks included.
  public class SyntaxStrings
  {
    private readonly TextSource source;
    private string text;
    private readonly List<int> starts = new List<int>();

    public SyntaxStrings(TextSource source)
    {
      this.source = source;
    }

    private void Update()
    {
      string current = source.Text;
      if (ReferenceEquals(current, text) || current == text)
        return;
      text = current;
      starts.Clear();
      starts.Add(0);
      for (int i = text.IndexOf('\n'); i >= 0; i = text.IndexOf('\n', i + 1))
        starts.Add(i + 1);
    }

    public int Count { get { Update(); return starts.Count; } }

    public bool IsEmpty { get { return source.Text.Length == 0; } }

    public string this[int index]
    {
      get
      {
        Update();
        int start = starts[index];
        int end = index + 1 < starts.Count ? starts[index + 1] - 1 : text.Length;
        if (end > start && text[end - 1] == '\r')
          end--;
        return text.Substring(start, end - start);
      }
    }

    public string GetItem(int index)
    {
      return this[index];
    }

    public int PointToOffset(Point point)
    {
      int line = Math.Max(0, Math.Min(point.Y, Count - 1));
      return starts[line] + Math.Max(0, Math.Min(point.X, this[line].Length));
    }

    public Point OffsetToPoint(int offset)
    {
      Update();
      offset = Math.Max(0, Math.Min(offset, text.Length));
      int line = starts.BinarySearch(offset);
      if (line < 0)
        line = ~line - 1;
      return new Point(offset - starts[line], line);
    }
  }
}
