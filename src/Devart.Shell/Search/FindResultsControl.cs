using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using DevExpress.XtraBars;

namespace Devart.Shell
{
  // The Find Results pane: the results of Find in Files, one line each, in a read-only text editor
  // under a toolbar that goes to the current, previous or next result and clears the list. A
  // double click on a line goes to its result.
  public class FindResultsControl : ToolWindowControl
  {
    /// <summary>
    /// results, owners and lines are parallel lists. The same index gives a result, the target it
    /// was found in (null until known) and its editor line.
    /// </summary>
    private readonly List<ISearchResult> results = new List<ISearchResult>();
    private readonly List<ISearchable> owners = new List<ISearchable>();
    // the editor line of each result
    private readonly List<int> lines = new List<int>();
    private readonly StringBuilder text = new StringBuilder();
    /// <summary>
    /// Counts every line appended, header and summary included.
    /// </summary>
    private int lineCount;
    /// <summary>
    /// -1 until a result has been gone to.
    /// </summary>
    private int current = -1;
    private ITextEditor editor;
    private BarManager barManager;
    private BarDockControl barDockControlTop;
    private BarButtonItem biGotoCurrent;
    private BarButtonItem biGotoPrev;
    private BarButtonItem biGotoNext;
    private BarButtonItem biClear;

    public FindResultsControl()
    {
      barManager = new BarManager();
      barDockControlTop = new BarDockControl();
      barManager.AllowCustomization = false;
      barManager.AllowQuickCustomization = false;
      barManager.AllowShowToolbarsPopup = false;
      barManager.DockControls.Add(barDockControlTop);
      barManager.Form = this;
      Bar toolBar = new Bar(barManager, "toolBar");
      toolBar.DockStyle = BarDockStyle.Top;
      toolBar.OptionsBar.UseWholeRow = true;
      toolBar.OptionsBar.DisableClose = true;
      toolBar.OptionsBar.DrawDragBorder = false;
      barManager.Bars.Add(toolBar);
      IImageRepository images = ServiceManager.Images;
      if (images != null)
        barManager.Images = images.ImageList;
      biGotoCurrent = AddButton(toolBar, "biGotoCurrent", ShellRes.FindResultsControl_biGotoCurrent_Caption, ShellRes.FindResultsControl_biGotoCurrent_Hint, ImageConsts.GotoCurrentResult, delegate { GoTo(current); });
      biGotoPrev = AddButton(toolBar, "biGotoPrev", ShellRes.FindResultsControl_biGotoPrev_Caption, ShellRes.FindResultsControl_biGotoPrev_Hint, ImageConsts.GotoPrevResult, delegate { GoTo(current - 1); });
      biGotoNext = AddButton(toolBar, "biGotoNext", ShellRes.FindResultsControl_biGotoNext_Caption, ShellRes.FindResultsControl_biGotoNext_Hint, ImageConsts.GotoNextResult, delegate { GoTo(current + 1); });
      biClear = AddButton(toolBar, "biClear", ShellRes.FindResultsControl_biClear_Caption, ShellRes.FindResultsControl_biClear_Hint, ImageConsts.ClearAll, delegate { Clear(); });
      Name = "FindResultsControl";

      ITextEditorService editors = ServiceManager.TextEditors;
      if (editors != null)
      {
        editor = editors.CreateEditor(TextEditorType.Plain);
        editor.ReadOnly = true;
        editor.SetProperty("PopupMenuBar", null);
        editor.SetProperty("BorderVisible", false);
        editor.SetProperty("HoldCaret", true);
        editor.MouseAction += Editor_MouseAction;
        ((Control)editor).Font = WinUtils.FontCourier;
        MiscUtils.SetToolWindowControlLayout(this, (Control)editor);
      }
      UpdateButtons();
    }

    private BarButtonItem AddButton(Bar bar, string name, string caption, string hint, int imageId, ItemClickEventHandler click)
    {
      BarButtonItem item = new BarButtonItem(barManager, caption);
      item.Name = name;
      item.Hint = hint;
      if (ServiceManager.Images != null)
        item.ImageIndex = ServiceManager.Images.GetImageIndex(imageId);
      item.ItemClick += click;
      bar.AddItem(item);
      return item;
    }

    public int Count { get { return results.Count; } }

    // Starts a new list under the given header line.
    public void BeginSearch(string header)
    {
      Clear();
      AppendLine(header);
    }

    // Lists a result; owner is the search target it was found in, or null for a file on disk.
    public void AddResult(ISearchResult result, ISearchable owner, string line = null)
    {
      if (line == null)
      {
        SearchResult found = result as SearchResult;
        TextSpan span = result.TextSpan;
        // Start is 0-based and shown 1-based: X 4, Y 11 gives "file(12,5)".
        string where = span == null ? result.Moniker : string.Format(CultureInfo.InvariantCulture, "{0}({1},{2})", result.Moniker, span.Start.Y + 1, span.Start.X + 1);
        string what = found != null && found.LineText != null ? found.LineText.Trim() : result.LocationInfo;
        line = string.IsNullOrEmpty(what) ? where : where + ": " + what;
      }
      results.Add(result);
      owners.Add(owner);
      lines.Add(lineCount);
      AppendLine("  " + line);
    }

    public void EndSearch(string summary)
    {
      AppendLine(summary);
      UpdateButtons();
    }

    public void Clear()
    {
      results.Clear();
      owners.Clear();
      lines.Clear();
      text.Length = 0;
      lineCount = 0;
      current = -1;
      if (editor != null)
        editor.Text = string.Empty;
      UpdateButtons();
    }

    private void AppendLine(string line)
    {
      text.Append(line).Append(Environment.NewLine);
      lineCount++;
      if (editor != null)
        editor.Text = text.ToString();
    }

    private void UpdateButtons()
    {
      // Enabled by any result, since with none chosen it goes to the first.
      biGotoCurrent.Enabled = current >= 0 || results.Count > 0;
      biGotoPrev.Enabled = results.Count > 0;
      biGotoNext.Enabled = results.Count > 0;
      biClear.Enabled = lineCount > 0;
    }

    private void Editor_MouseAction(object sender, TextMouseEventArgs e)
    {
      // Lines that aren't results, such as the header and the summary, give -1 and do nothing.
      int index = lines.IndexOf(editor.CaretPosition.Y);
      if (e.DoubleClick && e.Button == MouseButtons.Left && index >= 0)
        GoTo(index);
    }

    // Opens the document of the result (wrapping round the list) and shows the result in it.
    private void GoTo(int index)
    {
      if (results.Count == 0)
        return;
      if (index < 0)
        index = index == -1 && current < 0 ? 0 : results.Count - 1;
      else if (index >= results.Count)
        index = 0;
      current = index;
      UpdateButtons();
      if (editor != null)
        editor.CaretPosition = new Point(0, lines[index]);
      ISearchResult result = results[index];
      ISearchable target = owners[index];
      IDocument document = string.IsNullOrEmpty(result.Moniker) ? null : ServiceManager.Documents.FindDocument(result.Moniker);
      // A result whose file isn't open but exists on disk is opened first.
      if (document == null && !string.IsNullOrEmpty(result.Moniker) && System.IO.File.Exists(result.Moniker))
      {
        ServiceManager.UIShell.OpenEditor(result.Moniker, null, Guid.Empty, null, null, null);
        document = ServiceManager.Documents.FindDocument(result.Moniker);
      }
      if (document != null && document.Window != null)
      {
        document.Window.Activate();
        // A disk result has no owner, and a stored owner of another document can't show it. The
        // target is then taken from the open view and kept for next time.
        if (target == null || target.DocumentMoniker != result.Moniker)
        {
          ITextSearchProvider provider = document.Window.ActiveView == null ? null : document.Window.ActiveView.Control as ITextSearchProvider;
          target = provider == null ? null : (provider.SearchTarget as ISearchable ?? provider as ISearchable);
          owners[index] = target;
        }
      }
      if (target != null)
        target.GoToResult(result);
    }
  }
}
