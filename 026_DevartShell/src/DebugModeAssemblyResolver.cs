/*
 * Lets the runtime find a fixed set of shell and UI assemblies in one build directory when normal
 * probing fails. Initialize hooks AssemblyResolve on the current AppDomain and registers each file
 * path. AddAssemblyFile maps an upper-cased simple name to a path. The handler matches a requested
 * assembly's simple name against that map and loads the file if it exists.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections;

namespace Devart.Shell
{
  // In debug mode when the project is loaded from a wrong location all dependences is loaded wrongly too
  // and VS shows that TE package is plain text. To avoid that there is handled AssemblyResolve
  internal static class DebugModeAssemblyResolver
  {
    public static void Initialize()
    {
      // The handler reads assemblyPaths only when the runtime fails to find an assembly, so the
      // paths added below are normally in place before any lookup needs them.
      AppDomain.CurrentDomain.AssemblyResolve +=
        new ResolveEventHandler(CurrentDomain_AssemblyResolve);

      // The code below will be generated automatically
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "AutomatedQA.script.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "AutomatedQA.TestComplete.CSConnectedApp.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Ole.UndoManager.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.CommonRes.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.Controls.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.Interfaces.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.Projects.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.TextEditor.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.TextEditor.Interfaces.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.Utils.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.Shell.Wizard.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "BrilaBex.Browser.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "BrilaBex.Help.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XBars.v9.3.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XData.v9.3.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XEditors.v9.3.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XGrid.v9.3.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XPrinting.v9.3.dll"));
      AddAssemblyFile(Path.Combine(@"D:\Projects\Contra\Shared\NetShell\1.00\Bin", "Devart.XUtils.v9.3.dll"));
    }

    /// <summary>
    /// Key is the upper-cased file name without extension; value is the full path as given.
    /// </summary>
    static Hashtable assemblyPaths = new Hashtable();

    public static void AddAssemblyFile(string assemblyFilePath)
    {
      // Invariant upper-casing makes lookups case-insensitive and independent of the current
      // culture; a path ending in Devart.Shell.Utils.dll gives the key DEVART.SHELL.UTILS.
      string assemblyName = Path.GetFileNameWithoutExtension(assemblyFilePath).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
      // The first path registered for a name wins; later ones for the same name are ignored
      // instead of throwing on a duplicate key.
      if (!assemblyPaths.Contains(assemblyName))
        assemblyPaths.Add(assemblyName, assemblyFilePath);
    }

    static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      string name = args.Name;
      // Keeps only the simple name before the first comma, dropping the version, culture and key
      // token parts; a name with no comma, or one starting with a comma, is used whole.
      int offset = name.IndexOf(',');
      if (offset > 0)
        name = name.Substring(0, offset);

      // Uses the same invariant upper-casing as AddAssemblyFile so the keys match; an unregistered
      // name gives null.
      string assemblyPath = assemblyPaths[name.ToUpper(System.Globalization.CultureInfo.InvariantCulture)] as string;
      if (assemblyPath != null)
      {
        try
        {
          // Load errors are swallowed, so a missing or unloadable file ends in the same null
          // result as an unknown name.
          if (File.Exists(assemblyPath))
            return Assembly.LoadFrom(assemblyPath);
        }
        catch
        {
        }
      }

      // Null tells the runtime this handler could not supply the assembly.
      return null;
    }
  }
}
