/*
 * Immutable event data that pairs a standard PropertyChangingEventArgs with the object whose
 * property is about to change. It also holds an undo-or-redo flag, which the raiser sets once in
 * the constructor.
 */
using System;
using System.ComponentModel;

namespace Devart.ObjectModel
{
	public class DomModelPropertyChangingEventArgs : EventArgs
	{
		/// <summary>
		/// Nothing is validated, so null owner or args reach the properties as given.
		/// </summary>
		public DomModelPropertyChangingEventArgs(object owner, PropertyChangingEventArgs eventArgs, bool inUndoOrRedo) {
			this.owner = owner;
			this.eventArgs = eventArgs;
			this.inUndoOrRedo = inUndoOrRedo;
		}

		#region public proprties (public members)
		public object Owner { get { return this.owner; } }
		public PropertyChangingEventArgs EventArgs { get { return this.eventArgs; } }

		public bool InUndoOrRedo { get { return this.inUndoOrRedo; } }
		#endregion

		#region private data (private fields)
		readonly object owner;
		readonly PropertyChangingEventArgs eventArgs;
		readonly bool inUndoOrRedo;
		#endregion
	}
}
