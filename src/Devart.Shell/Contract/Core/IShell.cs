using System.Globalization;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.Shell finds this service by this GUID through Type.GUID, so it must match the
    /// id the service was registered under.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F3A9ACC6-028F-5A5F-BA92-4B3962E1444E")]
    public interface IShell
    {
        string ApplicationName { get; }
        string ConfigFolder { get; }
        string RegistryRoot { get; }
        IdeType IdeType { get; }
        CultureInfo LocaleInfo { get; }
        IProductInfo ProductInfo { get; }
        ShellInitParameters InitParameters { get; }
        event IdeClosingEventHandler IdeClosing;
        event ModulesUnloadingEventHandler ModulesUnloading;
    }
}
