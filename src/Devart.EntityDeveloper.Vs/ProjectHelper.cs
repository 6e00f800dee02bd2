using System;
using EnvDTE;
using EntityDeveloper;

namespace Devart.Common.Vs
{
  // What the project system tells of a project's platform.
  internal static class ProjectHelper
  {
    // The kinds of the SDK-style (CPS) C# and Visual Basic projects: they target by framework moniker.
    private static readonly string[] SdkProjectKinds = { "{9A19103F-16F7-4668-BE54-9A1E7A4F7556}", "{778DAE3C-4631-46EA-AA77-85C1314464D9}" };

    public static bool SupportNetTargeting(Project project)
    {
      return Array.Exists(SdkProjectKinds, k => string.Equals(k, project.Kind, StringComparison.OrdinalIgnoreCase));
    }

    // The framework named by the project's moniker (".NETCoreApp,Version=v8.0", ".NETFramework,Version=v4.8");
    // false when the project has none or it names another platform.
    public static bool TryGetTargetFramework(Project project, out TargetFramework targetFramework)
    {
      targetFramework = TargetFramework.Default;
      string moniker = ReadProperty(project, "TargetFrameworkMoniker");
      if (string.IsNullOrEmpty(moniker))
        return false;
      string[] parts = moniker.Split(',');
      int at = moniker.IndexOf("Version=v", StringComparison.OrdinalIgnoreCase);
      Version version;
      if (at < 0 || !Version.TryParse(moniker.Substring(at + 9), out version))
        return false;
      switch (parts[0].Trim().ToUpperInvariant())
      {
        case ".NETCOREAPP":
          if (version.Major >= 8) targetFramework = TargetFramework.Net8;
          else if (version.Major == 7) targetFramework = TargetFramework.Net7;
          else if (version.Major == 6) targetFramework = TargetFramework.Net6;
          else if (version.Major == 5) targetFramework = TargetFramework.Net5;
          else if (version.Major == 3) targetFramework = TargetFramework.NetCore30;
          else if (version >= new Version(2, 1)) targetFramework = TargetFramework.NetCore21;
          else if (version.Major == 2) targetFramework = TargetFramework.NetCore20;
          else targetFramework = TargetFramework.NetCore10;
          return true;
        case ".NETFRAMEWORK":
          if (version >= new Version(4, 8)) targetFramework = TargetFramework.NetFramework4_8;
          else if (version >= new Version(4, 6)) targetFramework = TargetFramework.Framework4_6;
          else if (version >= new Version(4, 5, 1)) targetFramework = TargetFramework.NetFramework451;
          else if (version >= new Version(4, 5)) targetFramework = TargetFramework.Net45;
          else if (version >= new Version(4, 0)) targetFramework = TargetFramework.Net40;
          else targetFramework = TargetFramework.Net35;
          return true;
        default:
          return false;
      }
    }

    public static bool IsWindowsStoreProject(Project project)
    {
      return string.Equals(ReadProperty(project, "TargetPlatformIdentifier"), "UAP", StringComparison.OrdinalIgnoreCase)
        || string.Equals(ReadProperty(project, "TargetPlatformIdentifier"), "Windows", StringComparison.OrdinalIgnoreCase);
    }

    private static string ReadProperty(Project project, string name)
    {
      try
      {
        EnvDTE.Property property = project.Properties.Item(name);
        return property != null ? property.Value as string : null;
      }
      catch (ArgumentException)
      {
        return null;
      }
    }
  }
}
