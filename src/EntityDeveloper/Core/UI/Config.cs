using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper
{
  // Application-wide settings the designer's dialogs show; the full name is the running shell's application name.
  public static class Config
  {
    public static string ApplicationFullName
    {
      get
      {
        IShell shell = ServiceManager.TryGetService<IShell>();
        return shell != null && !string.IsNullOrEmpty(shell.ApplicationName) ? shell.ApplicationName : Application.ProductName;
      }
    }
  }
}
