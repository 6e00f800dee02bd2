/*
 * Turns the index view's event callbacks into calls on the owning AxHxIndexCtrl, first packing the
 * item number into an argument object.
 */
namespace AxMSHelpControls
{
	/// <summary>
	/// Handles events from the MSHelpControls.IHxIndexViewEvents coclass.
	/// </summary>
	public class AxHxIndexCtrlEventMulticaster : MSHelpControls.IHxIndexViewEvents {
		
		private AxHxIndexCtrl parent;
		
		public AxHxIndexCtrlEventMulticaster(AxHxIndexCtrl parent) {
			this.parent = parent;
		}
		
		public virtual void ItemSelect(int iItem) {
			IHxIndexViewEvents_ItemSelectEvent e = new IHxIndexViewEvents_ItemSelectEvent(iItem);
			// The control, not this forwarder, is passed as sender, so its handlers see the
			// control.
			this.parent.RaiseOnItemSelect(this.parent, e);
		}
		
		public virtual void ItemClick(int iItem) {
			IHxIndexViewEvents_ItemClickEvent e = new IHxIndexViewEvents_ItemClickEvent(iItem);
			this.parent.RaiseOnItemClick(this.parent, e);
		}
	}
}
