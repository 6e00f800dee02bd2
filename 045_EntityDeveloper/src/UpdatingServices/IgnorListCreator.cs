using System;
using System.Linq;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices {
	/// <summary>
	/// Collects the added objects that are not among the dragged objects into an ignore list.
	/// </summary>
	public class IgnorListCreator : DifferenciesVisitor {
		IEnumerable<DbSchema> draggedObjectsSchemas;
		List<DbSchemaObject> draggedObjects;
		List<object> ignoreList;

		/// <summary>
		/// Start the process of visiting the difference tree and builds the ignore list.
		/// </summary>
		/// <param name="difference">The difference tree to visit.</param>
		/// <param name="draggedObjects">The objects that must not be ignored.</param>
		/// <returns>The list of objects to ignore.</returns>
		public List<object> Visit(DifferenceBase difference, List<DbSchemaObject> draggedObjects) {
			if (difference == null) {
				throw new ArgumentNullException("difference");
			}
			if (draggedObjects == null) {
				throw new ArgumentNullException("draggedObjects");
			}
			this.draggedObjects = draggedObjects;
			this.ignoreList = new List<object>();
			try {
				// The GroupBy query is deferred, so it reads draggedObjects again on every
				// Contains call made during the walk.
				this.draggedObjectsSchemas = draggedObjects.GroupBy(o => o.Schema).Select(g => g.Key);
				base.Visit(difference);
				return this.ignoreList;
			} finally {
				// The caller keeps the returned list; dropping the field keeps this instance from
				// holding onto it afterwards.
				this.ignoreList = null;
			}
		}

		protected internal override void VisitAddedSchema(DbSchema obj) {
			// A new schema that contains no dragged object is ignored as a whole, and its contents
			// are not walked.
			if (this.draggedObjectsSchemas.Contains(obj)) {
				base.VisitAddedSchema(obj);
				return;
			}
			this.ignoreList.Add(obj);
		}

		/// <summary>
		/// No base call here, so the keys of an added table are never added to the ignore list.
		/// </summary>
		protected internal override void VisitAddedTableBase(DbTableBase obj) {
			if (!this.draggedObjects.Contains(obj)) {
				this.ignoreList.Add(obj);
			}
		}

		protected internal override void VisitAddedPackage(DbPackage obj) {
			if (!this.draggedObjects.Contains(obj)) {
				this.ignoreList.Add(obj);
			}
			// The walk continues into a package even when it is ignored, so each of its procedures
			// and functions is checked on its own.
			base.VisitAddedPackage(obj);
		}

		protected internal override void VisitAddedProcedureBase(DbProcedureBase obj) {
			if (!this.draggedObjects.Contains(obj)) {
				this.ignoreList.Add(obj);
			}
		}
	}
}
