/*
 * Declares a settings page contract that takes a ContextModel through Init and exposes
 * AcceptChanges.
 */
namespace EntityDeveloper.EditorDialogs.ModelSettings
{
    public interface IModelSettingsPage
    {
        void Init(ContextModel model);
        void AcceptChanges();
    }
}
