using System.Windows.Forms;

namespace Devart.Shell
{
    /// Shows a wait cursor; Start and Stop calls nest.
    public interface IWaitService
    {
        Cursor DefaultWaitCursor { get; }
        void Start();
        void Start(Cursor waitCursor);
        void Stop();
    }
}
