/*
 * Holds the registration record for each document factory, with its extensions and their
 * priorities, plus dialog filters kept sorted by display position. FactoryIdWithPriority pairs a
 * factory ID with a priority, and FactoryComparer orders those pairs so lower priority values come
 * first.
 */
using System.Collections;

namespace Devart.Shell
{
	#region DocumentFactoryInfo class

	internal sealed class DocumentFactoryInfo
	{
		public string Name;
		public string LocalizedName;
		public System.Guid FactoryId;
		public System.Guid ModuleId;
		public IDocumentFactory Factory;
		public ArrayList Extensions;
		public ArrayList Filters;

		public DocumentFactoryInfo(string name, string localizedName, System.Guid factoryId, System.Guid moduleId)
		{
			Name = name;
			LocalizedName = localizedName;
			FactoryId = factoryId;
			ModuleId = moduleId;
			Extensions = new ArrayList();
			Filters = new ArrayList();
		}

		public void AddExtension(string extension, int priority)
		{
			Extensions.Add(new FactoryExtension(extension, priority));
		}

		public void AddFilter(string filter, int displayPosition, FilterUsages usage)
		{
			DialogFilter newFilter = new DialogFilter(filter, displayPosition, usage);
			int i = 0;
			// The >= places a new filter after every existing filter with the same position. For
			// example, positions 1, 3, 3 plus a new 3 insert it at index 3.
			for (; i < Filters.Count && newFilter.DisplayPosition >= ((DialogFilter)Filters[i]).DisplayPosition; i++) { }
			Filters.Insert(i, newFilter);
		}
	}
	#endregion

	#region FactoryIdWithPriority class

	internal sealed class FactoryIdWithPriority
	{
		public System.Guid FactoryId;
		public int Priority;

		public FactoryIdWithPriority(System.Guid factoryId, int priority)
		{
			this.FactoryId = factoryId;
			this.Priority = priority;
		}
	}
	#endregion

	#region FactoryComparer class

	internal sealed class FactoryComparer : System.Collections.IComparer
	{
		public int Compare(object x, object y)
		{
			FactoryIdWithPriority xInfo = x as FactoryIdWithPriority;
			FactoryIdWithPriority yInfo = y as FactoryIdWithPriority;
			// Equal priorities return 0. ArrayList.Sort is not stable, so factories with the same
			// priority may come out in any order.
			if (xInfo.Priority < yInfo.Priority)
				return -1;
			if (xInfo.Priority > yInfo.Priority)
				return 1;
			return 0;
		}
	}
	#endregion
}
