using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.ObjectModel {
	/// <summary>
	/// Depth-first walker; subclasses only say which child lists an element has.
	/// </summary>
	public abstract class Walker : IWalker {
		#region Abstract
		/// <summary>
		/// Returns list of enumerables with element children.
		/// </summary>
		protected abstract List<IList> GetElementInfo(object element);
		#endregion

		#region IWalker Members
		/// <summary>
		/// Calls when each element is visiting
		/// </summary>
		public event VisitEventHandler Visit;
		public event VisitListEventHandler VisitList;
		/// <summary>
		/// Calls on start traverse
		/// </summary>
		public event EventHandler StartTraverse;
		/// <summary>
		/// Calls on end traverse
		/// </summary>
		public event EventHandler EndTraverse;

		/// <summary>
		/// Traverses all elements from root down to the lowest level.
		/// </summary>
		/// <param name="element">Root element.</param>
		/// <returns>true, if traverse was interrupted.</returns>
		public bool Traverse(object element) {
			// Start and end events fire once per call, around the whole recursion, even when the
			// walk is cancelled.
			if (StartTraverse != null) StartTraverse(this, EventArgs.Empty);
			bool result = DoTraverse(element);
			if (EndTraverse != null) EndTraverse(this, EventArgs.Empty);

			return result;
		}
		#endregion

		#region Events
		private bool DoVisit(object el) {
			VisitEventArgs visitArgs = new VisitEventArgs(el);
			if (Visit != null) Visit(this, visitArgs);
			return visitArgs.Cancel;
		}

		private void DoVisitList(object owner, System.Collections.IList list) {
			if (VisitList != null)
				VisitList(this, new VisitListEventArgs(owner, list));
		}
		#endregion

		private bool DoTraverse(object element) {
			// A null root or child counts as visited and never stops the walk.
			if (element == null) return false;
			bool res = DoVisit(element);
			List<IList> enums = GetElementInfo(element);
			foreach (IList list in enums) {
				// Every child list is announced before the cancel flag is checked, so list
				// handlers run even for a cancelled element.
				DoVisitList(element, list);//event
			}
			// Cancelling an element skips its children and also stops the rest of the walk, since
			// true propagates up.
			if (res) return true;
			foreach (IList list in enums) {
				foreach (object el in list) {
					if (DoTraverse(el))return true;
				}
			}
			return false;
		}
	}
}
