namespace Devart.Shell
{
    /// A window content that fills the status bar while it is active.
    public interface IStatusBarUser
    {
        bool UseStatusBar { get; }
        void SetInfo();
    }
}
