namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("68A65A06-2FBE-59C3-B1B3-33BB66ABC715")]
    public interface IDebuggerService
    {
        /// <summary>
        /// True while a debug session exists.
        /// </summary>
        bool HasDebugSession { get; }
    }
}
