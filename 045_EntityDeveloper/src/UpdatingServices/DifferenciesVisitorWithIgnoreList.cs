using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.UpdatingServices {
	/// <summary>
	/// Pre-visitor that pre-processes the specified difference to calculate updated ignore list (see "Initialize") 
	/// before passing it to the wrapped visitor (see "Visit").
	/// </summary>
	public class DifferenciesVisitorWithIgnoreList : DifferenciesVisitor {
		/// <summary>
		/// Set on each call to Visit and used by the overridden per-node Visit.
		/// </summary>
		DifferenciesVisitorBase wrappedVisitor;
		List<object> ignoreList;

		/// <summary>
		/// Initializes a new instance of the <see cref="DifferenciesVisitorWithIgnoreList"/> class.
		/// </summary>
		/// <param name="ignoreList">A <see cref="List&lt;object&gt;"/> instance containing objects to ignore.</param>
		public DifferenciesVisitorWithIgnoreList(List<object> ignoreList) {
			if (ignoreList == null) {
				throw new ArgumentNullException("ignoreList");
			}
			this.ignoreList = ignoreList;
		}

		/// <summary>
		/// Start the process of visiting the difference tree.
		/// The difference objects are pre-processed to calculate the updated ignore list before visiting by the wrapped visitor.
		/// </summary>
		/// <param name="difference">The difference tree to visit.</param>
		/// <param name="wrappedVisitor">A visitor to process the difference after ignore-list calculation.</param>
		public void Visit(DifferenceBase difference, DifferenciesVisitorBase wrappedVisitor) {
			if (wrappedVisitor == null) {
				throw new ArgumentNullException("wrappedVisitor");
			}
			this.wrappedVisitor = wrappedVisitor;
			// Finalize runs even when the walk throws, so pending constraint actions are still
			// merged into the action list.
			this.wrappedVisitor.Initialize();
			try {
				Visit(difference);
			} finally {
				this.wrappedVisitor.Finalize();
			}
		}

		protected internal override void Visit(VisitedObjectState visitedObjectState, object obj) {
			// A foreign key that is added or changed is skipped when its referenced schema, table
			// or any referenced column is ignored. Dropped foreign keys still pass, since a drop
			// needs nothing else to exist.
			if (obj is DbForeignKey && visitedObjectState != VisitedObjectState.Dropped) { // Update script doesn't recreate external objects
				if (IsIgnored(((DbForeignKey)obj).ReferencedTable.Schema) || IsIgnored(((DbForeignKey)obj).ReferencedTable) || IsIgnoredAny(((DbForeignKey)obj).ReferencedColumns)) {
					// Ignore this foreign key because it refers to an external object (which is not being updated right now)
					return;
				}
			}
			if (IsIgnored(obj)) {
				// Ignore this object, do nothing in wrapped visitor
				return;
			} else {
				DbTableBase objTB = obj as DbTableBase;
				// If any column is ignored, the wrapped visitor gets a copy holding only the name,
				// the comment and the non-ignored columns. Keys and other members are not copied.
				if (objTB != null && IsIgnoredAny(objTB.Columns)) {
					// One of columns is ignored, so we have to "clone" this table/view and shallow-copy all non-ignored columns
					DbTableBase objTBCopy;
					if (objTB is DbTable) {
						objTBCopy = new DbTable(objTB.Schema);
					} else if (objTB is DbView) {
						objTBCopy = new DbView(objTB.Schema);
					} else {
						// Only DbTable and DbView can be copied. Any other DbTableBase subtype
						// stops the run here.
						throw new InvalidOperationException(String.Format("Unknown class {0}", objTB.GetType()));
					}
					objTBCopy.Name = objTB.Name;
					objTBCopy.Comment = objTB.Comment;
					objTBCopy.Columns.AddRange(objTB.Columns.Where(c => !IsIgnored(c)));
					
					// NOTE: modified version of the original object passed to the wrapped visitor
					wrappedVisitor.Visit(visitedObjectState, objTBCopy);
				} else {
					// NOTE: default case
					wrappedVisitor.Visit(visitedObjectState, obj);
				}
			}
			
			// The walk continues into children even for an ignored object, so each child is tested
			// against the ignore list on its own.
			base.Visit(visitedObjectState, obj);
		}

		/// <summary>
		/// Checks to see if the specified object is ignored according to the ignore list.
		/// </summary>
		/// <param name="obj">The object to check.</param>
		/// <returns><see langword="true"/>, if the object is ignored, <see langword="false"/> otherwise.</returns>
		protected bool IsIgnored(object obj) {
			// Membership uses List.Contains, so it depends on the Equals implementation of the
			// stored objects.
			return ignoreList.Contains(obj);
		}

		/// <summary>
		/// Checks to see if any of the objects in specified list is ignored according to the ignore list.
		/// </summary>
		/// <param name="objs">A list of object to check.</param>
		/// <returns><see langword="true"/>, if any object is ignored, <see langword="false"/> otherwise.</returns>
		protected bool IsIgnoredAny(IList objs) {
			foreach (object obj in objs) {
				if (IsIgnored(obj)) {
					return true;
				}
			}
			return false;
		}
	}
}
