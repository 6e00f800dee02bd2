using System.Collections.Generic;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Compares two <see cref="GroupInfo"/> objects.
	/// </summary>
	public sealed class GroupInfoComparer : IComparer<GroupInfo>
	{
		/// <summary>
		/// Compares the specified objects.
		/// </summary>
		/// <param name="x">The first <see cref="GroupInfo"/> to compare.</param>
		/// <param name="y">The second <see cref="GroupInfo"/> to compare.</param>
		/// <returns>
		/// Value less than zero if <paramref name="x"/> is less than <paramref name="y"/>; 
		/// zero if <paramref name="x"/> equals <paramref name="y"/>; 
		/// value greater than zero otherwise.
		/// </returns>
		int IComparer<GroupInfo>.Compare(GroupInfo x, GroupInfo y)
		{
			// Groups are ItemInfo too, so they sort by the same DisplayOrder and name rule.
			return ItemInfoComparer.Compare(x, y);
		}
	}
}
