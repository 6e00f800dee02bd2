using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Win32;

namespace Devart.Shell.Vs
{
  // The IDE's settings export and import of the hosted shell: the categories are registered under the IDE's
  // local registry root (RegistryKeyPath); each is written and read by the module (or option service) owning it.
  internal static class VsUserSettingsManager
  {
    public static string RegistryKeyPath;

    public static void ExportSettings(string categoryId, XmlTextWriter writer)
    {
      foreach (UserSettingInfo info in GetSettings(categoryId))
      {
        IUserSettings controller = GetController(info.ModuleId);
        if (controller != null)
          controller.ExportSettings(info.Category, writer);
      }
    }

    public static void ImportSettings(string categoryId, XmlTextReader reader)
    {
      foreach (UserSettingInfo info in GetSettings(categoryId))
      {
        IUserSettings controller = GetController(info.ModuleId);
        if (controller != null)
          controller.ImportSettings(info.Category, reader);
      }
    }

    // The categories registered under the category id's key.
    private static List<UserSettingInfo> GetSettings(string categoryId)
    {
      if (string.IsNullOrEmpty(RegistryKeyPath))
        return new List<UserSettingInfo>();
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath + @"\" + categoryId, false))
        return key == null ? new List<UserSettingInfo>() : UserSettingsManager.GetSettingsFromRegistry(key);
    }

    private static IUserSettings GetController(Guid moduleId)
    {
      if (moduleId == Guid.Empty)
        return ServiceManager.Options as IUserSettings;
      return ServiceManager.Modules.LoadModule(moduleId) as IUserSettings;
    }
  }
}
