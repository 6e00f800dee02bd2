/*
 * Turns the tree view's event callbacks into calls on the owning AxHxTocCtrl, first packing the
 * node handle and any click coordinates into an argument object.
 */
namespace AxMSHelpControls
{
	/// <summary>
	/// Handles events from the MSHelpControls.IHxTreeViewEvents coclass.
	/// </summary>
	public class AxHxTocCtrlEventMulticaster : MSHelpControls.IHxTreeViewEvents {
		
		private AxHxTocCtrl parent;
		
		public AxHxTocCtrlEventMulticaster(AxHxTocCtrl parent) {
			this.parent = parent;
		}
		
		public virtual void NodeRightClick(int hNode, int x, int y) {
			IHxTreeViewEvents_NodeRightClickEvent e = new IHxTreeViewEvents_NodeRightClickEvent(hNode, x, y);
			// The control is passed as sender, so handlers see it rather than this forwarder.
			this.parent.RaiseOnNodeRightClick(this.parent, e);
		}
		
		public virtual void NodeClick(int hNode) {
			IHxTreeViewEvents_NodeClickEvent e = new IHxTreeViewEvents_NodeClickEvent(hNode);
			this.parent.RaiseOnNodeClick(this.parent, e);
		}
	}
}
