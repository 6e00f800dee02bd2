namespace Devart.Shell
{
    /// Optional behaviour switched on by the program hosting the shell.
    public class ShellFeatures
    {
        public bool EnableSaveDialogFilterVSBehaviour;
        public bool ForceShowAtTaskBar;
        public bool EnableDuplicateMonikers;
        public bool SearchHiddenTextByDefault;
    }
}
