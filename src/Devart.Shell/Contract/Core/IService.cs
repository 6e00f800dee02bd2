namespace Devart.Shell
{
    /// A shell service; Unload is called when the shell releases its services.
    public interface IService
    {
        void Unload();
    }
}
