using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  // Runs the commands of the Find and Replace window. Find, Replace and Mark work in the search
  // target of the Look in place and go on to the next targets its provider hands out (the other
  // open documents); Find in Files and Replace in Files also search the files of a folder set on
  // disk and list what they find in the Find Results pane.
  public static class FindReplaceHelper
  {
    /// <summary>
    /// The provider of the Look in place. Searches start at its own target and come back to it
    /// after going through its NextTarget chain.
    /// </summary>
    private static ITextSearchProvider provider;
    private static ISearchable searchTarget;
    /// <summary>
    /// True only while a search, replace or mark runs in a target.
    /// </summary>
    private static bool inSearchProcess;
    /// <summary>
    /// True only while MoveToNextTarget steps to the next target and activates its document.
    /// </summary>
    private static bool showingNextTarget;
    /// <summary>
    /// The direction of the last Find; a change of direction starts a full Find instead of
    /// FindNext.
    /// </summary>
    private static bool lastReverse;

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

    // Shows the window in the given mode, with the text at the caret (or the selection) to find.
    public static void StartSearch(SearchMode mode)
    {
      IToolWindow window = FindReplaceWindow;
      if (window == null)
        return;
      // Read before Activate. ActiveText looks at the active window, and activating the Find and
      // Replace window would make that window the one it reads.
      string text = ActiveText();
      window.Activate();
      FindReplaceControl control = FindReplaceControl;
      if (control == null)
        return;
      control.InitSearch(mode);
      control.FindWhat = text;
    }

    private static string ActiveText()
    {
      IWindowService windows = ServiceManager.Windows;
      ITextSearchProvider active = null;
      IToolWindow toolWindow = windows.ActiveWindow as IToolWindow;
      if (toolWindow != null)
        active = toolWindow.HostedControl as ITextSearchProvider;
      IDocumentWindow documentWindow = windows.ActiveDocumentWindow as IDocumentWindow;
      if (active == null && documentWindow != null && documentWindow.ActiveView != null)
        active = documentWindow.ActiveView.Control as ITextSearchProvider;
      ISearchable target = TargetOf(active);
      string text = target == null ? null : target.CurrentText;
      if (string.IsNullOrEmpty(text))
      {
        ITextEditorService editors = ServiceManager.TextEditors;
        if (editors != null && editors.ActiveEditor != null)
          text = editors.ActiveEditor.CurrentWord;
      }
      // Text that spans lines isn't offered as the text to find. When there is nothing to offer,
      // the result is an empty string, never null.
      return text == null || text.IndexOf('\n') >= 0 ? string.Empty : text;
    }

    private static ISearchable TargetOf(ITextSearchProvider source)
    {
      if (source == null)
        return null;
      // The provider's SearchTarget is preferred; a provider that is itself searchable is the
      // fallback.
      return source.SearchTarget as ISearchable ?? source as ISearchable;
    }

    public static void UpdateTarget(ITextSearchProvider newProvider)
    {
      provider = newProvider;
      SetTarget(TargetOf(newProvider));
    }

    private static void SetTarget(ISearchable target)
    {
      // Setting the same target again keeps its FirstSearch, so a running Find goes on with
      // FindNext. A new target's first Find is a full one.
      if (target == searchTarget)
        return;
      searchTarget = target;
      if (target != null)
        target.FirstSearch = true;
    }

    // The next target of the provider chain, its document shown; null at the end of the chain.
    private static ISearchable MoveToNextTarget(ICollection<ISearchable> visited)
    {
      if (provider == null)
        return null;
      showingNextTarget = true;
      try
      {
        for (ITextSearchProvider next = provider.NextTarget; next != null; next = provider.NextTarget)
        {
          ISearchable target = TargetOf(next);
          // A null target or one met before ends the chain, so a provider whose NextTarget cycles
          // can't make the search loop.
          if (target == null || visited.Contains(target))
            return null;
          visited.Add(target);
          // A target with no moniker or no open window is still searched, just not brought to the
          // front.
          IDocument document = target.DocumentMoniker == null ? null : ServiceManager.Documents.FindDocument(target.DocumentMoniker);
          if (document != null && document.Window != null)
            document.Window.Activate();
          SetTarget(target);
          return target;
        }
        return null;
      }
      finally
      {
        // Reset even if activating a window throws.
        showingNextTarget = false;
      }
    }

    // The search settings of the window; false when there is nothing to search for or the
    // expression is invalid (the window has told the user).
    private static bool GetSettings(out FindReplaceControl control, out string what, out TextSearchOptions options, out Regex expression)
    {
      control = FindReplaceControl;
      what = null;
      options = TextSearchOptions.None;
      expression = null;
      if (control == null || string.IsNullOrEmpty(control.FindWhat))
        return false;
      what = control.FindWhat;
      options = control.CurrentOptions;
      try
      {
        // Throws OperationAbortedException for an invalid expression. Null means a plain text
        // search rather than a regular expression.
        expression = control.Regex;
      }
      catch (OperationAbortedException)
      {
        return false;
      }
      return true;
    }

    private static void ShowStatus(string what, string result)
    {
      IStatusBarService statusBar = ServiceManager.StatusBar;
      if (statusBar != null)
        statusBar.SetText(string.Format(CultureInfo.CurrentCulture, StringsRes.FindStatus, what) + " " + result);
    }

    public static void Find(bool reverse)
    {
      FindReplaceControl control;
      string what;
      TextSearchOptions options;
      Regex expression;
      if (GetSettings(out control, out what, out options, out expression))
        Find(reverse, control.Modified, what, options, expression);
    }

    private static bool Find(bool reverse, bool restart, string what, TextSearchOptions options, Regex expression)
    {
      // Reverse inverts the chosen direction rather than forcing upward: with SearchUp set, Find
      // Previous searches down.
      if (reverse)
        options ^= TextSearchOptions.SearchUp;
      // With no target, the provider's current one is taken. If there is none there either, Find
      // returns false without a status message.
      if (searchTarget == null)
        UpdateTarget(provider);
      if (searchTarget == null)
        return false;
      inSearchProcess = true;
      try
      {
        // A full Find runs when the settings changed, the target is new to the search, or the
        // direction differs from the last call. Otherwise FindNext goes on from the last match
        // with the settings of that Find.
        bool fresh = restart || searchTarget.FirstSearch || reverse != lastReverse;
        bool found = fresh ? searchTarget.Find(what, options, expression) : searchTarget.FindNext();
        lastReverse = reverse;
        // The starting target counts as visited, so the chain stops when it comes round to it
        // again.
        List<ISearchable> visited = new List<ISearchable> { searchTarget };
        for (ISearchable next = found ? null : MoveToNextTarget(visited); next != null && !found; next = found ? null : MoveToNextTarget(visited))
          found = next.Find(what, options, expression);
        if (!found)
        {
          // The chain is done: the next Find starts over in the current target.
          UpdateTarget(provider);
          // Set here as well, because SetTarget leaves FirstSearch alone when the target hasn't
          // changed.
          if (searchTarget != null)
            searchTarget.FirstSearch = true;
          // NotFound when a fresh search found nothing at all; PassedEnd when a continued search
          // ran past its last match.
          ShowStatus(what, fresh ? StringsRes.NotFoundStatus : StringsRes.PassedEnd);
        }
        return found;
      }
      finally
      {
        inSearchProcess = false;
      }
    }

    // Replaces the found text (the target's current text, if it matches) and finds the next.
    public static void Replace(bool reverse)
    {
      FindReplaceControl control;
      string what;
      TextSearchOptions options;
      Regex expression;
      if (!GetSettings(out control, out what, out options, out expression))
        return;
      bool modified = control.Modified;
      string replaceWith = control.ReplaceWith;
      if (searchTarget != null)
      {
        // Only a current text that is wholly a match is replaced; otherwise Replace just finds the
        // next match.
        Match match = WholeMatch(searchTarget.CurrentText, what, options, expression);
        if (match != null)
        {
          inSearchProcess = true;
          try
          {
            // a plain search replaces with the text as it is
            searchTarget.ReplaceCurrent(replaceWith, options, expression == null ? null : match);
          }
          finally
          {
            inSearchProcess = false;
          }
        }
      }
      // Runs even when nothing was replaced, so the first Replace only selects the first match.
      Find(reverse, modified, what, options, expression);
    }

    // The match of the search over all of text, or null if text isn't one.
    private static Match WholeMatch(string text, string what, TextSearchOptions options, Regex expression)
    {
      if (string.IsNullOrEmpty(text))
        return null;
      Regex regex = expression ?? FindReplaceUtils.MakeRegex(what, options);
      // Every match is tried, since the first may not cover the text. For "aa" and a plain search
      // for "a" the matches are (0,1) and (1,1), so the result is null.
      for (Match match = regex.Match(text); match.Success; match = match.NextMatch())
        if (match.Index == 0 && match.Length == text.Length)
          return match;
      return null;
    }

    public static void MarkAll(bool clearPrevious)
    {
      FindReplaceControl control;
      string what;
      TextSearchOptions options;
      Regex expression;
      if (searchTarget == null || !GetSettings(out control, out what, out options, out expression))
        return;
      inSearchProcess = true;
      try
      {
        int count = searchTarget.MarkAll(what, options, expression, clearPrevious);
        // Example: 3 marks give "3 match(es) found." after the search text in the status bar.
        ShowStatus(what, count == 0 ? StringsRes.NotFoundStatus : string.Format(CultureInfo.CurrentCulture, MatchesFormat, count));
      }
      finally
      {
        inSearchProcess = false;
      }
    }

    private const string MatchesFormat = "{0} match(es) found.";
    private const string ReplacedFormat = "{0} occurrence(s) replaced.";

    public static void FindAll(IList<ISearchResult> results)
    {
      Run(false, results);
    }

    public static void ReplaceAll(IList<ISearchResult> results)
    {
      Run(true, results);
    }

    // Find All / Replace All in every target of the chain, or in the files of the folder set.
    private static void Run(bool replace, IList<ISearchResult> results)
    {
      FindReplaceControl control;
      string what;
      TextSearchOptions options;
      Regex expression;
      if (!GetSettings(out control, out what, out options, out expression))
        return;
      string replaceWith = replace ? control.ReplaceWith : null;
      string filter = control.SearchFilePattern;
      // A file pattern decides whether the Find Results pane is shown and filled; a folder-set
      // search reads the disk either way.
      bool inFiles = !string.IsNullOrEmpty(filter);
      LookInPlace place = control.CurrentLookIn;
      if (results == null)
        results = new List<ISearchResult>();
      FindResultsControl pane = inFiles ? FindResultsPane() : null;
      if (pane != null)
        pane.BeginSearch(string.Format(CultureInfo.CurrentCulture, "{0} \"{1}\", \"{2}\", {3}", replace ? "Replace all" : "Find all", what,
          control.GetLookInItem(place), control.FormatOptions()));
      int count = 0;
      inSearchProcess = true;
      try
      {
        if (place == LookInPlace.FolderSet)
        {
          FileSearch search = new FileSearch(what, options, expression, replaceWith, results, pane);
          search.Run(control.SearchDirectories, filter);
          count = search.Count;
        }
        else
        {
          if (inFiles && provider != null)
            provider.SetSearchFilter(filter);
          UpdateTarget(provider);
          List<ISearchable> visited = new List<ISearchable>();
          for (ISearchable target = searchTarget; target != null; target = MoveToNextTarget(visited))
          {
            visited.Add(target);
            List<ISearchResult> found = new List<ISearchResult>();
            if (replace)
              count += target.ReplaceAll(what, replaceWith, options, expression, found);
            else
              target.FindAll(what, options, expression, found);
            if (!replace)
              count += found.Count;
            if (found.Count > 0)
              target.TrackResults(found);
            foreach (ISearchResult result in found)
            {
              results.Add(result);
              if (pane != null)
                pane.AddResult(result, target);
            }
          }
          // The chain left its last searched target current; this goes back to the provider's own.
          UpdateTarget(provider);
        }
      }
      finally
      {
        inSearchProcess = false;
      }
      string summary = count == 0 ? StringsRes.NotFoundStatus : string.Format(CultureInfo.CurrentCulture, replace ? ReplacedFormat : MatchesFormat, count);
      if (pane != null)
        pane.EndSearch(summary);
      ShowStatus(what, summary);
    }

    private static FindResultsControl FindResultsPane()
    {
      IWindowService windows = ServiceManager.TryGetService<IWindowService>();
      IToolWindow window = windows == null ? null : windows.FindToolWindow(ToolWindows.FindResults);
      if (window == null)
        return null;
      // Shown without activation, so focus stays where the search was started.
      window.ShowNoActivate();
      return window.HostedControl as FindResultsControl;
    }

    // Find in Files over folders on disk. A file open in the shell is searched in its editor, so
    // that unsaved changes count and replacements land in the editor; others are read and, for a
    // replace, written back in their own encoding.
    private sealed class FileSearch
    {
      private readonly string what;
      private readonly TextSearchOptions options;
      private readonly Regex expression;
      private readonly string replaceWith;
      private readonly IList<ISearchResult> results;
      private readonly FindResultsControl pane;
      /// <summary>
      /// Paths are compared ignoring case, so a file matched by two patterns, as with "*.sql;*.*",
      /// is searched once.
      /// </summary>
      private readonly HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      /// <summary>
      /// Matches found, files with matches under FileNamesOnly, or replacements made.
      /// </summary>
      public int Count;

      public FileSearch(string what, TextSearchOptions options, Regex expression, string replaceWith, IList<ISearchResult> results, FindResultsControl pane)
      {
        this.what = what;
        this.options = options;
        this.expression = expression;
        this.replaceWith = replaceWith;
        this.results = results;
        this.pane = pane;
      }

      public void Run(System.Collections.IEnumerable directories, string filter)
      {
        // Patterns are separated by ';'. Empty entries are dropped, and no pattern at all means
        // "*.*".
        string[] patterns = filter.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string entry in directories)
        {
          string directory = entry.Trim();
          if (directory.Length == 0)
            continue;
          if (!Directory.Exists(directory))
          {
            // A missing folder is reported in the status bar and skipped; the other folders are
            // still searched.
            ServiceManager.StatusBar.SetText(string.Format(CultureInfo.CurrentCulture, StringsRes.FolderNotExistWarning, directory));
            continue;
          }
          SearchDirectory(directory, patterns.Length == 0 ? new[] { "*.*" } : patterns);
        }
      }

      private void SearchDirectory(string directory, string[] patterns)
      {
        // An access or I/O error ends the search of this folder, including its remaining files and
        // subfolders. Each subfolder catches its own errors, so its siblings go on.
        try
        {
          foreach (string pattern in patterns)
            foreach (string file in Directory.GetFiles(directory, pattern.Trim()))
              if (done.Add(file))
                SearchFile(file);
          if ((options & TextSearchOptions.IncludeSubFolders) != 0)
            foreach (string subdirectory in Directory.GetDirectories(directory))
              SearchDirectory(subdirectory, patterns);
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch (IOException)
        {
        }
      }

      private void SearchFile(string file)
      {
        IDocument document = ServiceManager.Documents.FindDocument(file);
        ISearchable target = document == null || document.Window == null || document.Window.ActiveView == null ? null :
          TargetOf(document.Window.ActiveView.Control as ITextSearchProvider);
        List<ISearchResult> found = new List<ISearchResult>();
        // An open document is searched in its editor view. A file that is open without a
        // searchable view is read from disk.
        if (target != null)
        {
          if (replaceWith != null)
            Count += target.ReplaceAll(what, replaceWith, options, expression, found);
          else
            target.FindAll(what, options, expression, found);
        }
        else if (!SearchDisk(file, found))
          return;
        if (replaceWith == null)
          Count += (options & TextSearchOptions.FileNamesOnly) != 0 && found.Count > 0 ? 1 : found.Count;
        for (int i = 0; i < found.Count; i++)
        {
          SearchResult result = found[i] as SearchResult;
          // Results without a moniker get the file's path, so the pane can open the file.
          if (result != null && result.Moniker == null)
            result.Moniker = file;
          results.Add(found[i]);
          // Under FileNamesOnly only a file's first result goes to the pane, as a line holding
          // just the path. The results list still gets them all.
          if (pane != null && ((options & TextSearchOptions.FileNamesOnly) == 0 || i == 0))
            pane.AddResult(found[i], target, (options & TextSearchOptions.FileNamesOnly) != 0 ? file : null);
        }
      }

      private bool SearchDisk(string file, List<ISearchResult> found)
      {
        string text;
        Encoding encoding;
        try
        {
          // The reader uses Encoding.Default only when the file has no byte order mark.
          // CurrentEncoding is read after ReadToEnd because detection happens on the first read,
          // and the file is written back in that encoding.
          using (StreamReader reader = new StreamReader(file, Encoding.Default, true))
          {
            text = reader.ReadToEnd();
            encoding = reader.CurrentEncoding;
          }
        }
        catch (IOException)
        {
          return false;
        }
        catch (UnauthorizedAccessException)
        {
          return false;
        }
        // binary files are skipped
        if (text.IndexOf('\0') >= 0)
          return false;
        // The entries are taken before replacing, so found holds positions in the old text.
        FindReplaceUtils searcher = new FindReplaceUtils(what, text, options, expression);
        searcher.GetAllEntries(found);
        if (replaceWith != null && found.Count > 0)
        {
          int replaced;
          string newText = searcher.ReplaceAll(replaceWith, expression == null, out replaced);
          try
          {
            File.WriteAllText(file, newText, encoding);
            Count += replaced;
          }
          catch (IOException ex)
          {
            // When a write fails it is reported, its replacements aren't counted and the file's
            // results aren't listed.
            ServiceManager.HandleException(null, ex);
            return false;
          }
          catch (UnauthorizedAccessException ex)
          {
            ServiceManager.HandleException(null, ex);
            return false;
          }
        }
        return true;
      }
    }
  }
}
