/*
 * String keys for shell settings, each value spelled exactly like its field name. Blank lines
 * separate the startup and product keys, the display and behavior keys, the visual style key and
 * the trace level key.
 */
namespace Devart.Shell
{
    internal static partial class Options
    {
        /// <summary>
        /// Startup, update-check and product account keys follow. ProductUserLogin and
        /// ProductUserPassword are only key names, not stored values.
        /// </summary>
        public const string MruItemsCount = "MruItemsCount";
        public const string ShowSplash = "ShowSplash";
        public const string CheckUpdatesOnStartup = "CheckUpdatesOnStartup";
        public const string LastCheckUpdates = "LastCheckUpdates";
        public const string ProductUserLogin = "ProductUserLogin";
        public const string ProductUserPassword = "ProductUserPassword";
        public const string ProductSaveLoginInfo = "ProductSaveLoginInfo";
        public const string ProductSaveInstallation = "ProductSaveInstallation";
        public const string ProductJustDownload = "ProductJustDownload";
        public const string ProductUpdatePath = "ProductUpdatePath";
        public const string DownloadedProductVersion = "DownloadedProductVersion";
        public const string IsRegisteredProduct = "IsRegisteredProduct";
        public const string ProductUpdateFolder = "ProductUpdateFolder";
        public const string CanAutoUpdate = "CanAutoUpdate";

        /// <summary>
        /// Status bar, shortcut scheme, event time, window menu count, encoding dialog and help
        /// type keys.
        /// </summary>
        public const string ShowStatusBar = "ShowStatusBar";
        public const string ActiveShortcutScheme = "ActiveShortcutScheme";
        public const string ShowEventTime = "ShowEventTime";
        public const string WindowMenuItemsCount = "WindowMenuItemsCount";
        public const string UseEncodingFileDialog = "UseEncodingFileDialog";
        public const string DefaultHelpType = "DefaultHelpType";

        /// <summary>
        /// VisualStyle and TraceLevel each stand alone, and both keep the same name-equals-value
        /// pattern.
        /// </summary>
        public const string VisualStyle = "VisualStyle";

        public const string TraceLevel = "TraceLevel";
    }
}
