/*
 * Immutable event data for a change to a list. It carries the list, the object that owns it, the
 * NotifyCollectionChangedEventArgs describing the change, and an undo-or-redo flag. The raiser
 * sets all four values in the constructor, and they cannot change afterwards.
 */
using System;
using System.Collections;

namespace Devart.ObjectModel
{
	public class DomModelCollectionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// No argument is checked, so a null passed here comes back unchanged from the matching
		/// property.
		/// </summary>
		public DomModelCollectionChangedEventArgs(object listOwner, IList list, NotifyCollectionChangedEventArgs collectionChangedArgs, bool inUndoOrRedo) {
			this.listOwner = listOwner;
			this.list = list;
			this.collectionChangedArgs = collectionChangedArgs;
			this.inUndoOrRedo = inUndoOrRedo;
		}

		#region public proprties (public members)
		public NotifyCollectionChangedEventArgs CollectionChangedArgs { get { return this.collectionChangedArgs; } }
		public IList List { get { return this.list; } }
		public object ListOwner { get { return this.listOwner; } }

		public bool InUndoOrRedo { get { return this.inUndoOrRedo; } }
		#endregion

		#region private data (private fields)
		readonly object listOwner;
		readonly IList list;
		readonly NotifyCollectionChangedEventArgs collectionChangedArgs;
		readonly bool inUndoOrRedo;
		#endregion
	}
}
