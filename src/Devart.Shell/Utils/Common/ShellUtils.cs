using System;
using System.Diagnostics;

namespace Devart.Common
{
  // Runs a command line (a program, quoted when its path has spaces, then its arguments).
  public static class ShellUtils
  {
    public enum AppWinStyle
    {
      Hide,
      NormalFocus,
      MinimizedFocus,
      MaximizedFocus,
      NormalNoFocus,
      MinimizedNoFocus
    }

    // Starts the command line in a window of the given style. With wait, waits up to timeout
    // milliseconds (-1: no limit); answers 0 when the program ended within that time, else its
    // process id.
    public static int Shell(string commandLine, AppWinStyle style, bool wait, int timeout)
    {
      string line = (commandLine ?? string.Empty).Trim();
      string program, arguments;
      if (line.StartsWith("\""))
      {
        int end = line.IndexOf('"', 1);
        program = end < 0 ? line.Substring(1) : line.Substring(1, end - 1);
        arguments = end < 0 ? string.Empty : line.Substring(end + 1).TrimStart();
      }
      else
      {
        int space = line.IndexOf(' ');
        program = space < 0 ? line : line.Substring(0, space);
        arguments = space < 0 ? string.Empty : line.Substring(space + 1).TrimStart();
      }
      ProcessStartInfo info = new ProcessStartInfo(program, arguments);
      info.UseShellExecute = false;
      switch (style)
      {
        case AppWinStyle.Hide: info.WindowStyle = ProcessWindowStyle.Hidden; info.CreateNoWindow = true; break;
        case AppWinStyle.MinimizedFocus:
        case AppWinStyle.MinimizedNoFocus: info.WindowStyle = ProcessWindowStyle.Minimized; break;
        case AppWinStyle.MaximizedFocus: info.WindowStyle = ProcessWindowStyle.Maximized; break;
        default: info.WindowStyle = ProcessWindowStyle.Normal; break;
      }
      using (Process process = Process.Start(info))
      {
        if (process == null)
          return 0;
        if (wait && process.WaitForExit(timeout))
          return 0;
        return process.Id;
      }
    }
  }
}
