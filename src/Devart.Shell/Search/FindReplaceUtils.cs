using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Devart.Shell.Utils
{
  // Finds the matches of one search in a text. GetFirst walks from StartOffset in the search
  // direction, wraps round once (BoundPassed) and returns null when the whole text is done.
  // Without an expression the search text is matched literally, honouring case and whole word.
  public class FindReplaceUtils
  {
    private readonly string what;
    private readonly TextSearchOptions options;
    private readonly Regex forward;
    private readonly Regex backward;
    private string text;
    private int startOffset;
    private int position;
    private bool boundPassed;
    private ITextAddress searchResult;

    public FindReplaceUtils(string what, string text, TextSearchOptions options, Regex expression)
    {
      this.what = what ?? string.Empty;
      this.options = options;
      Regex regex = expression ?? MakeRegex(this.what, options);
      RegexOptions plain = regex.Options & ~RegexOptions.RightToLeft;
      forward = (regex.Options & RegexOptions.RightToLeft) == 0 ? regex : new Regex(regex.ToString(), plain);
      backward = (regex.Options & RegexOptions.RightToLeft) != 0 ? regex : new Regex(regex.ToString(), plain | RegexOptions.RightToLeft);
      Text = text;
    }

    // A literal search as an expression: escaped text, case and whole word from the options.
    public static Regex MakeRegex(string what, TextSearchOptions options)
    {
      string pattern = Regex.Escape(what);
      if ((options & TextSearchOptions.MatchWholeWord) != 0)
        pattern = @"(?<!\w)" + pattern + @"(?!\w)";
      RegexOptions regexOptions = RegexOptions.Multiline;
      if ((options & TextSearchOptions.MatchCase) == 0)
        regexOptions |= RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
      return new Regex(pattern, regexOptions);
    }

    public string Text
    {
      get { return text; }
      set
      {
        text = value ?? string.Empty;
        Reset();
      }
    }

    public int StartOffset
    {
      get { return startOffset; }
      set
      {
        startOffset = Math.Max(0, Math.Min(value, text.Length));
        Reset();
      }
    }

    public bool BoundPassed { get { return boundPassed; } }

    public ITextAddress SearchResult { get { return searchResult; } }

    private bool Backwards { get { return (options & TextSearchOptions.Backwards) != 0; } }

    private void Reset()
    {
      if (startOffset > text.Length)
        startOffset = text.Length;
      position = startOffset;
      boundPassed = false;
      searchResult = null;
    }

    // The next match in the search direction, or null when none is left.
    public ITextAddress GetFirst()
    {
      Match match = Backwards ? NextBackward() : NextForward();
      searchResult = match == null ? null : MakeResult(match);
      return searchResult;
    }

    private Match NextForward()
    {
      if (!boundPassed)
      {
        Match match = position <= text.Length ? forward.Match(text, position) : Match.Empty;
        if (match.Success)
          return Advance(match, true);
        boundPassed = true;
        position = 0;
      }
      if (position >= startOffset)
        return null;
      Match wrapped = forward.Match(text, position);
      return wrapped.Success && wrapped.Index < startOffset ? Advance(wrapped, true) : null;
    }

    private Match NextBackward()
    {
      if (!boundPassed)
      {
        Match match = position >= 0 ? backward.Match(text, position) : Match.Empty;
        if (match.Success)
          return Advance(match, false);
        boundPassed = true;
        position = text.Length;
      }
      if (position < startOffset)
        return null;
      Match wrapped = backward.Match(text, position);
      return wrapped.Success && wrapped.Index + wrapped.Length > startOffset ? Advance(wrapped, false) : null;
    }

    // Moves past the match; an empty match moves one character on so the search can't stall.
    private Match Advance(Match match, bool forwardDirection)
    {
      if (forwardDirection)
        position = match.Index + Math.Max(match.Length, 1);
      else
        position = match.Length == 0 ? match.Index - 1 : match.Index;
      return match;
    }

    // Adds every match of the text, first to last.
    public void GetAllEntries(IList<ISearchResult> results)
    {
      for (Match match = forward.Match(text); match.Success; match = match.Length == 0 ? NextEmpty(match) : match.NextMatch())
        results.Add(MakeResult(match));
    }

    private Match NextEmpty(Match match)
    {
      return match.Index + 1 <= text.Length ? forward.Match(text, match.Index + 1) : Match.Empty;
    }

    // Replaces every match and returns the new text; count is the number of replacements.
    public string ReplaceAll(string replaceWith, bool literal, out int count)
    {
      int n = 0;
      string result = forward.Replace(text, m => { n++; return literal ? replaceWith : m.Result(replaceWith); });
      count = n;
      return result;
    }

    private SearchResult MakeResult(Match match)
    {
      Point start = OffsetToPoint(text, match.Index);
      Point end = OffsetToPoint(text, match.Index + match.Length);
      SearchResult result = new SearchResult(match.Index, match.Index + match.Length, new TextSpan(start, end));
      int lineStart = match.Index - start.X;
      int lineEnd = text.IndexOf('\n', lineStart);
      result.LineText = (lineEnd < 0 ? text.Substring(lineStart) : text.Substring(lineStart, lineEnd - lineStart)).TrimEnd('\r');
      return result;
    }

    // (column, line) of an offset, both counted from 0.
    public static Point OffsetToPoint(string text, int offset)
    {
      int line = 0, lineStart = 0;
      for (int i = text.IndexOf('\n'); i >= 0 && i < offset; i = text.IndexOf('\n', i + 1))
      {
        line++;
        lineStart = i + 1;
      }
      return new Point(offset - lineStart, line);
    }

    // Tells the user on the status bar how the search ended.
    public void ProcessResult(SearchStatus status)
    {
      IStatusBarService statusBar = ServiceManager.StatusBar;
      if (statusBar == null)
        return;
      string message = string.Format(StringsRes.FindStatus, what);
      if (status == SearchStatus.NotFound)
        message += " " + StringsRes.NotFoundStatus;
      else if (status == SearchStatus.End || status == SearchStatus.SearchFinished)
        message += " " + StringsRes.PassedEnd;
      if (status == SearchStatus.Continue)
        statusBar.SetText(message);
      else
        statusBar.SetText(message, SystemColors.HighlightText, SystemColors.Highlight);
    }
  }
}
