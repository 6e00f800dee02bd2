/*
 * Event data for visiting elements. VisitEventArgs names one visited element and carries a Cancel
 * flag that handlers can set. VisitListEventArgs names a list together with the object that owns
 * it.
 */
using System;
using System.Collections;

namespace Devart.ObjectModel
{
	public class VisitEventArgs : EventArgs
	{
		public VisitEventArgs(object visitedElement) {
			this.visitedElement = visitedElement;
		}

		#region public proprties (public members)
		public object VisitedElement { get { return this.visitedElement; } }
		/// <summary>
		/// Starts false and changes only when someone sets it, typically a handler.
		/// </summary>
		public bool Cancel {
			get { return this.cancel; }
			set { this.cancel = value; }
		}
		#endregion

		#region private data (private fields)
		readonly object visitedElement;
		bool cancel;
		#endregion
	}

	/// <summary>
	/// Both values are stored as given, without any null check.
	/// </summary>
	public class VisitListEventArgs : EventArgs
	{
		public VisitListEventArgs(object listOwner, IList list) {
			this.listOwner = listOwner;
			this.list = list;
		}

		#region public proprties (public members)
		public object ListOwner { get { return this.listOwner; } }
		public IList List { get { return this.list; } }
		#endregion

		#region private data (private fields)
		readonly object listOwner;
		readonly IList list;
		#endregion
	}
}
