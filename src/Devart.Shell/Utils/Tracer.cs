using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Devart.Shell.Utils
{
  // Writes the shell's trace (sections with timing, info, warnings, errors, exceptions) to
  // System.Diagnostics.Trace; the first write adds a listener for the log file at LogFilePath.
  public static class Tracer
  {
    private static readonly object sync = new object();
    /// <summary>
    /// Open sections by token, each holding its name and a running stopwatch.
    /// </summary>
    private static readonly Dictionary<int, KeyValuePair<string, Stopwatch>> sections = new Dictionary<int, KeyValuePair<string, Stopwatch>>();
    private static int lastToken;
    private static TextWriterTraceListener logListener;
    private static string logFilePath;

    public static string LogFilePath
    {
      get
      {
        // Worked out once from the process's main module and not locked; two threads at once would
        // compute the same value.
        if (logFilePath == null)
        {
          string name = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
          logFilePath = Path.Combine(Path.GetTempPath(), name + ".log");
        }
        return logFilePath;
      }
    }

    private static void Write(string kind, string text)
    {
      lock (sync)
      {
        // On a file that cannot be opened, the exception is swallowed and the line goes only to
        // the other listeners. logListener stays null, so the next write tries again.
        if (logListener == null)
        {
          try
          {
            // false overwrites the file on each open. AutoFlush gets every line to disk even if
            // the process ends abruptly.
            logListener = new TextWriterTraceListener(new StreamWriter(LogFilePath, false) { AutoFlush = true }, "ShellLog");
            Trace.Listeners.Add(logListener);
          }
          catch (IOException) { }
          catch (UnauthorizedAccessException) { }
        }
        // Local time to the millisecond, managed thread id, kind, then text.
        Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} [{1}] {2}: {3}",
          DateTime.Now, Thread.CurrentThread.ManagedThreadId, kind, text));
      }
    }

    private static int Start(string kind, string name)
    {
      lock (sync)
      {
        // Tokens start at 1, so 0 never names a section. Write takes the same lock again, which is
        // allowed for the thread already holding it.
        int token = ++lastToken;
        sections[token] = new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew());
        Write(kind, name);
        return token;
      }
    }

    private static void Stop(string kind, int token)
    {
      lock (sync)
      {
        KeyValuePair<string, Stopwatch> section;
        // An unknown or already closed token is ignored, so calling Leave or End twice writes one
        // line.
        if (!sections.TryGetValue(token, out section))
          return;
        sections.Remove(token);
        // Example: "Load (125 ms)".
        Write(kind, string.Format(CultureInfo.InvariantCulture, "{0} ({1} ms)", section.Key, section.Value.ElapsedMilliseconds));
      }
    }

    public static int Enter(string name) { return Start("Enter", name); }

    public static void Leave(int token) { Stop("Leave", token); }

    public static int Begin(string name) { return Start("Begin", name); }

    public static void End(int token) { Stop("End", token); }

    // Marks the start of a program run in the log.
    public static void WriteStartLine() { Write("Start", Process.GetCurrentProcess().MainModule.FileName + " " + Environment.Version); }

    public static void WriteLine(string text) { Write("Info", text); }

    public static void WriteInfoLine(string text) { Write("Info", text); }

    public static void WriteInfoLine(string format, params object[] args) { Write("Info", string.Format(CultureInfo.InvariantCulture, format, args)); }

    public static void WriteWarningLine(string text) { Write("Warning", text); }

    public static void WriteWarningLine(string format, params object[] args) { Write("Warning", string.Format(CultureInfo.InvariantCulture, format, args)); }

    public static void WriteErrorLine(string text) { Write("Error", text); }

    public static void WriteErrorLine(string format, params object[] args) { Write("Error", string.Format(CultureInfo.InvariantCulture, format, args)); }

    public static void WriteException(Exception ex)
    {
      if (ex != null)
        Write("Exception", ex.ToString());
    }

    /// <summary>
    /// A write after Close opens the file again and overwrites the earlier log.
    /// </summary>
    public static void Close()
    {
      lock (sync)
      {
        if (logListener == null)
          return;
        Trace.Listeners.Remove(logListener);
        logListener.Flush();
        logListener.Close();
        logListener = null;
      }
    }
  }
}
