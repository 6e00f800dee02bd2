// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Drawing;
using System.Text;

namespace VelneNo.Editor
{
  // The selection of an edit: a stream of text from SelectionStart, in character offsets, and
  // the line operations on it.
  public class Selection
  {
    private readonly SyntaxEdit owner;

    public Selection(SyntaxEdit owner)
    {
      this.owner = owner;
      Options = SelectionOptions.HideNativeCaret;
    }

    public SelectionOptions Options { get; set; }
    public AllowedSelectionMode AllowedSelectionMode { get; set; }
    public bool IsEmpty { get { return owner.SelectionLength == 0; } }

    public int SelectionStart
    {
      get { return owner.SelectionStart; }
      set { owner.SelectionStart = value; }
    }

    public int SelectionLength
    {
      get { return owner.SelectionLength; }
      set { owner.SelectionLength = value; }
    }

    // From the (column, line) start to the end point: Bottom is the last line.
    public Rectangle SelectionRect
    {
      get
      {
        Point s = owner.Lines.OffsetToPoint(owner.SelectionStart);
        Point e = owner.Lines.OffsetToPoint(owner.SelectionStart + owner.SelectionLength);
        return new Rectangle(s.X, s.Y, e.X - s.X, e.Y - s.Y);
      }
    }

    public void Copy()
    {
      if (!IsEmpty)
        owner.Copy();
    }

    // Drops the selection, keeping the caret at its start.
    public void Clear()
    {
      owner.SelectionLength = 0;
    }

    // The selected columns of a line; false when nothing of it is selected.
    public bool GetSelectionForLine(int line, out int start, out int length)
    {
      Rectangle r = SelectionRect;
      start = length = 0;
      if (IsEmpty || line < r.Top || line > r.Bottom)
        return false;
      start = line == r.Top ? r.Left : 0;
      int end = line == r.Bottom ? r.Left + r.Width : owner.Lines[line].Length;
      length = Math.Max(0, end - start);
      return length > 0;
    }

    public void SelectLineEnd()
    {
      int line = SelectionRect.Bottom;
      int end = owner.Lines.PointToOffset(new Point(owner.Lines[line].Length, line));
      owner.Select(owner.SelectionStart, end - owner.SelectionStart);
    }

    public void CommentSelection()
    {
      ChangeLines(true);
    }

    public void UncommentSelection()
    {
      ChangeLines(false);
    }

    // Comments or uncomments the selected lines with the lexer's line comment (or wraps them in its
    // block comment), as one edit; the changed lines stay selected.
    private void ChangeLines(bool comment)
    {
      Rectangle r = SelectionRect;
      int first = r.Top, last = r.Bottom > r.Top && r.Left + r.Width == 0 ? r.Bottom - 1 : r.Bottom;
      VelneNo.Syntax.Lexer.LexScheme scheme = owner.Lexer != null ? owner.Lexer.Scheme : null;
      string line = scheme == null ? "//" : scheme.LineComment;
      string open = scheme == null ? null : scheme.BlockCommentStart, close = scheme == null ? null : scheme.BlockCommentEnd;
      if (line == null && open == null)
        return;
      int start = owner.Lines.PointToOffset(new Point(0, first));
      int end = owner.Lines.PointToOffset(new Point(owner.Lines[last].Length, last));
      string text = owner.Text.Substring(start, end - start);
      if (line == null)
      {
        string trimmed = text.Trim();
        if (comment)
          text = open + text + close;
        else if (trimmed.StartsWith(open) && trimmed.EndsWith(close))
          text = text.Remove(text.LastIndexOf(close), close.Length).Remove(text.IndexOf(open), open.Length);
      }
      else
      {
        string[] lines = text.Split('\n');
        int indent = int.MaxValue;
        foreach (string l in lines)
          if (l.Trim().Length > 0)
            indent = Math.Min(indent, l.Length - l.TrimStart().Length);
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < lines.Length; i++)
        {
          string l = lines[i];
          int pos = l.Length - l.TrimStart().Length;
          if (comment && l.Trim().Length > 0)
            l = l.Insert(indent, line);
          else if (!comment && string.CompareOrdinal(l, pos, line, 0, line.Length) == 0)
            l = l.Remove(pos, line.Length);
          result.Append(l).Append(i < lines.Length - 1 ? "\n" : string.Empty);
        }
        text = result.ToString();
      }
      owner.ReplaceRange(start, end - start, text);
      owner.Select(start, text.Length);
    }
  }
}
