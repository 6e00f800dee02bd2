/*
 * Presents one hierarchy item to the shell as a multi-item selection. It reports one item from a
 * single hierarchy, and it writes the stored hierarchy and item id into the first slot of the
 * caller's array.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs {
	internal sealed class VsMultiItemSelect : IVsMultiItemSelect
	{
		IVsHierarchy hier = null;
		uint itemId = 0;
		
		public VsMultiItemSelect(IVsHierarchy hier, uint itemId)
		{			
			this.hier = hier;
			this.itemId = itemId;
		}

		public int GetSelectionInfo(out uint pcItems, out int pfSingleHierarchy)
		{			
			pcItems = 1;
			pfSingleHierarchy = 1;
			return VSConstants.S_OK;
		}
		
		public int GetSelectedItems(uint grfGSI, uint cItems, VSITEMSELECTION[] rgItemSel)
		{			
			// Only slot 0 is ever written, whatever cItems asks for. A cItems larger than the
			// array fails before anything is written.
			if (cItems > rgItemSel.Length) 
				return VSConstants.E_FAIL;
			
			VSITEMSELECTION result = new VSITEMSELECTION();
			result.itemid = itemId;
			result.pHier = hier;
			rgItemSel[0] = result;
			return VSConstants.S_OK;
		}
	}
}
