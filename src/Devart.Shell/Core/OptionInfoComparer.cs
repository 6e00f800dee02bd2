using System.Collections.Generic;

namespace Devart.Shell
{
	// Orders options by their category, then in the order the group declares them.
	public sealed class OptionInfoComparer : IComparer<OptionInfo>
	{
		private readonly CategoryInfoAttributeComparer categoryComparer = new CategoryInfoAttributeComparer();

		public int Compare(OptionInfo x, OptionInfo y)
		{
			if (x == y)
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			int result = categoryComparer.Compare(x.CategoryInfo, y.CategoryInfo);
			return result != 0 ? result : x.Index.CompareTo(y.Index);
		}
	}
}
