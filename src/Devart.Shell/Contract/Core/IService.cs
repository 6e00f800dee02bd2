namespace Devart.Shell
{
    /// A shell service; Unload is called when the shell releases its services.
    [System.Runtime.InteropServices.Guid("A34AF4FF-70C9-59B7-A533-9A1B77F15B22")]
    public interface IService
    {
        void Unload();
    }
}
