/*
 * Delegate that receives the clicked item's index from index view click events.
 */
using System.Runtime.InteropServices;

namespace MSHelpControls
{
	[ComVisible(false)]
	public delegate void IHxIndexViewEvents_ItemClickEventHandler([In] int iItem);
}
