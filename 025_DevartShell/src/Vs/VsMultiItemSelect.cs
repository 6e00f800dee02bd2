/*
 * Reports a fixed selection of exactly one item from one hierarchy, built from the hierarchy and
 * item id given to the constructor. GetSelectedItems fails with E_FAIL when cItems exceeds the
 * array length and otherwise fills only slot 0.
 */
using System;

using Type = System.Type;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
	internal sealed class VsMultiItemSelect : IVsMultiItemSelect
	{
		private IVsHierarchy hier;
		private uint itemId;

		public VsMultiItemSelect(IVsHierarchy hier, uint itemId)
		{
			this.hier = hier;
			this.itemId = itemId;
		}

		#region IVsMultiItemSelect Members

		public int GetSelectionInfo(out uint pcItems, out int pfSingleHierarchy)
		{
			pcItems = 1;
			pfSingleHierarchy = 1;

			return Constants.S_OK;
		}


		public int GetSelectedItems(uint grfGSI, uint cItems, VSITEMSELECTION[] rgItemSel)
		{
			int res = Constants.S_OK;

			if (cItems > rgItemSel.Length)
				res = VSConstants.E_FAIL;
			else
			{
				VSITEMSELECTION item = new VSITEMSELECTION();
				item.itemid = itemId;
				item.pHier = hier;

				rgItemSel[0] = item;
			}

			return res;
		}

		#endregion
	}

}
