using System.Globalization;

namespace Devart.Shell
{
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
