using System;
using System.Diagnostics;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;
using Devart.Shell;
using System.Threading;
using System.Text;
namespace Devart.Shell.Vs
{
  /// <summary>
  /// Provides work with the Output window.
  /// </summary>
  internal class VsOutputService : IOutputService, IService, IVsOutputService {
    /// <summary>
    /// Nesting depth of open output groups per pane name, compared case-insensitively. While the
    /// depth is above zero, OutputString adds no timestamp header, so a group's lines stay
    /// together.
    /// </summary>
    private Dictionary<string, int> isGroup = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private IVsOutputWindow outWindow;
    private VsToolWindow window;
    Hashtable panes;
    Hashtable paneNames;
    List<string> noTimePanes;
    /// <summary>
    /// Per-thread overrides from pane name to pane. GetVsPane checks these before the shared cache,
    /// and only for the calling thread. Redirected panes are never added to the cache.
    /// </summary>
    Dictionary<Thread, Dictionary<string, IVsOutputWindowPane>> redirectMap;
    private readonly object redirectLock = new object();
    /// <summary>
    /// Returns an instance of the VsOutputService class.
    /// </summary>
    /// <param name="serviceProvider">An instance of the Visual Studio IVsServiceProvider object.</param>
    public VsOutputService(IVsServiceProvider serviceProvider)
      : base() {
      if(serviceProvider == null)
        throw new ArgumentNullException("serviceProvider");
      outWindow = (IVsOutputWindow)serviceProvider.GetService(typeof(SVsOutputWindow)); 

      window = (VsToolWindow)ServiceManager.Windows.FindToolWindow(ToolWindows.Output);
      Debug.Assert(window != null);
      panes = new Hashtable();
      paneNames = new Hashtable();
      noTimePanes = new List<string>();
      redirectMap = new Dictionary<Thread, Dictionary<string, IVsOutputWindowPane>>();
    }
    /// <summary>
    /// Groups nest: two StartGroup calls on a pane need two EndGroup calls before timestamps
    /// return.
    /// </summary>
    private void BeginGroup(string paneName) {
      int groupCnt = 0;
      isGroup.TryGetValue(paneName, out groupCnt);
      groupCnt++;
      isGroup[paneName] = groupCnt;
    }
    private void EndGroup(string paneName) {
      int groupCnt = 0;
      isGroup.TryGetValue(paneName, out groupCnt);
      // An EndGroup with no matching start throws, so start and end calls must be balanced per
      // pane.
      if (groupCnt == 0)
        throw new InvalidOperationException("The output group cannot be ended, because it's not started.");
      groupCnt--;
      isGroup[paneName] = groupCnt;
    }
    private bool GetIsGroup(string paneName) {
      int groupCnt;
      if (isGroup.TryGetValue(paneName, out groupCnt))
        return groupCnt > 0;
      return false;
    }
    private IVsOutputWindowPane GetVsPane(string paneName) {
      IVsOutputWindowPane pane = null;
      Dictionary<string, IVsOutputWindowPane> list;
      lock (redirectLock) {
        if (redirectMap.TryGetValue(Thread.CurrentThread, out list)) {
          if (list.TryGetValue(paneName, out pane))
            return pane;
        }
      }
      pane = panes[paneName] as IVsOutputWindowPane;
      if (pane == null) {
        int hResult;
        Guid paneId = Guid.Empty;
        string text = paneName;

        // The caption registered by AddPane is used only when the pane is first created. Once the
        // pane is cached, the caption is never read again.
        if (paneNames.ContainsKey(paneName))
          text = (string)paneNames[paneName];
        paneNames.Remove(paneName);

        text = ShellSR.OutputPaneNamePrefix + text;

        // Only "General" maps to the IDE's built-in pane. Any other name gets a fresh GUID, so the
        // GetPane call below finds nothing and a new pane is created.
        if (paneName == "General")
          paneId = VSConstants.GUID_OutWindowGeneralPane;
        else
          paneId = Guid.NewGuid();
        hResult = outWindow.GetPane(ref paneId, out pane);
        if (pane == null) {
          // The pane is created visible (1) and is not cleared when the solution closes (0).
          hResult = outWindow.CreatePane(ref paneId, text, 1, 0);
          hResult = outWindow.GetPane(ref paneId, out pane);
        }
        Debug.Assert(pane != null, String.Format("Couldn't create output window pane! Name={0}", paneName));
        // This Hashtable uses the default case-sensitive comparer. Names differing only in case
        // therefore get separate panes, although group and timestamp lookups ignore case.
        panes.Add(paneName, pane);
      }
      return pane;
    }
    /// <summary>
    /// Activates the specified pane. Getting the active pane is not supported.
    /// </summary>
    public string ActivePane {
      get {
        // The getter always returns an empty string, whatever pane is active.
        return String.Empty;
      }
      set {
        IVsOutputWindowPane pane = GetVsPane(value);
        if (pane != null)
          pane.Activate();
      }
    }
    /// <summary>
    /// Returns a tool window in which a control is hosted.
    /// </summary>
    public IWindow Window {
      get {
        return window;
      }
    }
    /// <summary>
    /// Outputs a specified text to a specified pane in the Output window and makes the specified pane active.
    /// </summary>
    /// <param name="paneName">The name of the Output window pane to output information.</param>
    /// <param name="text">The text to output.</param>
    public void OutputString(string paneName, string text) {
      OutputString(paneName, text, true);
    }
    /// <summary>
    /// Outputs a specified text to a specified pane in the Output window.
    /// </summary>
    /// <param name="paneName">The name of the Output window pane to output information.</param>
    /// <param name="text">The text to output.</param>
    /// <param name="activatePane">If true, the specified pane becomes active; if false, the previously active pane remains active.</param>
    public void OutputString(string paneName, string text, bool activatePane) {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null) {
        StringBuilder sb = new StringBuilder(text.Length + 16);
        // Lowercased to match the entries AddPane stores in noTimePanes.
        paneName = paneName.ToLowerInvariant();
        // A header such as a blank line followed by "- 10:15:30 -" is written only when all three
        // hold: the pane was not added with showTime false, the ShowEventTime option is on, and no
        // group is open on this pane.
        if (!noTimePanes.Contains(paneName) && (bool)ServiceManager.Options.GetValue("Shell", "ShowEventTime") && !GetIsGroup(paneName))
          sb.AppendLine().Append("- ").Append(DateTime.Now.ToLongTimeString()).Append(" -").AppendLine();
        sb.Append(text).AppendLine();
        // OutputStringThreadSafe allows this to be called from worker threads.
        pane.OutputStringThreadSafe(sb.ToString());
        if (activatePane)
          pane.Activate(); // Brings this pane into view
      }
    }
    /// <summary>
    /// Outputs the specified text and error to the required pane of the Output window and activates the pane.
    /// </summary>
    /// <param name="paneName">The name of the pane.</param>
    /// <param name="text">The error text.</param>
    /// <param name="error">The error information.</param>
    public void OutputErrorString(string paneName, string text, IError error) {
      OutputString(paneName, text);
    }

    /// <summary>
    /// Adds a new pane to the Output window.
    /// </summary>
    /// <param name="paneName">The name of a new pane.</param>
    /// <param name="caption">The caption of a new pane.</param>
    /// <param name="iconIndex">The icon index of a new pane.</param>
    public void AddPane(string paneName, string caption, int iconIndex, bool showTime) {
      // The first registration for a name wins; later AddPane calls with the same name change
      // nothing. The Hashtable indexer yields null for a missing key.
      if (paneNames[paneName] == null){
        paneNames.Add(paneName, caption);
        if (!showTime)
          noTimePanes.Add(paneName.ToLowerInvariant());
      }
    }
    /// <summary>
    /// Clears all content from the pane.
    /// </summary>
    /// <param name="paneName">The name of the pane.</param>
    public void Clear(string paneName) {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null) {
        pane.Clear();
      }
    }
    /// <summary>
    /// Sets the automatic scrolling mode.
    /// </summary>
    /// <param name="pane">The name of the pane.</param>
    /// <param name="enabled">Whether automatic scrolling is activated.</param>
    public void SetScroll(string pane, bool enabled) {
    }
    /// <summary>
    /// Begins a new output group.
    /// </summary>
    /// <param name="paneName">The name of the pane.</param>
    /// <param name="startText">The text that will start the group.</param>
    /// <param name="activatePane">If true, the specified pane becomes active; if false, the previously active pane remains active.</param>
    public void StartGroup(string paneName, string startText, bool activatePane) {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null) {
        // The start text is written before the depth rises, so it can still carry a timestamp. In
        // EndGroup the end text is written while the group is still open, so it gets none.
        OutputString(paneName, startText, activatePane);
        BeginGroup(paneName);
      }
    }
    /// <summary>
    /// Ends the output group.
    /// </summary>
    /// <param name="paneName">The name of the pane.</param>
    /// <param name="endText">The text that will end the output group.</param>
    /// <param name="activatePane">If true, the specified pane becomes active; if false, the previously active pane remains active.</param>
    public void EndGroup(string paneName, string endText, bool activatePane) {
      IVsOutputWindowPane pane = GetVsPane(paneName);
      if (pane != null) {
        OutputString(paneName, endText, activatePane);
        EndGroup(paneName);
      }
    }
    /// <summary>
    /// Frees objects used by the VsOutputService class.
    /// </summary>
    public void Unload() {
      // After Unload the pane cache and the redirect map are null, so no output, group or redirect
      // call may follow it.
      if (panes != null) {
        panes.Clear();
        panes = null;
      }
      if (redirectMap != null) {
        redirectMap.Clear();
        redirectMap = null;
      }
    }

    /// <summary>
    /// A null pane removes this thread's mapping for the name, and the thread entry is dropped once
    /// it is empty. A null pane for a thread with no mappings does nothing.
    /// </summary>
    public void RedirectThreadOutput(string paneName, IVsOutputWindowPane pane) {
      Thread thread = Thread.CurrentThread;
      Dictionary<string, IVsOutputWindowPane> list;
      lock (redirectLock) {
        if (!redirectMap.TryGetValue(thread, out list)) {
          if (pane == null)
            return;
          list = new Dictionary<string, IVsOutputWindowPane>();
          redirectMap[thread] = list;
        }
        if (pane == null) {
          list.Remove(paneName);
          if (list.Count == 0)
            redirectMap.Remove(thread);
        }
        else
          list[paneName] = pane;
      }
    }
  }
}
