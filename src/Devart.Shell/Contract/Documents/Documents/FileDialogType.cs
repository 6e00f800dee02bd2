namespace Devart.Shell
{
    public enum FileDialogType
    {
        OpenFile,
        SaveFile
    }
}
