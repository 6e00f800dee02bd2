/*
 * Main window contract with a fixed COM GUID. Through IWin32Window it exposes a Handle, and
 * BarManager is typed as object. It adds docking containers, a tooltip, caption handling and
 * read-only window state.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
    [Guid("7553B534-9B95-4e47-A926-4EFEEEBE8DB1")]
    public interface IMainForm : IContainerControl, IWin32Window
    {
        bool IsHandleCreated { get; }
        bool IsDisposed { get; }
        object BarManager { get; }
        string CaptionBase { get; set; }
        ContainerControl DockingContainer { get; }
        Control DockingInnerControl { get; }
        Control DockingOuterControl { get; }
        ToolTip ToolTip { get; }
        bool Visible { get; }
        FormWindowState WindowState { get; }

        void Activate();
        void UpdateCaption();
    }
}
