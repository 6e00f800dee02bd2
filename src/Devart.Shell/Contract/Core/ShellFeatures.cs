namespace Devart.Shell
{
    /// Optional behaviour switched on by the program hosting the shell.
    public class ShellFeatures
    {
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
