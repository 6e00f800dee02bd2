using System;
using System.Collections;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.Windows looks the service up by this GUID through Type.GUID. If it changes,
    /// that property returns null until the service is registered under the new id.
    /// </summary>
    [System.Runtime.InteropServices.Guid("DF7AE453-29AA-55B4-BCEA-F63C7552CBCC")]
    public interface IWindowService : ICollection
    {
        IWindow this[int index] { get; }
        IWindow ActiveWindow { get; set; }
        IWindow ActiveDocumentWindow { get; }
        WindowsLayout Layout { get; set; }
        IWin32Window DialogOwner { get; }
        IToolWindow FindToolWindow(Guid windowId);
        IWindow GetWindowFromControl(Control control);
        void AdjustControlsStyle(Control control);
        IDocumentWindow CreateDocumentWindow(IDocument document);
        IToolWindow CreateToolWindow(Guid windowId);
        void EnterModalMode(IntPtr handle);
        void LeaveModalMode();
        event WindowEventHandler WindowActivated;
        event WindowEventHandler WindowDeactivated;
        event DocumentWindowEventHandler WindowActiveViewChanged;
    }
}
