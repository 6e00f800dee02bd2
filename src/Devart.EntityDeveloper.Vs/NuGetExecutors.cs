using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace Devart.EntityDeveloper.Vs
{
  using EntityDeveloper = global::EntityDeveloper;

  // Installs packages through the Package Manager Console of Visual Studio: one Install-Package a package
  // chosen for installing.
  internal static class NuGetNewExecutor
  {
    public static void InstallPackage(DTE dte, List<EntityDeveloper.AssemblyItem> packages, string targetProject, string rootName)
    {
      foreach (EntityDeveloper.AssemblyItem package in packages.Where(p => p.Enabled))
        dte.ExecuteCommand("View.PackageManagerConsole", GetCommand(package, targetProject));
    }

    internal static string GetCommand(EntityDeveloper.AssemblyItem package, string targetProject)
    {
      string command = "Install-Package " + package.AssemblyName;
      if (!string.IsNullOrEmpty(package.Version))
        command += " -Version " + package.Version;
      if (!string.IsNullOrEmpty(package.Source))
        command += " -Source \"" + package.Source + "\"";
      return command + " -ProjectName \"" + targetProject + "\"";
    }
  }

  // The same for the older Visual Studio versions, whose automation object the package finds by itself.
  internal static class NuGetOldExecutor
  {
    public static void InstallPackage(List<EntityDeveloper.AssemblyItem> packages, string targetProject)
    {
      DTE dte = (DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE));
      foreach (EntityDeveloper.AssemblyItem package in packages.Where(p => p.Enabled))
        dte.ExecuteCommand("View.PackageManagerConsole", NuGetNewExecutor.GetCommand(package, targetProject));
    }
  }
}
