namespace Devart.Shell.Wizards
{
    /// <summary>
    /// index is the clicked item's position in sender's Items.
    /// </summary>
    public delegate void ItemClickedHandler(WizardListBox sender, int index);
}
