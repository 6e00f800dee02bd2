/*
 * Records one list change as an undo unit that can reverse and reapply that change on the same
 * IList. When the unit runs, DoActionInternal calls Undo or Redo depending on UnitState. Undo
 * applies the inverse action using the old items and indexes, and Redo applies the action again
 * using the new ones. Items are found by value and by index, so each step assumes the list is in
 * the state the previous step left it in.
 */
using System;
using System.Collections;
using Devart.Ole.UndoManager;

namespace Devart.ObjectModel
{
	public class ListChangeUndoUnit : UndoUnitBase
	{
		/// <summary>
		/// Rejects a change whose required side has neither an index nor an item list. Add needs
		/// new data, Remove and Reset need old data, and Move and Replace need both.
		/// </summary>
		public ListChangeUndoUnit(IList list, NotifyCollectionChangedEventArgs listChanges) {
			if(list == null)
				throw new ArgumentNullException("list");
			if(listChanges == null)
				throw new ArgumentNullException("listChanges");
			if(listChanges.Action == NotifyCollectionChangedAction.Add || listChanges.Action == NotifyCollectionChangedAction.Move || listChanges.Action == NotifyCollectionChangedAction.Replace) {
				if(listChanges.NewStartingIndex < 0 && listChanges.NewItems == null)
					throw new NotSupportedException(string.Format("New parameters required with {0} action", listChanges.Action));
			}
			if(listChanges.Action == NotifyCollectionChangedAction.Remove || listChanges.Action == NotifyCollectionChangedAction.Reset || listChanges.Action == NotifyCollectionChangedAction.Move || listChanges.Action == NotifyCollectionChangedAction.Replace) {
				if(listChanges.OldStartingIndex < 0 && listChanges.OldItems == null)
					throw new NotSupportedException(string.Format("Old parameters required with {0} action", listChanges.Action));
			}
			this.list = list;
			this.listChanges = listChanges;
		}

		/// <summary>
		/// Text built from the action, e.g. an Add change gives "Add element(s)".
		/// </summary>
		public override string Name { get { return string.Format("{0} element(s)", this.listChanges.Action.ToString()); } }

		protected override void DoActionInternal(IOleUndoManager undoManager) {
			if(this.UnitState == UndoState.Undo)
				this.Undo();
			else
				this.Redo();
		}

		void Undo() {
			switch(this.listChanges.Action) {
				case NotifyCollectionChangedAction.Add:
					// IList.Remove drops the first element equal to each added item.
					foreach(object item in this.listChanges.NewItems) {
						this.list.Remove(item);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset: {
						// Old items go back as a contiguous run, e.g. OldStartingIndex 2 with [a,
						// b] puts a at 2 and b at 3. An index of -1 appends them at the end
						// instead.
						int index = this.listChanges.OldStartingIndex;
						if(index < 0)
							index = this.list.Count;
						foreach(object item in this.listChanges.OldItems) {
							this.list.Insert(index, item);
							index++;
						}
						break;
					}
				case NotifyCollectionChangedAction.Replace: {
						int index = this.listChanges.OldStartingIndex;
						foreach(object item in this.listChanges.OldItems) {
							this.list[index] = item;
							index++;
						}
						break;
					}
				case NotifyCollectionChangedAction.Move: {
						// Each moved item is taken out wherever it now sits and reinserted from
						// its old index, e.g. an item moved from 1 to 3 goes back to 1.
						int index = this.listChanges.OldStartingIndex;
						foreach(object item in this.listChanges.OldItems) {
							this.list.Remove(item);
							this.list.Insert(index, item);
							index++;
						}
						break;
					}
			}
		}

		void Redo() {
			switch(this.listChanges.Action) {
				case NotifyCollectionChangedAction.Add: {
						// New items are inserted as a run from NewStartingIndex, or appended when
						// it is -1. For example, with 5 items and index -1 they land at 5 and 6.
						int index = this.listChanges.NewStartingIndex;
						if(index < 0)
							index = this.list.Count;
						foreach(object item in this.listChanges.NewItems) {
							this.list.Insert(index, item);
							index++;
						}
						break;
					}
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset:
					// Removal is by value, so the items need not be at their old positions.
					foreach(object item in this.listChanges.OldItems) {
						this.list.Remove(item);
					}
					break;
				case NotifyCollectionChangedAction.Replace: {
						int index = this.listChanges.NewStartingIndex;
						foreach(object item in this.listChanges.NewItems) {
							this.list[index] = item;
							index++;
						}
						break;
					}
				case NotifyCollectionChangedAction.Move: {
						// Each item is removed and reinserted at its new index, e.g. back at 3 for
						// a move from 1 to 3.
						int index = this.listChanges.NewStartingIndex;
						foreach(object item in this.listChanges.NewItems) {
							this.list.Remove(item);
							this.list.Insert(index, item);
							index++;
						}
						break;
					}
			}
		}

		readonly IList list;
		readonly NotifyCollectionChangedEventArgs listChanges;
	}
}
