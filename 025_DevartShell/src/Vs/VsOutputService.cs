/*
 * Writes text to Visual Studio Output window panes. Each pane is created the first time its name
 * is used and then cached by name. When a pane is created, a caption registered through AddPane is
 * prefixed and used as its display name. Redirects registered per thread by RedirectThreadOutput
 * take precedence over the cache for the calling thread. OutputString can add a timestamp header,
 * and StartGroup and EndGroup adjust a per-name counter that it checks. Unload nulls the pane and
 * redirect tables, so later lookups cannot run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  internal class VsOutputService : IOutputService, IVsOutputService
  {
    public VsOutputService(IVsServiceProvider serviceProvider)
    {
      if (serviceProvider == null)
        throw new ArgumentNullException("serviceProvider");

      // The Output window COM service is used to find and create panes; the tool window is kept
      // only for the Window property.
      outWindow = (IVsOutputWindow)serviceProvider.GetService(typeof(SVsOutputWindow));
      window = (VsToolWindow)ServiceManager.Windows.FindToolWindow(ToolWindows.Output);
      panes = new Hashtable();
      paneNames = new Hashtable();
      noTimePanes = new List<string>();
      redirectMap = new Dictionary<Thread, Dictionary<string, IVsOutputWindowPane>>();
    }

    /// <summary>
    /// Counts nested open groups per pane name; the group is open while the count is above zero.
    /// </summary>
    private Dictionary<string, int> isGroup = new Dictionary<string, int>();

    private void BeginGroup(string paneName)
    {
      int res = 0;
      // TryGetValue leaves res at 0 for an unseen name, so the first BeginGroup stores 1.
      isGroup.TryGetValue(paneName, out res);
      res++;
      isGroup[paneName] = res;
    }

    private void EndGroup(string paneName)
    {
      int res = 0;
      isGroup.TryGetValue(paneName, out res);
      // Ending a group more often than it was started throws; for example, one StartGroup followed
      // by two EndGroup calls fails on the second.
      if (res <= 0)
        throw new InvalidOperationException("The output group cannot be ended, because it's not started.");
      res--;
      isGroup[paneName] = res;
    }

    private bool GetIsGroup(string paneName)
    {
      int res;
      return isGroup.TryGetValue(paneName, out res) && (res > 0);
    }

    private IVsOutputWindowPane GetVsPane(string paneName)
    {
      IVsOutputWindowPane pane = null;
      Dictionary<string, IVsOutputWindowPane> threadPanes;
      // The lock is needed because RedirectThreadOutput can change the map from other threads;
      // only the calling thread's entry is consulted.
      lock (redirectLock)
      {
        if (redirectMap.TryGetValue(Thread.CurrentThread, out threadPanes) && threadPanes.TryGetValue(paneName, out pane))
          return pane;
      }

      // The Hashtable indexer yields null for an unknown name, which leads into pane creation.
      pane = panes[paneName] as IVsOutputWindowPane;
      if (pane == null)
      {
        Guid id = Guid.Empty;
        string pn = paneName;
        // A caption registered through AddPane is used once, at creation, and then removed;
        // without one, the pane name itself becomes the display name.
        if (paneNames.ContainsKey(paneName))
          pn = (string)paneNames[paneName];
        paneNames.Remove(paneName);

        pn = ShellSR.OutputPaneNamePrefix + pn;

        // General and Debug map to the built-in panes' fixed GUIDs so the existing panes are
        // reused. Any other name gets a new GUID, so GetPane finds nothing and CreatePane runs.
        if (paneName == "General")
          id = VSConstants.GUID_OutWindowGeneralPane;
        else if (paneName == "Debug")
          id = VSConstants.GUID_OutWindowDebugPane;
        else
          id = Guid.NewGuid();

        outWindow.GetPane(ref id, out pane);
        if (pane == null) 
        {
          // The 1 makes the pane initially visible, and the 0 keeps it from being cleared with the
          // solution.
          outWindow.CreatePane(ref id, pn, 1, 0);
          outWindow.GetPane(ref id, out pane);
        }

        panes.Add(paneName, pane);
      }

      return pane;
    }

    #region IOutputService Members

    public string ActivePane
    {
      // The getter always returns an empty string; the setter activates the named pane and creates
      // it first if needed.
      get { return string.Empty; }
      set
      {
        IVsOutputWindowPane pane = GetVsPane(value);
        if (pane != null)
          pane.Activate();
      }
    }

    public IWindow Window
    {
      get { return window; }
    }

    public void OutputString(string paneName, string text)
    {
      OutputString(paneName, text, true);
    }

    public void OutputString(string paneName, string text, bool activatePane)
    {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null)
      {
        StringBuilder sb = new StringBuilder(text.Length + 16);
        // The lowercased name is what the noTimePanes and isGroup checks below look up.
        paneName = paneName.ToLowerInvariant();

        // When ShowEventTime is on, the lowercased name is not in noTimePanes and no group is open
        // for it, the text is preceded by a blank line and a header such as "- 10:15:30 -".
        if (!noTimePanes.Contains(paneName) && (bool)ServiceManager.Options.GetValue("Shell", "ShowEventTime") && !GetIsGroup(paneName))
          sb.AppendLine().Append("- ").Append(DateTime.Now.ToLongTimeString()).Append(" -").AppendLine();
        sb.Append(text).AppendLine();

        // The thread-safe write lets callers on any thread append to the pane.
        pane.OutputStringThreadSafe(sb.ToString());
        if (activatePane)
          pane.Activate();
      }
    }

    /// <summary>
    /// The error argument is not used; the text is written, and the pane activated, as in
    /// OutputString.
    /// </summary>
    public void OutputErrorString(string paneName, string text, IError error)
    {
      OutputString(paneName, text);
    }

    public void AddPane(string paneName, string caption, int iconIndex, bool showTime)
    {
      // Only the first registration of a name is kept while its caption entry is present; later
      // calls with the same name change nothing.
      if (paneNames[paneName] == null)
      {
        paneNames.Add(paneName, caption);
        if (!showTime)
          noTimePanes.Add(paneName);
      }
    }

    public void Clear(string paneName)
    {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null)
        pane.Clear();
    }

    public void SetScroll(string pane, bool enabled)
    {
    }

    public void StartGroup(string paneName, string startText, bool activatePane)
    {
      if (GetVsPane(paneName) != null)
      {
        // The start text is written before the counter rises, and the end text below before it
        // falls, so each is written with the group state from before the call.
        OutputString(paneName, startText, activatePane);
        BeginGroup(paneName);
      }
    }

    public void EndGroup(string paneName, string endText, bool activatePane)
    {
      if (GetVsPane(paneName) != null)
      {
        OutputString(paneName, endText, activatePane);
        EndGroup(paneName);
      }
    }

    #endregion

    #region IService Members

    public void Unload()
    {
      if (panes != null)
      {
        panes.Clear();
        panes = null;
      }
      if (redirectMap != null)
      {
        redirectMap.Clear();
        redirectMap = null;
      }
    }

    #endregion

    #region IVsOutputService members

    /// <summary>
    /// A null pane removes the calling thread's redirect for that name; a non-null pane adds or
    /// replaces it.
    /// </summary>
    public void RedirectThreadOutput(string paneName, IVsOutputWindowPane pane)
    {
      Thread thread = Thread.CurrentThread;
      Dictionary<string, IVsOutputWindowPane> panes;
      lock (redirectLock)
      {
        if (!redirectMap.TryGetValue(thread, out panes))
        {
          // Removing a redirect for a thread that has none does nothing and allocates nothing.
          if (pane == null)
            return;
          panes = new Dictionary<string, IVsOutputWindowPane>();
          redirectMap[thread] = panes;
        }
        if (pane == null)
        {
          panes.Remove(paneName);
          // A thread with no redirects left is dropped from the map.
          if (panes.Count == 0)
            redirectMap.Remove(thread);
        }
        else
          panes[paneName] = pane;
      }
    }

    #endregion

    private IVsOutputWindow outWindow;
    private VsToolWindow window;
    private Hashtable panes;               // Pane name to pane
    private Hashtable paneNames;           // Pane name to display name
    private List<string> noTimePanes;          // Pane names without time shown
    private Dictionary<Thread,Dictionary<string, IVsOutputWindowPane>> redirectMap; // Thread to Pane Name to Pane
    /// <summary>
    /// Guards every read and write of redirectMap.
    /// </summary>
    private readonly object redirectLock = new object();
  }
}
