/*
 * Delegate that receives the selected item's index from index view select events.
 */
using System.Runtime.InteropServices;

namespace MSHelpControls
{
	[ComVisible(false)]
	public delegate void IHxIndexViewEvents_ItemSelectEventHandler([In] int iItem);
}
