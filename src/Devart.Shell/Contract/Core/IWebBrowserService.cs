using System;

namespace Devart.Shell
{
    /// The shell's built-in web browser window.
    [System.Runtime.InteropServices.Guid("9C11EB1D-D3BD-53E9-B80D-6D399DCD3D97")]
    public interface IWebBrowserService
    {
        string Url { get; }
        void ShowBrowser();
        void Navigate(string url);
        void NavigateAndFind(string url, string textToFind);
        event EventHandler DocumentLoadComplete;
    }
}
