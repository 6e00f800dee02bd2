namespace Devart.Shell
{
    public enum TextEditorType
    {
        Plain,
        RtfTextBox,
        CodeEditor,
        Hex
    }
}
