// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using VelneNo.Common;

namespace VelneNo.Editor.TextSource
{
  // Styles put on ranges of the text; every edit of the source paints them with the colours of
  // its own style list.
  public class LineStyles
  {
    private sealed class LineStyle : ILineStyle
    {
      public int Line { get { return Range.StartPoint.Y; } }
      public Range Range { get; set; }
      public int Style { get; set; }
      public int Priority;
    }

    private readonly TextSource source;
    private readonly List<LineStyle> items = new List<LineStyle>();

    public LineStyles(TextSource source)
    {
      this.source = source;
    }

    public int Count { get { return items.Count; } }

    public ILineStyle this[int index] { get { return items[index]; } }

    // A range with a higher priority is painted over one with a lower priority.
    public void SetLineStyle(Range range, int priority, int style)
    {
      LineStyle item = new LineStyle { Range = range, Style = style, Priority = priority };
      int i = items.FindIndex(s => s.Priority > priority);
      items.Insert(i < 0 ? items.Count : i, item);
      foreach (SyntaxEdit edit in source.Edits)
        edit.PaintRange(range, style);
    }

    public void RemoveLineStyle(int line)
    {
      List<LineStyle> removed = items.FindAll(s => s.Line == line);
      items.RemoveAll(s => s.Line == line);
      foreach (SyntaxEdit edit in source.Edits)
      {
        foreach (LineStyle item in removed)
          edit.PaintRange(item.Range, -1);
        if (removed.Count > 0)
          foreach (LineStyle item in items)
            edit.PaintRange(item.Range, item.Style);
      }
    }
  }
}
