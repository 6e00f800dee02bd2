using System.Collections.Generic;

namespace Devart.Shell
{
	// Orders categories by position, then by name.
	public sealed class CategoryInfoAttributeComparer : IComparer<CategoryInfoAttribute>
	{
		public int Compare(CategoryInfoAttribute x, CategoryInfoAttribute y)
		{
			// Same reference (or both null) compares equal. Null sorts before any category.
			if (x == y)
				return 0;
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			int result = x.Position.CompareTo(y.Position);
			return result != 0 ? result : string.Compare(x.Name, y.Name);
		}
	}
}
