/*
 * Declares a public event handler delegate that receives a sender and EnabledAcceptEventArgs.
 */
namespace EntityDeveloper.EditorDialogs
{
    public delegate void EnabledCommitEventHandler(object sender, EnabledAcceptEventArgs args);
}
