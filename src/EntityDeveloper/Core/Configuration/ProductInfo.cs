using System.Configuration;

namespace EntityDeveloper
{
  public static class ProductInfo
  {
    // The program's own configuration file (EntityDeveloper.exe.config next to the program).
    public static System.Configuration.Configuration OpenConfiguration()
    {
      return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
    }
  }
}
