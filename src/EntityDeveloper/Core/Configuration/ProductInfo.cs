using System.Configuration;

namespace EntityDeveloper
{
  public static class ProductInfo
  {
    // The registry key under which the installed providers and tools are registered.
    public static string InstalledProductsNet2RegKey
    {
      get
      {
        if (StartupInfo.Is64Bit)
          return @"SOFTWARE\WOW6432Node\Devart\Installed Products\dotConnect\Net2\";
        return @"SOFTWARE\Devart\Installed Products\dotConnect\Net2\";
      }
    }

    // The program's own configuration file (EntityDeveloper.exe.config next to the program).
    public static System.Configuration.Configuration OpenConfiguration()
    {
      return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
    }
  }
}
