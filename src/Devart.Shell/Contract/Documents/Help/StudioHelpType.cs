namespace Devart.Shell
{
    public enum StudioHelpType
    {
        /// <summary>
        /// Unspecified is 0, the default when no help type is set.
        /// </summary>
        Unspecified,
        HtmlHelp,
        HxHelp
    }
}
