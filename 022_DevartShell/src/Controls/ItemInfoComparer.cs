using System.Collections.Generic;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Compares two <see cref="ItemInfo"/> objects.
	/// </summary>
	public sealed class ItemInfoComparer : IComparer<ItemInfo>
	{
		/// <summary>
		/// Compares the specified objects.
		/// </summary>
		/// <param name="x">The first <see cref="ItemInfo"/> to compare.</param>
		/// <param name="y">The second <see cref="ItemInfo"/> to compare.</param>
		/// <returns>
		/// Value less than zero if <paramref name="x"/> is less than <paramref name="y"/>; 
		/// zero if <paramref name="x"/> equals <paramref name="y"/>; 
		/// value greater than zero otherwise.
		/// </returns>
		public static int Compare(ItemInfo x, ItemInfo y)
		{
			// Items with DisplayOrder 0 or above come first in numeric order; negative ones
			// follow, sorted by DisplayName ignoring case. For example orders 2, -1 "b", 0, -1 "A"
			// sort as 0, 2, "A", "b".
			ItemInfo iix = x;
			ItemInfo iiy = y;
			if (iix.DisplayOrder >= 0 && iiy.DisplayOrder >= 0)
			{
				if (iix.DisplayOrder < iiy.DisplayOrder)
					return -1;
				else if (iix.DisplayOrder > iiy.DisplayOrder)
					return 1;
				else
					return 0;
			}
			else if (iix.DisplayOrder < 0 && iiy.DisplayOrder < 0)
				return string.Compare(iix.DisplayName, iiy.DisplayName, true);
			else if (iix.DisplayOrder < 0)
				return 1;
			else
				return -1;
		}

		#region IComparer<ItemInfo> Members

		int IComparer<ItemInfo>.Compare(ItemInfo x, ItemInfo y)
		{
			return Compare(x,y);
		}

		#endregion
	}
}
