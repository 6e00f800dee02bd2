using System;

namespace Devart.Shell
{
    /// The shell's built-in web browser window.
    public interface IWebBrowserService
    {
        string Url { get; }
        void ShowBrowser();
        void Navigate(string url);
        void NavigateAndFind(string url, string textToFind);
        event EventHandler DocumentLoadComplete;
    }
}
