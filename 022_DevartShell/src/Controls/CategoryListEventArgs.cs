/*
 * Carries a category list selection to event handlers as an index and item pair, set once by the
 * constructor and exposed read-only.
 */
using System;

namespace Devart.Shell.Controls {
	
	public class CategoryListEventArgs : EventArgs
	{
		private int selectedIndex;
		private ItemInfo selectedItem;

		/// <summary>
		/// The parameterless form signals no selection: index -1 and a null item.
		/// </summary>
		public CategoryListEventArgs() : this(-1, null) { }

		public CategoryListEventArgs(int selectedIndex, ItemInfo selectedItem) {
			this.selectedIndex = selectedIndex;
			this.selectedItem = selectedItem;
		}


		public int SelectedIndex
		{
			get { return this.selectedIndex; }
		}

		public ItemInfo SelectedItem
		{
			get { return this.selectedItem; }
		}
	}
}
