namespace Devart.Shell
{
    /// Optional behaviour switched on by the program hosting the shell.
    // The features the hosted shell asks about.
    public interface IShellFeatures
    {
        bool ProjectSupport { get; }
    }

    public class ShellFeatures : IShellFeatures
    {
        // Projects (solution items, the project manager and object view) are handled by the shell.
        public bool ProjectSupport { get; set; }
        public bool EnableSaveDialogFilterVSBehaviour;
        public bool ForceShowAtTaskBar;
        public bool EnableDuplicateMonikers;
        public bool SearchHiddenTextByDefault;
        public bool FindReplace = true;
        public bool DocumentOutline = true;
        public bool OutputWindow = true;
        public bool ErrorList = true;
        public bool PropertyBrowser = true;
        public bool SettingsManagment = true;
        public bool OptionsWindow = true;
    }
}
