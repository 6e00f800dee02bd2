/*
 * Holds the registration data for one document factory: its names, ids, the factory instance, the
 * file extensions it claims (each with a priority) and its dialog filters, which are kept sorted
 * by display position. FactoryIdWithPriority pairs a factory id with a priority, and
 * FactoryComparer lets a collection sort order such pairs by ascending priority.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell {

	internal sealed class FactoryExtension {

		public string Extension;

		public int Priority;

		public FactoryExtension(string extension, int priority) {
			Extension = extension;
			Priority = priority;
		}
	}

	internal sealed class DialogFilter {
		public string Filter;
		public int DisplayPosition;
		public FilterUsages Usage;

		public DialogFilter(string filter, int position, FilterUsages usage) {
			Filter = filter;
			DisplayPosition = position;
			Usage = usage;
		}
	}

	internal sealed class DocumentFactoryInfo {

		public string Name;
		public string LocalizedName;
		public Guid FactoryId;
		public Guid ModuleId;
		public IDocumentFactory Factory;
		public ArrayList Extensions;
		public ArrayList Filters;

		public DocumentFactoryInfo(string name, string localizedName, Guid factoryId, Guid moduleId) {
			Name = name;
			LocalizedName = localizedName;
			FactoryId = factoryId;
			ModuleId = moduleId;
			Extensions = new ArrayList();
			Filters = new ArrayList();
		}

		public void AddExtension(string extension, int priority) {
			Extensions.Add(new FactoryExtension(extension, priority));
		}

		public void AddFilter(string filter, int displayPosition, FilterUsages usage) {
			DialogFilter newFilter = new DialogFilter(filter, displayPosition, usage);
			// Skips every filter whose position is less than or equal to the new one, so equal
			// positions keep insertion order; e.g. existing positions 1,3,3 and a new 3 give index
			// 3, after both 3s.
			int i = 0;
			while (i < Filters.Count && newFilter.DisplayPosition >= ((DialogFilter)Filters[i]).DisplayPosition)
				i++;
			Filters.Insert(i, newFilter);
		}
	}

	internal sealed class FactoryIdWithPriority {

		public Guid FactoryId;
		public int Priority;

		public FactoryIdWithPriority(Guid factoryId, int priority) {
			FactoryId = factoryId;
			Priority = priority;
		}
	}

	internal sealed class FactoryComparer : IComparer {

		#region IComparer Members

		/// <summary>
		/// Compares by Priority only, returning -1, 1 or 0, so pairs with equal priority compare
		/// equal and this comparer does not fix their order after a sort.
		/// </summary>
		public int Compare(object x, object y) {
			FactoryIdWithPriority itx = x as FactoryIdWithPriority;
			FactoryIdWithPriority ity = y as FactoryIdWithPriority;
			if (itx.Priority < ity.Priority)
				return -1;
			else if (itx.Priority > ity.Priority)
				return 1;
			else
				return 0;
		}

		#endregion
	}

}
