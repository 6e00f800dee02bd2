using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSHelpControls
{
  // Outgoing dispatch interface of the contents control; its IID is the one
  // IHxTreeViewEvents_EventProvider asks the connection point container for.
  [ComImport]
  [TypeLibType(4096)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("314111BB-A502-11D2-BBCA-00C04F8EC294")]
  public interface IHxTreeViewEvents
  {
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8193)]
    void NodeClick([In] int hNode);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8194)]
    void NodeRightClick([In] int hNode, [In] int x, [In] int y);
  }

  // The managed event facade over the connection point; the event provider does advise and unadvise.
  [ComVisible(false)]
  [ComEventInterface(typeof(IHxTreeViewEvents), typeof(IHxTreeViewEvents_EventProvider))]
  public interface IHxTreeViewEvents_Event
  {
    event IHxTreeViewEvents_NodeClickEventHandler NodeClick;
    event IHxTreeViewEvents_NodeRightClickEventHandler NodeRightClick;
  }
}
