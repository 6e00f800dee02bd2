using System;

namespace EntityDeveloper.NetShell
{
    // Ids of the tool windows the designer shows: the shell's Find Results and Start Page (same ids as
    // the shell's) and the designer's own windows, registered under Tool Windows by EntityDeveloperModule.
    internal static class ToolWindows
    {
        public static readonly Guid StartPage = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
        public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
        public static readonly Guid PropertyBrowser = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
        public static readonly Guid ModelExplorer = new Guid("{5C0E2B91-7A4D-4E36-8B1F-D92A6C3E7F05}");
        public static readonly Guid DatabaseExplorer = new Guid("{A7D31F60-9B2E-4C85-B4A0-3E6F1D8C2B97}");
        public static readonly Guid DiagramOverview = new Guid("{E2F84C17-5D3A-49B6-9C0E-8A1B7F4D6E23}");
        public static readonly Guid ModelFind = new Guid("{1B6D9E34-C82F-4A57-A3E1-6F0C5D2B8A49}");
    }
}
