namespace Devart.Shell
{
    /// Visibility state of a command bar with respect to the UI contexts.
    public enum Visibility
    {
        Never,
        Always,
        Hidden,
        Visible,
        VisibleByUIContext,
        vsVisibilityPermanent,
        vsVisibilityNoEligible,
        Normal = Visible
    }
}
