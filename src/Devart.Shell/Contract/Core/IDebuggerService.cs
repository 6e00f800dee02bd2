namespace Devart.Shell
{
    public interface IDebuggerService
    {
        bool HasDebugSession { get; }
    }
}
