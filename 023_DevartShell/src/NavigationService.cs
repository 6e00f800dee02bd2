/*
 * Keeps navigables in the order they were registered, duplicates included. For a given path,
 * returns a new list of those whose IsPathSupported accepts it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell
{
	public class NavigationService : INavigationService
	{
		#region Fields
		private List<INavigable> navigables = new List<INavigable>();
		#endregion

		#region INavigationService Members

		public void RegisterNavigable(INavigable navigable)
		{
			navigables.Add(navigable);
		}

		public IList<INavigable> GetNavigables(NavigationPath path)
		{
			// A new list is built on each call, so changing it leaves the registrations untouched.
			List<INavigable> result = new List<INavigable>();
			foreach (INavigable navigable in navigables)
				if (navigable.IsPathSupported(path))
					result.Add(navigable);
			return result;
		}

		#endregion
	}
}
