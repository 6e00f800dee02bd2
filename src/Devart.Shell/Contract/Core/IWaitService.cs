using System.Windows.Forms;

namespace Devart.Shell
{
    /// Shows a wait cursor; Start and Stop calls nest.
    [System.Runtime.InteropServices.Guid("90D00D2C-2A53-55C8-A090-32AF8093B5FE")]
    public interface IWaitService
    {
        Cursor DefaultWaitCursor { get; }
        void Start();
        void Start(Cursor waitCursor);
        void Stop();
    }
}
