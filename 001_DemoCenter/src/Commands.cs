using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace DemoCenter
{
    /// <summary>
    /// Command definitions only, with no handlers or key gestures, so a command stays disabled
    /// until a CommandBinding for it is in the element tree.
    /// </summary>
    public static class Commands
    {
        public static RoutedCommand ShowConnectionPage = new RoutedCommand("Show Connection Page", typeof(Commands));
        public static RoutedCommand ShowHomePage = new RoutedCommand("Show Home Page", typeof(Commands));
        public static RoutedCommand ShowSqlPage = new RoutedCommand("Show SQL Page", typeof(Commands));
        public static RoutedCommand ShowEfPage = new RoutedCommand("Show EF Page", typeof(Commands));
        public static RoutedCommand ShowCachePage = new RoutedCommand("Show Cache Page", typeof(Commands));

        public static RoutedCommand ExecuteSQL = new RoutedCommand("Execute SQL", typeof(Commands));

        /// <summary>
        /// This is a separate command from ShowHomePage, so a binding for one does not handle the
        /// other.
        /// </summary>
        public static RoutedCommand HomePage = new RoutedCommand("Home Page", typeof(Commands));
        public static RoutedCommand SupportPage = new RoutedCommand("Support Page", typeof(Commands));
        public static RoutedCommand ShowHelp = new RoutedCommand("Show Help", typeof(Commands));
    }
}
