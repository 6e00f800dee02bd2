namespace Devart.Shell.Wizards
{
    public interface IWizardPage
    {
        string Id { get; }
        string Caption { get; }
        string Description { get; }
        string HelpKeyword { get; }
        /// <summary>
        /// LoadState and SaveState move the page's state into and out of the page.
        /// </summary>
        void LoadState();
        void SaveState();
    }
}
