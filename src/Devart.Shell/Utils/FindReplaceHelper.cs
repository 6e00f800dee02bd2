using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Devart.Shell
{
  // Runs the find/replace operations of the Find and Replace window on the current search
  // target; when a target has no (more) matches the search goes on in the provider's NextTarget.
  internal static class FindReplaceHelper
  {
    private static ITextSearchProvider provider;
    private static ISearchable searchTarget;
    private static bool inSearchProcess;
    private static bool showingNextTarget;

    public static IToolWindow FindReplaceWindow
    {
      get
      {
        IWindowService windows = ServiceManager.TryGetService<IWindowService>();
        return windows == null ? null : windows.FindToolWindow(ToolWindows.FindReplace);
      }
    }

    public static FindReplaceControl FindReplaceControl
    {
      get
      {
        IToolWindow window = FindReplaceWindow;
        return window == null ? null : window.HostedControl as FindReplaceControl;
      }
    }

    public static ISearchable SearchTarget { get { return searchTarget; } }

    public static bool InSearchProcess { get { return inSearchProcess; } }

    public static bool ShowingNextTarget { get { return showingNextTarget; } }

    public static void UpdateTarget(ITextSearchProvider newProvider)
    {
      provider = newProvider;
      ISearchable target = newProvider == null ? null : newProvider.SearchTarget as ISearchable;
      if (target == null)
        target = newProvider as ISearchable;
      if (target != searchTarget && searchTarget != null)
        searchTarget.FirstSearch = true;
      searchTarget = target;
    }

    // Moves to the next provider in the chain; false at the end of the chain.
    private static bool MoveToNextTarget()
    {
      ITextSearchProvider next = provider == null ? null : provider.NextTarget;
      if (next == null || next == provider)
        return false;
      showingNextTarget = true;
      try
      {
        UpdateTarget(next);
        if (searchTarget != null)
          searchTarget.FirstSearch = true;
      }
      finally
      {
        showingNextTarget = false;
      }
      return searchTarget != null;
    }

    private static void NotFound(string what)
    {
      ServiceManager.Messages.ShowMessage(null, string.Format(CultureInfo.CurrentCulture, ShellSR.FindReplace_TextNotFound, what));
    }

    public static void Find(bool reverse)
    {
      FindReplaceControl control = FindReplaceControl;
      if (control == null || searchTarget == null)
        return;
      string what = control.FindWhat;
      TextSearchOptions options = control.CurrentOptions;
      if (reverse)
        options ^= TextSearchOptions.SearchUp;
      Regex expression = control.Regex;
      inSearchProcess = true;
      try
      {
        ISearchable first = searchTarget;
        while (!searchTarget.Find(what, options, expression))
        {
          if (!MoveToNextTarget() || searchTarget == first)
          {
            NotFound(what);
            return;
          }
        }
      }
      finally
      {
        inSearchProcess = false;
      }
    }

    public static void FindAll(IList<ISearchResult> results)
    {
      FindReplaceControl control = FindReplaceControl;
      if (control == null || searchTarget == null)
        return;
      if (results == null)
        results = new List<ISearchResult>();
      string what = control.FindWhat;
      inSearchProcess = true;
      try
      {
        ISearchable first = searchTarget;
        do
          searchTarget.FindAll(what, control.CurrentOptions, control.Regex, results);
        while (MoveToNextTarget() && searchTarget != first);
        if (results.Count == 0)
          NotFound(what);
        else
          searchTarget.TrackResults(results);
      }
      finally
      {
        inSearchProcess = false;
      }
    }

    // Replaces the current match (found by the last Find) and finds the next one.
    public static void Replace(bool reverse)
    {
      FindReplaceControl control = FindReplaceControl;
      if (control == null || searchTarget == null)
        return;
      TextSearchOptions options = control.CurrentOptions;
      Regex expression = control.Regex;
      string current = searchTarget.CurrentText;
      inSearchProcess = true;
      try
      {
        if (!string.IsNullOrEmpty(current))
        {
          Match match = expression == null ? null : expression.Match(current);
          bool matches = expression != null ? match.Success && match.Length == current.Length :
            string.Compare(current, control.FindWhat, (options & TextSearchOptions.MatchCase) == 0, CultureInfo.CurrentCulture) == 0;
          if (matches)
            searchTarget.ReplaceCurrent(control.ReplaceWith, options, match);
        }
      }
      finally
      {
        inSearchProcess = false;
      }
      Find(reverse);
    }

    public static void ReplaceAll(IList<ISearchResult> results)
    {
      FindReplaceControl control = FindReplaceControl;
      if (control == null || searchTarget == null)
        return;
      if (results == null)
        results = new List<ISearchResult>();
      string what = control.FindWhat;
      int count = 0;
      inSearchProcess = true;
      try
      {
        ISearchable first = searchTarget;
        do
          count += searchTarget.ReplaceAll(what, control.ReplaceWith, control.CurrentOptions, control.Regex, results);
        while (MoveToNextTarget() && searchTarget != first);
      }
      finally
      {
        inSearchProcess = false;
      }
      if (count == 0)
        NotFound(what);
      else
        ServiceManager.Messages.ShowMessage(null, string.Format(CultureInfo.CurrentCulture, ShellSR.FindReplace_ReplacedCount, count));
    }

    public static void MarkAll(bool clearPrevious)
    {
      FindReplaceControl control = FindReplaceControl;
      if (control == null || searchTarget == null)
        return;
      inSearchProcess = true;
      try
      {
        if (searchTarget.MarkAll(control.FindWhat, control.CurrentOptions, control.Regex, clearPrevious) == 0)
          NotFound(control.FindWhat);
      }
      finally
      {
        inSearchProcess = false;
      }
    }
  }
}
