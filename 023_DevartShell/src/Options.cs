/*
 * Option key names. Values are read with ServiceManager.Options.GetValue using a group from
 * OptionGroups and a key from here, as UnexpectedError does with Shell and TraceLevel. The string
 * value is the key, not the member name.
 */
namespace Devart.Shell
{
    internal static class Options
    {
        /// <summary>
        /// Text editor keys for display, indentation, tabs, colours and completion run from here
        /// down to CommittedBySpace.
        /// </summary>
        public const string ShowLineNumbers = "ShowLineNumbers";
        public const string ShowWhiteSpaces = "ShowWhiteSpaces";
        public const string WordWrap = "WordWrap";
        public const string ShowIndicatorMargin = "ShowIndicatorMargin";
        public const string ShowVScroll = "ShowVScroll";
        public const string ShowHScroll = "ShowHScroll";
        public const string AllowNavigationBar = "AllowNavigationBar";
        public const string ShowNavigationBar = "ShowNavigationBar";
        public const string HideNavigationBarIfEmpty = "HideNavigationBarIfEmpty";
        public const string IndentStyle = "IndentStyle";
        public const string IndentSize = "IndentSize";
        public const string TabSize = "TabSize";
        public const string VirtualWhitespace = "VirtualWhitespace";
        public const string KeepTabs = "KeepTabs";
        /// <summary>
        /// The member name and value differ: the key is "FontColorsOptions", so renaming
        /// TextElements leaves the stored key unchanged.
        /// </summary>
        public const string TextElements = "FontColorsOptions";
        public const string BracketMatching = "BracketMatching";
        public const string AutoListMembers = "AutoListMembers";
        public const string ShowAfterFirstCharTyped = "ShowAfterFirstCharTyped";
        public const string ShowParameterInfo = "ShowParameterInfo";
        public const string ShowQuickInfo = "ShowQuickInfo";
        public const string BreakAfterCommit = "BreakAfterCommit";
        public const string CommittedBySpace = "CommittedBySpace";
        public const string PrintTextHeader = "PrintTextHeader";
        public const string PrintLineNumbers = "PrintLinenumbers";
        public const string PrintWhitespace = "PrintWhitespace";
        /// <summary>
        /// Shell-wide keys follow, covering recent items, splash, update checks and product login.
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
        public const string ShowStatusBar = "ShowStatusBar";
        public const string ActiveShortcutScheme = "ActiveShortcutScheme";
        public const string ShowEventTime = "ShowEventTime";
        public const string WindowMenuItemsCount = "WindowMenuItemsCount";
        public const string UseEncodingFileDialog = "UseEncodingFileDialog";
        public const string DefaultHelpType = "DefaultHelpType";
        public const string VisualStyle = "VisualStyle";
        /// <summary>
        /// Read by UnexpectedError.GetAttachment and cast to System.Diagnostics.TraceLevel. When
        /// the value is Off, no log is attached to error reports.
        /// </summary>
        public const string TraceLevel = "TraceLevel";
    }
}
