/*
 * Defines the data for a list change and a read-only list view that forwards change notifications.
 * Each NotifyCollectionChangedEventArgs constructor first checks which actions it accepts. It then
 * calls private initializers that fill the new-items side, the old-items side, or both; each list
 * is wrapped read-only, and any index not given stays -1. ReadOnlyObservableCollection<T> wraps an
 * ObservableCollection<T> and subscribes to its change event in the constructor. It re-raises each
 * notification with itself as sender, through one delegate field shared by a protected event and
 * an explicit INotifyCollectionChanged event.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Devart.ObjectModel {
  /// <summary>
  /// Only the constructors, through the private initializers, write the fields, so an instance does
  /// not change once built.
  /// </summary>
  public class NotifyCollectionChangedEventArgs : EventArgs {
	  #region private members
    private NotifyCollectionChangedAction action;
    private System.Collections.IList newItems;
    /// <summary>
    /// -1 marks an unknown index, and it stays -1 for any side a constructor does not fill.
    /// </summary>
    private int newStartingIndex = -1;
    private System.Collections.IList oldItems;
    private int oldStartingIndex = -1;
	  #endregion

	  #region ctor
    /// <summary>
    /// Accepts Add, Remove or Reset with a list and no index, so both indexes stay -1. For Reset
    /// the items are stored on the old-items side, as for Remove.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList changedItems) {
      if (action != NotifyCollectionChangedAction.Add && action != NotifyCollectionChangedAction.Remove && action != NotifyCollectionChangedAction.Reset)
        throw new ArgumentException(string.Format("MustBeResetAddOrRemoveActionForCtor"), "action");
      if (changedItems == null)
        throw new ArgumentNullException("changedItems");
      if (action == NotifyCollectionChangedAction.Reset)
        this.InitializeRemove(action, changedItems, -1);
      else
        this.InitializeAddOrRemoveOrReset(action, changedItems, -1);
    }

    /// <summary>
    /// The single item is put in a one-element array, so the items are still exposed as a list. The
    /// item itself may be null.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem) {
      if (action != NotifyCollectionChangedAction.Add && action != NotifyCollectionChangedAction.Remove && action != NotifyCollectionChangedAction.Reset)
        throw new ArgumentException(string.Format("MustBeResetAddOrRemoveActionForCtor"), "action");
      if (action == NotifyCollectionChangedAction.Reset)
        this.InitializeAdd(action, new object[1] { changedItem }, -1);
      else
        this.InitializeAddOrRemoveOrReset(action, new object[1] { changedItem }, -1);
    }

    /// <summary>
    /// Replace with item lists and no index: both sides are filled, and both indexes stay -1.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList newItems, System.Collections.IList oldItems) {
      if (action != NotifyCollectionChangedAction.Replace)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Replace), "action");
      if (newItems == null)
        throw new ArgumentNullException("newItems");
      if (oldItems == null)
        throw new ArgumentNullException("oldItems");
      this.InitializeMoveOrReplace(action, newItems, oldItems, -1, -1);
    }

    /// <summary>
    /// A startingIndex of -1 is accepted as unknown, and anything lower throws.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList changedItems, int startingIndex) {
      if (action != NotifyCollectionChangedAction.Add && action != NotifyCollectionChangedAction.Remove && action != NotifyCollectionChangedAction.Reset)
        throw new ArgumentException(string.Format("MustBeResetAddOrRemoveActionForCtor"), "action");
      if (changedItems == null)
        throw new ArgumentNullException("changedItems");
      if (startingIndex < -1)
        throw new ArgumentException(string.Format("IndexCannotBeNegative"), "startingIndex");
      this.InitializeAddOrRemoveOrReset(action, changedItems, startingIndex);
    }

    /// <summary>
    /// For Reset, the only accepted index is -1.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, int index) {
      if (action != NotifyCollectionChangedAction.Add && action != NotifyCollectionChangedAction.Remove && action != NotifyCollectionChangedAction.Reset)
        throw new ArgumentException(string.Format("MustBeResetAddOrRemoveActionForCtor"), "action");
      if (action == NotifyCollectionChangedAction.Reset) {
        if (index != -1)
          throw new ArgumentException(string.Format("ResetActionRequiresIndexMinus1"), "action");
        this.InitializeAdd(action, new object[1] { changedItem }, -1);
      }
      else
        this.InitializeAddOrRemoveOrReset(action, new object[1] { changedItem }, index);
    }

    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem) {
      if (action != NotifyCollectionChangedAction.Replace)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Replace), "action");
      this.InitializeMoveOrReplace(action, new object[1] { newItem }, new object[1] { oldItem }, -1, -1);
    }

    /// <summary>
    /// The same index is recorded as both NewStartingIndex and OldStartingIndex, because the new
    /// items take the slots of the items they replace.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList newItems, System.Collections.IList oldItems, int startingIndex) {
      if (action != NotifyCollectionChangedAction.Replace)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Replace), "action");
      if (newItems == null)
        throw new ArgumentNullException("newItems");
      if (oldItems == null)
        throw new ArgumentNullException("oldItems");
      this.InitializeMoveOrReplace(action, newItems, oldItems, startingIndex, startingIndex);
    }

    /// <summary>
    /// Move takes one list that serves as both NewItems and OldItems. index is the new position and
    /// must be 0 or more, and oldIndex is the old position.
    /// </summary>
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, System.Collections.IList changedItems, int index, int oldIndex) {
      if (action != NotifyCollectionChangedAction.Move)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Move), "action");
      if (index < 0)
        throw new ArgumentException(string.Format("IndexCannotBeNegative"), "index");
      this.InitializeMoveOrReplace(action, changedItems, changedItems, index, oldIndex);
    }

    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object changedItem, int index, int oldIndex) {
      if (action != NotifyCollectionChangedAction.Move)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Move), "action");
      if (index < 0)
        throw new ArgumentException(string.Format("IndexCannotBeNegative"), "index");
      // One array is shared by both sides, so NewItems and OldItems wrap the same one-element
      // list.
      object[] objArray = new object[1] { changedItem };
      this.InitializeMoveOrReplace(action, objArray, objArray, index, oldIndex);
    }

    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, object newItem, object oldItem, int index) {
      if (action != NotifyCollectionChangedAction.Replace)
        throw new ArgumentException(string.Format("WrongActionForCtor", NotifyCollectionChangedAction.Replace), "action");
      this.InitializeMoveOrReplace(action, new object[1] { newItem }, new object[1] { oldItem }, index, index);
    }
	  #endregion

	  #region private methods
    /// <summary>
    /// ArrayList.ReadOnly wraps the list so it cannot be changed through the event data. A null
    /// list stays null.
    /// </summary>
    private void InitializeAdd(NotifyCollectionChangedAction action, System.Collections.IList newItems, int newStartingIndex) {
      this.action = action;
      this.newItems = newItems == null ? null : System.Collections.ArrayList.ReadOnly(newItems);
      this.newStartingIndex = newStartingIndex;
    }

    /// <summary>
    /// Dispatches by action. Move and Replace fall to the throw, so they must go through
    /// InitializeMoveOrReplace.
    /// </summary>
    private void InitializeAddOrRemoveOrReset(NotifyCollectionChangedAction action, System.Collections.IList changedItems
      , int startingIndex) {
      if (action == NotifyCollectionChangedAction.Add)
        this.InitializeAdd(action, changedItems, startingIndex);
      else if (action == NotifyCollectionChangedAction.Remove || action == NotifyCollectionChangedAction.Reset)
        this.InitializeRemove(action, changedItems, startingIndex);
      else
        throw new InvalidOperationException(string.Format("Unsupported action: {0}", action.ToString()));
    }

    /// <summary>
    /// Fills both sides. Both initializers write the same action, so it does not matter which runs
    /// last.
    /// </summary>
    private void InitializeMoveOrReplace(NotifyCollectionChangedAction action, System.Collections.IList newItems, System.Collections.IList oldItems
      , int startingIndex, int oldStartingIndex) {
      this.InitializeAdd(action, newItems, startingIndex);
      this.InitializeRemove(action, oldItems, oldStartingIndex);
    }

    private void InitializeRemove(NotifyCollectionChangedAction action, System.Collections.IList oldItems, int oldStartingIndex) {
      this.action = action;
      this.oldItems = oldItems == null ? null : System.Collections.ArrayList.ReadOnly(oldItems);
      this.oldStartingIndex = oldStartingIndex;
    }
	  #endregion

	  #region public proprties (public members)
    public NotifyCollectionChangedAction Action { get { return this.action; } }
    public System.Collections.IList NewItems { get { return this.newItems; } }
    public int NewStartingIndex { get { return this.newStartingIndex; } }
    public System.Collections.IList OldItems { get { return this.oldItems; } }
    public int OldStartingIndex { get { return this.oldStartingIndex; } }
	  #endregion
  }

  /// <summary>
  /// Marked serializable as a collection data contract, but the handler field below is left out of
  /// serialization.
  /// </summary>
  [System.SerializableAttribute]
  [CollectionDataContractAttribute]
  public class ReadOnlyObservableCollection<T> : System.Collections.ObjectModel.ReadOnlyCollection<T>, INotifyCollectionChanged
  {

    #region protected

    /// <summary>
    /// This event and the interface event below add to and remove from the same delegate. A handler
    /// attached through either one is therefore called by OnCollectionChanged.
    /// </summary>
    protected event NotifyCollectionChangedEventHandler CollectionChanged {
      add {
        this.collectionChanged += value;
      }
      remove {
        this.collectionChanged -= value;
      }
    }

    #endregion protected

    #region explicit interface implementations

    event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged {
      add {
        this.collectionChanged += value;
      }
      remove {
        this.collectionChanged -= value;
      }
    }

    #endregion explicit interface implementations

    #region ctor

    /// <summary>
    /// Items is the list given to the base constructor, so the cast reaches this
    /// ObservableCollection&lt;T&gt; and every change it reports is forwarded. The subscription
    /// also gives the source list a reference to this wrapper.
    /// </summary>
    public ReadOnlyObservableCollection(ObservableCollection<T> list)
      : base(list) {
      ((INotifyCollectionChanged)this.Items).CollectionChanged += this.HandleCollectionChanged;
    }

    #endregion ctor

    #region event handlers

    /// <summary>
    /// The source's sender is dropped and the same args object is passed on, so listeners see this
    /// wrapper as sender.
    /// </summary>
    private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
      this.OnCollectionChanged(e);
    }

    #endregion event handlers

    /// <summary>
    /// Overridable hook through which derived classes can change or suppress forwarding. It does
    /// nothing when no handler is attached.
    /// </summary>
    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args) {
      if (this.collectionChanged != null)
        this.collectionChanged(this, args);
    }

    /// <summary>
    /// NonSerialized keeps handlers out of serialized data, so after deserialization the field
    /// starts out null.
    /// </summary>
    [NonSerialized]
    private NotifyCollectionChangedEventHandler collectionChanged;
  }
}
