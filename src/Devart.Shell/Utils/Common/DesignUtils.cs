using System;
using System.IO;
using Microsoft.Win32;

namespace Devart.Common.Design
{
  // What the registry tells about the installed Visual Studio and its help library.
  public static class DesignUtils
  {
    // The newest installed Visual Studio: the highest version key with an InstallDir.
    public static VsVersion GetVisualStudioVersion()
    {
      string[] keys = { "14.0", "12.0", "11.0", "10.0", "9.0" };
      VsVersion[] versions = { VsVersion.Vs2015, VsVersion.Vs2013, VsVersion.Vs2012, VsVersion.Vs2010, VsVersion.Vs2008 };
      for (int i = 0; i < keys.Length; i++)
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + keys[i]))
          if (key != null && key.GetValue("InstallDir") != null)
            return versions[i];
      return VsVersion.Unknown;
    }

    // Whether the Help Viewer catalog of that Visual Studio holds a book of that title in that
    // collection: some manifest file of the catalog names both.
    public static bool CheckHelpBookInstalled(VsVersion version, string collectionName, string bookTitle)
    {
      string viewer, catalog;
      switch (version)
      {
        case VsVersion.Vs2012: viewer = "v2.0"; catalog = "VisualStudio11"; break;
        case VsVersion.Vs2013: viewer = "v2.1"; catalog = "VisualStudio12"; break;
        case VsVersion.Vs2015: viewer = "v2.2"; catalog = "VisualStudio14"; break;
        default: return false;
      }
      string location;
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Help\" + viewer + @"\Catalogs\" + catalog))
        location = key == null ? null : key.GetValue("LocationPath") as string;
      if (string.IsNullOrEmpty(location) || !Directory.Exists(location))
        return false;
      try
      {
        foreach (string file in Directory.GetFiles(location, "*.xml", SearchOption.AllDirectories))
        {
          string text = File.ReadAllText(file);
          if (text.IndexOf(bookTitle, StringComparison.OrdinalIgnoreCase) >= 0
            && text.IndexOf(collectionName, StringComparison.OrdinalIgnoreCase) >= 0)
            return true;
        }
      }
      catch (IOException) { }
      catch (UnauthorizedAccessException) { }
      return false;
    }
  }
}
