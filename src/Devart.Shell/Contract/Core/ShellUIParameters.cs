namespace Devart.Shell
{
    /// How the hosting program wants parts of the shell's user interface shown.
    public class ShellUIParameters
    {
        /// True: the File menu's new-file command reads "New File..."; false: "New...".
        public bool MenuFileNew;
    }
}
