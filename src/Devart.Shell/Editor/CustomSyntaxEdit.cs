using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Devart.Shell.LanguageService;
using Devart.Shell.Utils;
using VelneNo.Editor;

namespace Devart.Shell
{
  // The shell's editor control: a syntax edit with a line style per text marker, outlining, a
  // command bar as its context menu, the language source it edits, and search (find, replace,
  // mark all, incremental search) for the Find and Replace window.
  internal class CustomSyntaxEdit : SyntaxEdit, ISearchable, ITextSearchProvider, ITargetSelection
  {
    private readonly int markStyle;
    private readonly List<int> markedLines = new List<int>();
    private TextSearchOptions options;
    private string lastWhat;
    private Regex lastExpression;
    private bool marking;
    private string incremental;
    private int incrementalStart;
    private bool incrementalReverse;

    public CustomSyntaxEdit()
    {
      // Indexed by each enum value, so TextMarkerType values must run from 0 without gaps.
      Array markers = Enum.GetValues(typeof(TextMarkerType));
      MarkerToStyleMap = new int[markers.Length];
      foreach (TextMarkerType marker in markers)
        MarkerToStyleMap[(int)marker] = marker == TextMarkerType.Symbol ? LineStyles.Add(marker.ToString(), Color.Empty, Color.Lavender) :
          LineStyles.Add(marker.ToString(), SystemColors.HighlightText, SystemColors.Highlight);
      // Mark All paints matches on a yellow background.
      markStyle = LineStyles.Add("MarkAll", Color.Empty, Color.Yellow);
      Outlining = new CustomOutlining(this);
      FirstSearch = true;
    }

    // The index in LineStyles of each TextMarkerType's style.
    public int[] MarkerToStyleMap { get; private set; }
    public bool IsContoursEnabled { get; set; }
    public ISource CodeSource { get; set; }
    public ICommandBar PopupMenu { get; set; }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // Any mouse click ends incremental search.
      incremental = null;
      if (e.Button != MouseButtons.Right || PopupMenu == null)
        return;
      ICommandTarget target = null;
      // Menu commands go to the nearest ICommandTarget up the parent chain, or to null if there is
      // none.
      for (Control control = this; control != null && target == null; control = control.Parent)
        target = control as ICommandTarget;
      PopupMenu.ShowPopup(PointToScreen(e.Location), target);
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
      base.OnSelectionChanged(e);
      // Selection changes raised while TrackResults marks matches are not reported.
      if (!marking && targetSelectionChanged != null)
        targetSelectionChanged(this, EventArgs.Empty);
    }

    #region ITextSearchProvider, ITargetSelection

    /// <summary>
    /// A single target with no next one; the search filter is ignored.
    /// </summary>
    public int ItemCount { get { return 1; } }
    public ITextSearchProvider NextTarget { get { return null; } }
    public ITextSearchProvider SearchTarget { get { return this; } }

    public void SetSearchFilter(string filter)
    {
    }

    // The selection on the screen.
    public Rectangle SelectionRectangle
    {
      get
      {
        Point start = GetPositionFromCharIndex(SelectionStart);
        Point end = GetPositionFromCharIndex(SelectionStart + SelectionLength);
        // Spans between both ends horizontally, from the top of the start line to one font height
        // below the end line's top. The +1 keeps an empty selection one pixel wide.
        return RectangleToScreen(Rectangle.FromLTRB(Math.Min(start.X, end.X), start.Y, Math.Max(start.X, end.X) + 1, end.Y + Font.Height));
      }
    }

    bool ITargetSelection.IsEmpty { get { return Selection.IsEmpty; } }

    private EventHandler targetSelectionChanged;
    public virtual event EventHandler TargetSelectionChanged
    {
      add { targetSelectionChanged += value; }
      remove { targetSelectionChanged -= value; }
    }

    #endregion

    #region ISearchable

    public TextSearchOptions Options
    {
      get { return options; }
      set { options = value; }
    }

    public virtual FindReplaceOperations SupportedOperations
    {
      get
      {
        return FindReplaceOperations.Find | FindReplaceOperations.FindAll | FindReplaceOperations.FindFromBottom |
          FindReplaceOperations.FindSelection | FindReplaceOperations.ReplaceAll | FindReplaceOperations.MarkAll |
          FindReplaceOperations.RegularExpressions | FindReplaceOperations.Wildcards;
      }
    }

    public bool FirstSearch { get; set; }
    public string CurrentText { get { return SelectedText; } }
    public virtual ITargetSelection TargetSelection { get { return this; } }

    private IDocument Document
    {
      get
      {
        // Taken from the nearest ITextEditor parent, else from the window service's document
        // window. Null when neither exists.
        for (Control control = Parent; control != null; control = control.Parent)
          if (control is ITextEditor)
            return ((ITextEditor)control).Document;
        IWindowService windows = ServiceManager.TryGetService<IWindowService>();
        IDocumentWindow window = windows == null ? null : windows.GetWindowFromControl(this) as IDocumentWindow;
        return window == null ? null : window.Document;
      }
    }

    public virtual string DocumentMoniker { get { IDocument d = Document; return d == null ? null : d.Moniker; } }

    public virtual string DocumentView
    {
      get
      {
        IDocument d = Document;
        return d == null || d.Window == null || d.Window.ActiveView == null ? null : d.Window.ActiveView.Name;
      }
    }

    public virtual Guid EditorFactoryId { get { IDocument d = Document; return d == null ? Guid.Empty : d.EditorFactoryId; } }

    public virtual void Release()
    {
      lastWhat = null;
      lastExpression = null;
      incremental = null;
    }

    // The searched part of the text (the selection with SelectionOnly) and its offset.
    private string SearchedText(TextSearchOptions searchOptions, out int offset)
    {
      // SelectionOnly with an empty selection searches the whole text.
      bool inSelection = (searchOptions & TextSearchOptions.SelectionOnly) != 0 && !Selection.IsEmpty;
      offset = inSelection ? SelectionStart : 0;
      return inSelection ? SelectedText : Text;
    }

    public virtual bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
    {
      int offset;
      FindReplaceUtils searcher = new FindReplaceUtils(what, SearchedText(options, out offset), options, expression);
      List<ISearchResult> found = new List<ISearchResult>();
      searcher.GetAllEntries(found);
      foreach (SearchResult result in found)
      {
        // Matches are relative to the searched text; shifting by offset makes them whole-text
        // offsets before conversion to line and column.
        result.StartOffset += offset;
        result.EndOffset += offset;
        Point start = Lines.OffsetToPoint(result.StartOffset);
        result.TextSpan = new TextSpan(start, Lines.OffsetToPoint(result.EndOffset));
        result.Moniker = DocumentMoniker;
        result.LocationInfo = string.Format("({0}, {1})", start.Y + 1, start.X + 1);
        results.Add(result);
      }
      // Results are appended to the list, not cleared.
      return found.Count > 0;
    }

    // Finds from the selection on (back from its start when searching up) and selects the match;
    // the search wraps round the text once.
    public virtual bool Find(string what, TextSearchOptions options, Regex expression)
    {
      // Kept for FindNext and FindPrevious.
      this.options = options;
      lastWhat = what;
      lastExpression = expression;
      FirstSearch = false;
      bool up = (options & TextSearchOptions.Backwards) != 0;
      int offset;
      string text = SearchedText(options, out offset);
      FindReplaceUtils searcher = new FindReplaceUtils(what, text, options, expression);
      // Searching down starts after the selection so the current match is not found again;
      // searching up starts at its start.
      if ((options & TextSearchOptions.SelectionOnly) == 0)
        searcher.StartOffset = up ? SelectionStart : SelectionStart + SelectionLength;
      ITextAddress result = searcher.GetFirst();
      if (result == null)
      {
        searcher.ProcessResult(SearchStatus.NotFound);
        return false;
      }
      searcher.ProcessResult(searcher.BoundPassed ? SearchStatus.End : SearchStatus.Continue);
      // Match offsets are relative to the searched text.
      Select(offset + result.StartOffset, result.EndOffset - result.StartOffset);
      ScrollToCaret();
      return true;
    }

    public virtual bool FindNext()
    {
      // FindNext always searches forward and FindPrevious always backward, whatever the last
      // direction. Both return false before any Find.
      return lastWhat != null && Find(lastWhat, options & ~TextSearchOptions.Backwards, lastExpression);
    }

    public bool FindPrevious()
    {
      return lastWhat != null && Find(lastWhat, options | TextSearchOptions.Backwards, lastExpression);
    }

    // Paints the matches with the mark style and returns their number.
    public virtual int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious)
    {
      if (clearPrevious)
        ClearMarks();
      List<ISearchResult> results = new List<ISearchResult>();
      FindAll(str, options, expression, results);
      TrackResults(results);
      return results.Count;
    }

    private void ClearMarks()
    {
      // Removes the style from each recorded line, which is the first line of each marked match.
      foreach (int line in markedLines)
        Source.LineStyles.RemoveLineStyle(line);
      markedLines.Clear();
    }

    public virtual bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match)
    {
      if (Selection.IsEmpty || ReadOnly)
        return false;
      // With a successful Match, replaceWith may hold substitutions such as $1; otherwise it is
      // inserted literally.
      SelectedText = match != null && match.Success ? match.Result(replaceWith) : replaceWith;
      return true;
    }

    // Replaces every match in one edit (one undo step) and returns their number.
    public virtual int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results)
    {
      if (ReadOnly)
        return 0;
      int offset, count;
      string text = SearchedText(options, out offset);
      // Results are gathered before the replacement, so their spans refer to the old text.
      if (results != null)
        FindAll(replaceWhat, options, expression, results);
      string replaced = new FindReplaceUtils(replaceWhat, text, options, expression).ReplaceAll(replaceWith, expression == null, out count);
      // The whole searched range goes in one ReplaceRange. Nothing changes when there is no match.
      if (count > 0)
        ReplaceRange(offset, text.Length, replaced);
      return count;
    }

    public void GoToResult(ISearchResult searchResult)
    {
      // A span, when present, is preferred over the raw offsets.
      int start = searchResult.TextSpan != null ? Lines.PointToOffset(searchResult.TextSpan.Start) : searchResult.StartOffset;
      int end = searchResult.TextSpan != null ? Lines.PointToOffset(searchResult.TextSpan.End) : searchResult.EndOffset;
      Select(start, end - start);
      ScrollToCaret();
      Focus();
    }

    // Marks the results of this document in the text.
    public void TrackResults(IList<ISearchResult> results)
    {
      marking = true;
      try
      {
        string moniker = DocumentMoniker;
        foreach (ISearchResult result in results)
          if (result.TextSpan != null && result.Moniker == moniker)
          {
            Source.LineStyles.SetLineStyle(new VelneNo.Common.Range(result.TextSpan.Start, result.TextSpan.End), 0, markStyle);
            markedLines.Add(result.TextSpan.Start.Y);
          }
      }
      finally
      {
        marking = false;
      }
    }

    // Starts incremental search: the characters typed next are searched for as they come (from
    // the start of the text with searchFromBegin); Backspace takes one back, Escape or a click ends.
    public void SearchIncremental(bool reverse, bool searchFromBegin)
    {
      incremental = string.Empty;
      incrementalReverse = reverse;
      // From the beginning, a reverse search starts at the end of the text.
      incrementalStart = searchFromBegin ? (reverse ? TextLength : 0) : SelectionStart;
      Focus();
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (incremental == null)
      {
        base.OnKeyPress(e);
        return;
      }
      // While incremental search is on, typed keys never reach the text.
      e.Handled = true;
      if (e.KeyChar == (char)Keys.Escape)
      {
        incremental = null;
        return;
      }
      // Backspace on an empty pattern leaves it empty. Other control characters are ignored.
      if (e.KeyChar == '\b')
        incremental = incremental.Length > 0 ? incremental.Substring(0, incremental.Length - 1) : incremental;
      else if (!char.IsControl(e.KeyChar))
        incremental += e.KeyChar;
      // Each key searches the whole pattern again from the same start, so the match grows in
      // place. An emptied pattern leaves the caret at the start.
      Select(incrementalStart, 0);
      if (incremental.Length > 0)
        Find(incremental, incrementalReverse ? TextSearchOptions.Backwards : TextSearchOptions.None, null);
    }

    #endregion
  }
}
