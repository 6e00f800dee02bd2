using System;

namespace EntityDeveloper
{
  public static class SolutionStructureProviderExtensions
  {
    // A .NET Core project references its framework assemblies from the Microsoft.NETCore.App
    // reference pack.
    public static bool IsNetCoreProject(this ISolutionStructureProvider provider)
    {
      string[] paths = provider.GetReferencedAssemblyPaths();
      if (paths == null)
        return false;
      foreach (string path in paths)
        if (path != null && path.IndexOf("Microsoft.NETCore.App", StringComparison.OrdinalIgnoreCase) >= 0)
          return true;
      return false;
    }
  }
}
