/*
 * A navigation history entry pairing a path with its hierarchy object; Empty, built in the static
 * constructor, has an empty path and no hierarchy.
 */
namespace Devart.Shell.Controls
{
	internal struct NavigationHistoryItem
	{

        static NavigationHistoryItem()
        {
            Empty = new NavigationHistoryItem(string.Empty, null);
        }

		public NavigationHistoryItem(string path, Devart.Shell.IHierarchy hierarchy)
		{
			this.path = path;
			this.hierarchy = hierarchy;
		}

		public static readonly NavigationHistoryItem Empty;

		public string path;
		public Devart.Shell.IHierarchy hierarchy;
	}
}
