/*
 * Works out which host tool is running by mapping the lower-cased current process name to a
 * ToolKind, and caches the result in a static field. GetCurrent runs detection on the first call
 * and again on any later call while the field still equals default(ToolKind). For the dotnet host,
 * it refines the result by the entry assembly name.
 */
using System;
using System.Data.Common;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Provides access to context of execution of the current application.
  /// </summary>
  internal static class ToolDetector
  {
    private static ToolKind current;

    /// <summary>Gets the application context.</summary>
    public static ToolKind GetCurrent()
    {
      if (current == default(ToolKind))
      {
        Detect();
      }

      return current;
    }

    private static void Detect()
    {
      string processName;

      try
      {
        // Any failure while reading the process name yields Unavailable.
        processName = GetProcessName();
      } catch (Exception)
      {
        current = ToolKind.Unavailable;
        return;
      }

      switch (processName)
      {
        case "devenv":
        case "entitydeveloper":
        case "entitydeveloper.vshost":
          current = ToolKind.VisualStudio;
          break;
        case "edmgen":
        case "edmgen2":
          current = ToolKind.EdmGen;
          break;
        case "migrate":
        case "ef6":
          current = ToolKind.Migrate;
          break;

        case "dotnet":
          // DotNet is set first, so it stays the result if the entry assembly lookup throws or
          // returns another name.
          current = ToolKind.DotNet;

          try
          {
            string entryAssemblyName = GetEntryAssemblyName();
            // Unlike the process name, this comparison is case-sensitive and not lower-cased.
            if (entryAssemblyName == "ef")
            {
              current = ToolKind.DotNetEf;
            } else if (entryAssemblyName == "ef6")
            {
              current = ToolKind.DotNetEf6;
            }
          } catch {}
          break;

        default:
          current = ToolKind.Unknown;
          break;
      }
    }

    private static string GetProcessName()
    {
      System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
      string prcs = process.ProcessName;
      // When ProcessName is empty, the main module's file name without its extension is used. Both
      // paths lower-case with the invariant culture so the case labels match.
      if (string.IsNullOrEmpty(prcs))
      {
        prcs = System.IO.Path.GetFileNameWithoutExtension(process.MainModule.FileName).ToLowerInvariant();
      } else
      {
        prcs = prcs.ToLowerInvariant();
      }

      return prcs;
    }

    private static string GetEntryAssemblyName()
    {
      return System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
    }
  }
}
