namespace Devart.Shell
{
    /// Visibility state of a tool window with respect to the UI contexts. Always and Never are the
    /// forced states (a window a UI context keeps shown, or keeps from showing), which a saved
    /// layout keeps over the live state; a window shown or hidden by the user or by its context has
    /// none (Hidden, Visible and PerContext are Auto), so the layout saves it as it is.
    public enum WindowVisibility
    {
        Auto,
        Never,
        Always,
        Hidden = Auto,
        Visible = Auto,
        PerContext = Auto,
        vsVisibilityPermanent = Always,
        vsVisibilityNoEligible = Never
    }
}
