namespace Devart.Shell
{
    /// Visibility state of a tool window with respect to the UI contexts.
    public enum WindowVisibility
    {
        Auto,
        Never,
        Always,
        Hidden,
        Visible,
        PerContext,
        vsVisibilityPermanent,
        vsVisibilityNoEligible
    }
}
