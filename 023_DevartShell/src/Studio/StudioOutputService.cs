/*
 * Routes plain text and error messages into named panes of the output tool window. Calls made off
 * the UI thread are queued through SynchronizingObject.BeginInvoke, and OnOutputAction then
 * dispatches each one by action. Text for the active pane gathers in textBuffer and is flushed by
 * a 300 ms one-shot timer, which raises TextFlushed; text for other panes goes straight into that
 * pane's own StringBuilder. Each pane is capped at MaxOutputSize characters by dropping whole
 * leading lines and shifting error line keys to match. currentTotalOutputSize counts queued
 * characters and is updated under syncObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Devart.Shell.Utils;
using System.Timers;
using System.Drawing;
using System.ComponentModel;

namespace Devart.Shell.Studio {
  internal sealed class StudioOutputService : OutputService {

    /// <summary>
    /// Created on the first error, so ErrorList.ErrorsRemoved is subscribed to only once.
    /// </summary>
    private EventHandler<ErrorListEventArgs> errorListEventHandler;
    private StudioOutputPane activePane;
    private Timer outputDelayTimer;
    /// <summary>
    /// Holds pending text for the active pane only, and is emptied at the end of each
    /// FlushTextBuffer call.
    /// </summary>
    private readonly StringBuilder textBuffer = new StringBuilder();
    private readonly object syncObject = new object();
    /// <summary>
    /// Characters passed to OutputString and not yet written. It is raised on entry and lowered in
    /// InternalOutputString, or in OnOutputAction when the text is dropped.
    /// </summary>
    private int currentTotalOutputSize = 0;

    /// <summary>
    /// The per-pane limit is 1,048,576 characters, and the total limit for queued text is ten times
    /// that.
    /// </summary>
    private static int MaxOutputSize = 1024 * 1024;
    private static int MaxTotalOutputSize = MaxOutputSize * 10;

    public StudioOutputService() {
    }

    protected override void Initialize() {
      base.Initialize();
      outputDelayTimer = new Timer();
      ((ISupportInitialize)outputDelayTimer).BeginInit();
      // Each Start gives exactly one Elapsed event; WriteToOutput starts the timer again for the
      // next batch.
      outputDelayTimer.AutoReset = false;
      outputDelayTimer.Interval = 300;
      outputDelayTimer.Elapsed += new ElapsedEventHandler(outputDelayTimer_Elapsed);
      ((ISupportInitialize)outputDelayTimer).EndInit();
      // When SynchronizingObject is set, Elapsed is raised through it, so FlushTextBuffer runs on
      // the same thread as the queued output actions.
      outputDelayTimer.SynchronizingObject = SynchronizingObject;
      IWindowService wndService = ServiceManager.TryGetService<IWindowService>();
      // If no window service exists, outputWindow stays null and OnOutputAction discards every
      // action.
      if (wndService != null)
        outputWindow = wndService.FindToolWindow(ToolWindows.Output);
    }

    public event EventHandler UpdatePane;

    public event OutputEventHandler TextFlushed;

    private void OnUpdatePane() {
      if (UpdatePane != null)
        UpdatePane(this, EventArgs.Empty);
    }

    private void OnTextFlushed(string pane, string text, int line, bool refresh) {
      if (TextFlushed != null)
        TextFlushed(this, new OutputEventArgs(pane, text, line, refresh));
    }

    public override string ActivePane {
      // Returns an empty string until a pane has been selected.
      get { return activePane == null ? string.Empty : activePane.Name; }
      set {
        if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
          SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.SetActivePane, value, null });
        else
          OnOutputAction(OutputAction.SetActivePane, value, null);
      }
    }

    public override void LoadFromCache(Stream stream) {
      base.LoadFromCache(stream);
      // User settings are applied after the base class restores its cached state.
      LoadUserSettings();
    }

    protected override OutputPane CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime, bool canContainErrors) {      
      return new StudioOutputPane(this, name, caption, iconIndex, position, showTime, canContainErrors);
    }

    public override void OutputString(string paneName, string text, bool activatePane) {
      lock (syncObject) {
        // The count is raised before the call is queued, so text that is waiting to be written is
        // already included.
        currentTotalOutputSize += text.Length;
      }
      if (SynchronizingObject != null && SynchronizingObject.InvokeRequired) {
        while (currentTotalOutputSize > MaxTotalOutputSize) {
          continue;
        }
        SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.OutputText, paneName, new object[] { text, activatePane } });
      }
      else
        OnOutputAction(OutputAction.OutputText, paneName, new object[] { text, activatePane });
    }

    public override void OutputErrorString(string paneName, string text, IError error) {
      if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
        SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.OutputError, paneName, new object[] { text, error } });
      else
        OnOutputAction(OutputAction.OutputError, paneName, new object[] { text, error });
    }

    public override void Clear(string paneName) {
      if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
        SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.Clear, paneName, null });
      else
        OnOutputAction(OutputAction.Clear, paneName, null);
    }

    public override void SetScroll(string paneName, bool enabled) {
      StudioOutputPane pane = GetPane(paneName) as StudioOutputPane;
      if (pane != null)
        pane.ToScroll = enabled;
    }

    public override void Unload() {
      if (outputDelayTimer != null) {
        outputDelayTimer.Dispose();
        outputDelayTimer = null;
        SaveUserSettings();
      }
      base.Unload();
    }

    internal IList<OutputPane> Panes {
      get { return sortedPanes; }
    }

    protected override void OnOutputAction(OutputAction action, string paneName, object[] args) {
      if (outputWindow == null) {
        if (action == OutputAction.OutputText)
          lock (syncObject) currentTotalOutputSize -= ((string)args[0]).Length;
        return;
      }
      switch (action) {
        case OutputAction.OutputError:
          InternalOutputErrorString(paneName, (string)args[0], (IError)args[1]);
          break;
        case OutputAction.OutputText:
          InternalOutputString(paneName, (string)args[0], (bool)args[1]);
          break;
        case OutputAction.SetActivePane:
          // An unknown name is reported through OnInvalidPane instead of being selected.
          if (GetPane(paneName) == null)
            OnInvalidPane(paneName);
          else
            SelectPane(paneName, false);
          break;
        case OutputAction.Clear:
          InternalClear(paneName);
          break;
        default:
          base.OnOutputAction(action, paneName, args);
          break;
      }
    }

    private void InternalClear(string paneName) {
      StudioOutputPane outputPane = (StudioOutputPane)panes[paneName];
      outputPane.Clear();
      OnUpdatePane();
    }

    private void InternalOutputErrorString(string paneName, string text, IError error) {
      int line = WriteToOutput(paneName, text);
      StudioOutputPane owner = (StudioOutputPane)panes[paneName];
      owner.Errors.Add(line, error);
      if (error.Category == ErrorCategory.Warning)
        Tracer.WriteWarningLine("Output: {0}", text);
      else
        Tracer.WriteErrorLine("Output: {0}", text);
      int length = error.Description.Length;
      for (int dpos = 0; dpos < length && line >= 0; dpos++) {
        dpos = error.Description.IndexOf("\n", dpos);
        if (dpos < 0) break;
        line--;
        owner.Errors.Add(line, error);
      }
      // Subscribes at most once. If no error list exists, later calls skip the subscription
      // because the handler field is already set.
      if (errorListEventHandler == null) {
        errorListEventHandler = new EventHandler<ErrorListEventArgs>(OnErrorsRemoved);
        if (ServiceManager.ErrorList != null)
          ServiceManager.ErrorList.ErrorsRemoved += errorListEventHandler;
      }
    }

    private void InternalOutputString(string paneName, string text, bool activatePane) {
      lock (syncObject) {
        Tracer.WriteInfoLine("Output: {0}", text);
        currentTotalOutputSize -= text.Length;
      }
      if (activatePane)
        SelectPane(paneName, false);
      WriteToOutput(paneName, text);
    }

    private void SelectPane(string paneName, bool force) {
      // Does nothing when there is no window or when the pane is already active.
      if (outputWindow == null || ActivePane == paneName) return;

      if (outputDelayTimer.Enabled)
        outputDelayTimer.Stop();

      // textBuffer belongs to the current active pane, so it must be flushed into that pane before
      // the switch; the timer is stopped first so it cannot flush again afterwards.
      FlushTextBuffer();
      activePane = (StudioOutputPane)panes[paneName];
      OnUpdatePane();
    }

    private void FlushTextBuffer() {
      // While the window control is not yet created, text stays in textBuffer.
      if (outputWindow == null || !outputWindow.IsControlCreated || activePane == null) return;

      if (textBuffer.Length > 0) {
        int bline = activePane.Text.Length;
        String str = null;
        if (bline == 0)
          str = MiscUtils.TrimStart(textBuffer, new char[] { '\r', '\n' });
        else
          str = textBuffer.ToString();
        activePane.Text.Append(str);

        // addToLog is true when a scrolling pane was trimmed or was empty. The listener then gets
        // null text with refresh set, and it is otherwise given only the appended string. Line is
        // the pane's newline count while scrolling, and -1 otherwise.
        bool addToLog = activePane.ToScroll && (CheckTextCapacity(activePane) || bline == 0);

        int linesCount = 0;
        for (int i = 0; i < activePane.Text.Length; i++) {
          if (activePane.Text[i] == '\n')
            linesCount++;
        }
        OnTextFlushed(activePane.Name, addToLog ? null : str, activePane.ToScroll ? linesCount : -1, addToLog);

        // Group panes keep their own ToScroll setting.
        if (!activePane.IsGroup)
          activePane.ToScroll = true;
        activePane.LinesCount = linesCount;
      }
      else
        OnTextFlushed(activePane.Name, String.Empty, activePane.LinesCount, false);

      textBuffer.Length = 0;
    }

    private int WriteToOutput(string paneName, string text) {
      StudioOutputPane pane = (StudioOutputPane)GetPane(paneName);
      if (pane == null) {
        OnInvalidPane(paneName);
        return -1;
      }
      // Text goes to textBuffer only for the active pane and only when the window control exists;
      // otherwise it is appended directly to pane.Text.
      bool addToTextBuffer = object.Equals(ActivePane, pane.Name) && outputWindow != null && outputWindow.IsControlCreated;
      StringBuilder buffer;
      if (addToTextBuffer)
        buffer = textBuffer;
      else
        buffer = pane.Text;

      int initialLineCount = pane.LinesCount;
      bool messageStartsWithNewLine = text.StartsWith(Environment.NewLine);
      bool execTimeTrackEnabled = (bool)ServiceManager.Options.GetValue("Shell", "ShowEventTime") && pane.ShowTime;
      // Adds a "-- time --" header line, with a newline before it when the pane is active or
      // already has text.
      if (execTimeTrackEnabled && !pane.IsGroup) {
        if (activePane == pane || pane.Text.Length > 0) {
          buffer.Append(Environment.NewLine);
          pane.LinesCount++;
        }

        buffer.Append("-- " + DateTime.Now.ToLongTimeString() + " --");
        pane.LinesCount++;

        if (!messageStartsWithNewLine)
          buffer.Append(Environment.NewLine);        
      }

      // Drops the message's leading newline when it is the first text in an empty pane and no time
      // header is written. The decrement offsets the count the loop below adds for that newline:
      // for "\r\nabc", LinesCount goes 0, -1, 0, 1, and the method returns 0.
      if (messageStartsWithNewLine && initialLineCount == 0
        && !execTimeTrackEnabled) {
        buffer.Append(text, Environment.NewLine.Length, text.Length - Environment.NewLine.Length);
        pane.LinesCount--;
      }
      else
        buffer.Append(text);
      
      int index = -1;
      while ((index = text.IndexOf('\n', index + 1)) > -1) pane.LinesCount++;

      pane.LinesCount++;
      buffer.Append(Environment.NewLine);

      if (addToTextBuffer) {
        if (pane.ToScroll) {
          int totalSize = pane.Text.Length + buffer.Length;
          // If the buffer alone is under the limit, the pane's text is moved in front of it and
          // trimmed together with it. Otherwise the old pane text and its errors are discarded. In
          // both cases pane.Text is emptied, since the result lives in the buffer.
          if (totalSize > MaxOutputSize) {
            if (buffer.Length < MaxOutputSize)
              buffer.Insert(0, pane.Text);
            else
              pane.Errors.Clear();
            int linesRemoved = CheckTextCapacity(pane, buffer);
            if (linesRemoved > 0)
              pane.LinesCount -= linesRemoved;
            this.activePane.Text.Length = 0;
            pane.CarriagePosition = new Point(-1, -1);
          }
        }
        // The timer starts only if it is not running, so a burst of writes is flushed 300 ms after
        // its first write and is not pushed back by later writes.
        if (!outputDelayTimer.Enabled)
          outputDelayTimer.Start();
      }
      else {
        if (pane.ToScroll) {
          CheckTextCapacity(pane);
          pane.CarriagePosition = new Point(-1, -1);
        }
        if (!pane.IsGroup)
          pane.ToScroll = true;
      }
      
      // Zero-based index of the last line that belongs to this message.
      return pane.LinesCount - 1;
    }

    private static bool CheckTextCapacity(StudioOutputPane targetPane) {
      // Returns true and lowers LinesCount when lines were trimmed.
      int linesRemoved = CheckTextCapacity(targetPane, targetPane.Text);
      if (linesRemoved > 0) {
        targetPane.LinesCount -= linesRemoved;
        return true;
      }
      return false;
    }

    private static int CheckTextCapacity(StudioOutputPane targetPane, StringBuilder text) {
      // Removes whole lines from the front until no more than MaxOutputSize / 2 characters remain;
      // for 1,200,000 characters, trimming stops once 524,288 or fewer are left. If no line break
      // is found, the whole text is removed.
      if (text.Length > MaxOutputSize) {
        int textLength = text.Length;
        int linePosition = -1;
        int linesRemoved = 0;
        do {
          linePosition = MiscUtils.IndexOf(text, linePosition == -1 ? 0 : linePosition, Environment.NewLine);
          if (linePosition == -1) linePosition = textLength;
          else linePosition += Environment.NewLine.Length;
          linesRemoved++;
        } while (textLength - linePosition > MaxOutputSize / 2);
        text.Remove(0, linePosition);
        if (targetPane.CanContainErrors)
          ChangeErrorsPositions(targetPane, linesRemoved);
        return linesRemoved;
      }
      return 0;
    }

    private static void ChangeErrorsPositions(StudioOutputPane targetPane, int removedLinesCount) {
      // Errors is rebuilt from a copy with every key lowered by the number of removed lines, and
      // keys that fall below zero are dropped; key 5 with 3 lines removed becomes 2.
      Dictionary<int, IError> errors = new Dictionary<int, IError>(targetPane.Errors);
      targetPane.Errors.Clear();
      foreach (KeyValuePair<int, IError> kvp in errors) {
        int line = kvp.Key - removedLinesCount;
        if (line < 0) continue;
        targetPane.Errors.Add(line, kvp.Value);
      }
    }
    
    private void OnErrorsRemoved(object sender, ErrorListEventArgs e) {
      foreach (string key in this.panes.Keys) {
        // Keys are collected first and removed afterwards, because a dictionary cannot be changed
        // while it is being enumerated.
        ArrayList removeErrors = new ArrayList();
        foreach (int errorKey in ((StudioOutputPane)this.panes[key]).Errors.Keys)
          if (e.Errors.Contains(((StudioOutputPane)this.panes[key]).Errors[errorKey]))
            removeErrors.Add(errorKey);
        foreach (int errorKey in removeErrors)
          ((StudioOutputPane)this.panes[key]).Errors.Remove(errorKey);
      }
    }

    private void outputDelayTimer_Elapsed(object sender, ElapsedEventArgs e) {
      FlushTextBuffer();
    }

  }

  /// <summary>
  /// Carries the TextFlushed data. Text is null when Refresh asks for the whole pane to be
  /// reloaded, and Line is -1 when the pane is not scrolling.
  /// </summary>
  public class OutputEventArgs : EventArgs {
    private string pane;
    private string text;
    private int line;
    private bool refresh;

    public OutputEventArgs(string pane, string text, int line, bool refresh) {
      this.pane = pane;
      this.text = text;
      this.line = line;
      this.refresh = refresh;
    }

    public string Pane {
      get {
        return pane;
      }
    }

    public string Text {
      get {
        return text;
      }
    }

    public int Line {
      get {
        return line;
      }
    }

    public bool Refresh {
      get {
        return refresh;
      }
    }
  }

}
