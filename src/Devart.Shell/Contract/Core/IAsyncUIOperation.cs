using System.Drawing;

namespace Devart.Shell
{
    /// An async operation that shows its state in the status bar; the highest priority wins.
    public interface IAsyncUIOperation : IAsyncOperation
    {
        int UIPriority { get; }
        string StatusText { get; }
        Bitmap Animation { get; }
        event StatusTextChangedEventHandler StatusTextChanged;
    }
}
