namespace Devart.Shell
{
    /// A background operation registered with the async operation service.
    public interface IAsyncOperation
    {
        string Name { get; }
        bool IsDone { get; }
        void Cancel();
    }
}
