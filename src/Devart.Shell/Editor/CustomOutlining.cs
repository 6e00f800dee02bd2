using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax.Lexer;

namespace Devart.Shell
{
  // Outlining of an edit: the collapsible regions are the brace blocks spanning several lines and
  // the #region/#endregion blocks, found again after each edit (RegionScanCompleted follows); the
  // collapsed state is kept by the first line of a region.
  internal class CustomOutlining : ICollapsable
  {
    private sealed class Region : ICollapsableRegion
    {
      public CustomOutlining Owner;
      public Point Start { get; set; }
      public Point End { get; set; }

      /// <summary>
      /// The state lives in the owner's set, keyed by start line, so it survives rescans that
      /// rebuild the Region objects.
      /// </summary>
      public bool Collapsed
      {
        get { return Owner.IsCollapsed(Start.Y); }
        set { if (value) Owner.Collapse(Start.Y); else Owner.Expand(Start.Y); }
      }
    }

    private readonly SyntaxEdit edit;
    private readonly HashSet<int> collapsed = new HashSet<int>();
    private List<ICollapsableRegion> regions;

    public CustomOutlining(SyntaxEdit edit)
    {
      this.edit = edit;
      AllowOutlining = true;
      // Every edit rescans the whole text at once.
      edit.SourceStateChanged += Edit_SourceStateChanged;
    }

    public bool AllowOutlining { get; set; }
    public bool IsRegionScanCompleted { get { return regions != null; } }
    public event EventHandler BeforeCollapseChanged;
    public event EventHandler AfterCollapseChanged;
    public event EventHandler RegionScanCompleted;

    private void Edit_SourceStateChanged(object sender, NotifyEventArgs e)
    {
      if ((e.State & NotifyState.Edit) != 0)
        ClearCache();
    }

    // Drops the regions found so far and finds them again.
    public void ClearCache()
    {
      regions = null;
      Scan();
    }

    public IList<ICollapsableRegion> GetCollapsableRegions()
    {
      if (regions == null)
        Scan();
      return regions;
    }

    private void Scan()
    {
      List<ICollapsableRegion> found = new List<ICollapsableRegion>();
      Stack<Point> braces = new Stack<Point>(), marks = new Stack<Point>();
      // Falls back to a default Lexer when the edit has none.
      Lexer lexer = edit.Lexer ?? new Lexer();
      Point? hash = null;
      foreach (LexToken token in lexer.Tokenize(edit.Text))
      {
        string text = token.Text.ToLowerInvariant();
        // A token names a directive only if it directly follows a '#' symbol on the same line, one
        // column to its right. "#region" counts; "# region" does not.
        Point? directive = hash != null && hash.Value.Y == token.Position.Y && hash.Value.X == token.Position.X - 1 ? hash : null;
        // Cleared each token, so only the very next token can be the directive name.
        hash = null;
        if (directive != null)
        {
          // Nested regions pair innermost first through the stack. "end" closes one as well. The
          // end X of int.MaxValue reaches the end of the closing line.
          if (text == "region")
            marks.Push(directive.Value);
          else if ((text == "endregion" || text == "end") && marks.Count > 0)
            Add(found, marks.Pop(), new Point(int.MaxValue, token.Position.Y));
        }
        else if (token.Style == Lexer.SymbolStyle && text == "{")
          braces.Push(token.Position);
        else if (token.Style == Lexer.SymbolStyle && text == "}" && braces.Count > 0)
          Add(found, braces.Pop(), token.Position);
        else if (token.Style == Lexer.SymbolStyle && text == "#")
          hash = token.Position;
      }
      // Sorted by start line, then by column.
      found.Sort((a, b) => a.Start.Y != b.Start.Y ? a.Start.Y - b.Start.Y : a.Start.X - b.Start.X);
      // Collapsed lines that no longer start a region are forgotten.
      collapsed.RemoveWhere(line => !found.Exists(r => r.Start.Y == line));
      regions = found;
      if (RegionScanCompleted != null)
        RegionScanCompleted(this, EventArgs.Empty);
    }

    private void Add(List<ICollapsableRegion> found, Point start, Point end)
    {
      // Single-line spans are not collapsible. Only the first region closed on a start line is
      // kept; for "{ {" on one line, that is the inner block.
      if (end.Y > start.Y && !found.Exists(r => r.Start.Y == start.Y))
        found.Add(new Region { Owner = this, Start = start, End = end });
    }

    private bool HasRegion(int line)
    {
      GetCollapsableRegions();
      return regions.Exists(r => r.Start.Y == line);
    }

    public bool IsCollapsed(int line)
    {
      return collapsed.Contains(line);
    }

    public void Expand(int line)
    {
      SetCollapsed(line, false);
    }

    public void Collapse(int line)
    {
      SetCollapsed(line, true);
    }

    private void SetCollapsed(int line, bool value)
    {
      // No-op when outlining is off or the state is unchanged. Collapsing needs a region on that
      // line; expanding does not.
      if (!AllowOutlining || IsCollapsed(line) == value || (value && !HasRegion(line)))
        return;
      if (BeforeCollapseChanged != null)
        BeforeCollapseChanged(this, EventArgs.Empty);
      if (value)
        collapsed.Add(line);
      else
        collapsed.Remove(line);
      if (AfterCollapseChanged != null)
        AfterCollapseChanged(this, EventArgs.Empty);
    }

    // Collapses every region when any is expanded, else expands them all.
    public void ToggleOutlining()
    {
      GetCollapsableRegions();
      // Collapse when any region is expanded.
      bool collapse = regions.Exists(r => !r.Collapsed);
      foreach (ICollapsableRegion region in regions.ToArray())
        SetCollapsed(region.Start.Y, collapse);
    }
  }
}
