namespace Devart.Shell
{
    public enum TextEditorType
    {
        /// <summary>
        /// Values are ordinal, so inserting a member shifts the numbers of all members after it.
        /// </summary>
        Plain,
        RtfTextBox,
        CodeEditor,
        Hex,
        Text,
        Code,
        Regular,
        ReadOnly,
        DefaultEditor,
        VS,
        VSStandalone
    }
}
