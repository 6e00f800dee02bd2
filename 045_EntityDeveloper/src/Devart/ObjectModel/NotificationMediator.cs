/*
 * Watches a graph of model elements for property and collection changes, records each change as an
 * undo unit in an OLE-style undo manager, and passes the change on to registered listeners.
 * Subscribe and Unsubscribe run the domain's walker over an element graph. The walker's Visit and
 * VisitList events attach or detach handlers, keeping a per-element reference count in
 * observedElements and a list-to-owner map in listOwners. A change that arrives outside a
 * transaction opens one named after the change, adds its undo unit and closes it; a change inside
 * an open transaction joins that transaction. While a transaction is replayed, suspendCounter is
 * raised so list changes are reported without adding undo units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Ole.UndoManager;
using System.Reflection;

namespace Devart.ObjectModel
{
  public class NotificationMediator
  {

    private IDomainServices domainServices;
    private IOleUndoManager undoManager;
    private IWalker walker;
    /// <summary>
    /// Mode flag read by OnVisit and OnVisitList during a walk: true attaches handlers and counts
    /// up, false detaches and counts down. It is set just before each Traverse call.
    /// </summary>
    private bool subscribeElements = false;
    /// <summary>
    /// Count given to elements first seen in the current subscribe walk: 1 for a public Subscribe
    /// call, or the owner's count for items added to an owned list.
    /// </summary>
    private int subscribeElementsInitialCount = 1;
    /// <summary>
    /// Maps each subscribed notifying list to its owner's entry, which is null when the owner was
    /// not observed at visit time. OnCollectionChanged uses it to find the owner.
    /// </summary>
    private Dictionary<IList, ObservedElement> listOwners = new Dictionary<IList, ObservedElement>();
    private List<INotificationListener> notificationListeners = new List<INotificationListener>();
    /// <summary>
    /// Keyed by element; Count is the number of subscriptions still outstanding, and the element's
    /// handlers are removed when it drops to zero.
    /// </summary>
    private Dictionary<object, ObservedElement> observedElements = new Dictionary<object, ObservedElement>();

    private class ObservedElement
    {
      
      private object element;
      private int count;

      public ObservedElement(object element)
        : this(element, 0)
      {
      }

      public ObservedElement(object element, int count)
      {
        this.element = element;
        this.count = count;
      }

      public object Element
      {
        get { return element; }
      }
      
      public int Count
      {
        get { return count; }
        set { count = value; }
      }
    }


    #region Constructors

    public NotificationMediator(IDomainServices domainServices)
      : this(domainServices, null)
    {
    }

    /// <summary>
    /// Walk handlers are attached only when the domain services supply a walker; the walker is
    /// created once and reused for every traversal.
    /// </summary>
    public NotificationMediator(IDomainServices domainServices, IOleUndoManager undoManager)
    {
      this.domainServices = domainServices;
      this.undoManager = undoManager;

      if (domainServices != null)
      {
        walker = domainServices.CreateWalker();
        if (walker != null)
        {
          walker.Visit += OnVisit;
          walker.VisitList += OnVisitList;
        }
      }
    }

    #endregion

    #region Properties
    
    public IDomainServices DomainServices
    {
      get { return domainServices; }
    }

    public IOidProvider OidProvider
    {
      get { return domainServices.OidProvider; }
    }

    public IOleUndoManager UndoManager
    {
      get { return undoManager; }
      set { undoManager = value; }
    }

    #endregion

    #region Methods

    public void Subscribe(object element)
    {
      this.Subscribe(null, element);
    }

    /// <summary>
    /// Example: an owner subscribed twice has Count 2, so an item later added to its list starts at
    /// 2, and two Unsubscribe walks of the owner bring both to zero. With a null owner, new
    /// elements start at 1.
    /// </summary>
    private void Subscribe(ObservedElement elementOwner, object element)
    {
      this.subscribeElementsInitialCount = elementOwner != null ? elementOwner.Count : 1;
      subscribeElements = true;
      walker.Traverse(element);
    }

    /// <summary>
    /// Each element reached loses one from its count; OnVisit throws if any of them was never
    /// subscribed.
    /// </summary>
    public void Unsubscribe(object element)
    { 
      subscribeElements = false;
      walker.Traverse(element);
    }

    #region Transaction Related Methods

    public ObservableTransaction Transaction
    {
      get { return undoTransaction; }
    }

    public bool IsInTransaction
    {
      get { return undoTransaction != null; }
    }

    public void StartTransaction()
    {
      StartTransaction(null);
    }

    /// <summary>
    /// Order matters: TransactionStarting is sent before the transaction exists, the unit is opened
    /// in the undo manager, and TransactionStarted follows. UndoManager must be set beforehand.
    /// </summary>
    public void StartTransaction(string name)
    {
      if (undoTransaction != null)
        throw new InvalidOperationException("Nested transactions are not allowed");

      DeliverTransactionStarting();

      undoTransaction = new ObservableTransaction(name);
      // The transaction raises these events only when it is replayed through Do, which suspends
      // list undo recording for the duration of the replay.
      undoTransaction.Started += UndoTransactionExecuting;
      undoTransaction.Committed += UndoTransactionExecuted;
      undoTransaction.Rolledbacked += UndoTransactionExecuted;
      UndoManager.Open(undoTransaction);
      
      DeliverTransactionStarted();
    }

    public void Commit()
    {
      CloseTransaction(true);
    }

    public void Rollback()
    {
      CloseTransaction(false);
    }
    
    public void AddListener(INotificationListener listener)
    {
      notificationListeners.Add(listener);
    }

    public void RemoveListener(INotificationListener listener)
    {
      notificationListeners.Remove(listener);
    }

    #endregion

    #region Notification Delivering
    
    /// <summary>
    /// Start-type events go to listeners in registration order and end-type events in reverse, so
    /// the first listener sees a start first and its end last. An indexed reverse loop lets a
    /// listener remove itself during delivery.
    /// </summary>
    private void DeliverPropertyChanged(DomModelPropertyChangedEventArgs e)
    {
      for (int i = notificationListeners.Count - 1; i >= 0; i--)
        notificationListeners[i].PropertyChanged(e);
    }

    private void DeliverPropertyChanging(DomModelPropertyChangingEventArgs e)
    {
      foreach (INotificationListener notificationListener in notificationListeners)
        notificationListener.PorpertyChanging(e);
    }

    private void DeliverListChanged(DomModelCollectionChangedEventArgs e)
    {
      foreach (INotificationListener notificationListener in notificationListeners)
        notificationListener.ListChanged(e);
    }

    private void DeliverTransactionStarting()
    {
      foreach (INotificationListener notificationListener in notificationListeners)
        notificationListener.TransactionStarting();
    }

    /// <summary>
    /// Each transaction is also bracketed as an event group: EventGroupStarted follows
    /// TransactionStarted, and EventGroupEnded follows TransactionEnded.
    /// </summary>
    private void DeliverTransactionStarted()
    {
      foreach (INotificationListener notificationListener in notificationListeners)
        notificationListener.TransactionStarted();
      
      DeliverEventGroupStarted();
    }

    private void DeliverTransactionEnding(TranscationEndingEventArgs e)
    {
      for (int i = notificationListeners.Count - 1; i >= 0; i--)
        notificationListeners[i].TransactionEnding(e);
    }

    private void DeliverTransactionEnded(TranscationEndedEventArgs e)
    {
      for (int i = notificationListeners.Count - 1; i >= 0; i--)
        notificationListeners[i].TransactionEnded(e);
      
      DeliverEventGroupEnded();
    }

    private void DeliverEventGroupStarted()
    {
      foreach (INotificationListener notificationListener in notificationListeners)
        notificationListener.EventGroupStarted();
    }

    private void DeliverEventGroupEnded()
    {
      for (int i = notificationListeners.Count - 1; i >= 0; i--)
        notificationListeners[i].EventGroupEnded();
    }

    #endregion
    #endregion

    #region Event handlers

    /// <summary>
    /// The walker visits an element before its lists, so by the time a list is seen in an
    /// unsubscribe walk, its owner's count is already lowered. The list is detached only once the
    /// owner has left observedElements.
    /// </summary>
    private void OnVisitList(object sender, VisitListEventArgs e)
    {
      ObservedElement element;
      observedElements.TryGetValue(e.ListOwner, out element);

      if (e.List is INotifyCollectionChanged)
      {
        // ContainsKey stops a list from getting a second handler when it is reached by more than
        // one subscribe walk.
        if (subscribeElements && !listOwners.ContainsKey(e.List))
        {
          ((INotifyCollectionChanged)e.List).CollectionChanged +=
                new NotifyCollectionChangedEventHandler(OnCollectionChanged);
          listOwners.Add(e.List, element);
        }
        else if(!subscribeElements && element == null)
        {
          ((INotifyCollectionChanged)e.List).CollectionChanged -=
                new NotifyCollectionChangedEventHandler(OnCollectionChanged);
          listOwners.Remove(e.List);
        }
      }
    }

    /// <summary>
    /// On its first subscribe visit, an element must notify both before and after a change; if only
    /// PropertyChanging is present, that handler is removed again before throwing, so nothing is
    /// left half-attached. A repeat visit adds one to the count.
    /// </summary>
    private void OnVisit(object sender, VisitEventArgs e)
    {
      ObservedElement element;
      observedElements.TryGetValue(e.VisitedElement, out element);

      if (subscribeElements)
      {				
        if (element == null)
        {
          if (e.VisitedElement is INotifyPropertyChanging)
            ((INotifyPropertyChanging)e.VisitedElement).PropertyChanging +=
                  new PropertyChangingEventHandler(OnPropertyChanging);
          else
            throw new ArgumentException("Element should implement INotifyPropertyChanging interface");

          if (e.VisitedElement is INotifyPropertyChanged)
            ((INotifyPropertyChanged)e.VisitedElement).PropertyChanged +=
                  new PropertyChangedEventHandler(OnPropertyChanged);
          else
          {
            ((INotifyPropertyChanging)e.VisitedElement).PropertyChanging -= 
              new PropertyChangingEventHandler(OnPropertyChanging);
            throw new ArgumentException("Element should implement INotifyPropertyChanged interface");
          }

          element = new ObservedElement(e.VisitedElement, subscribeElementsInitialCount);
          observedElements.Add(e.VisitedElement, element);
        }
        else
          element.Count += 1;
      }
      else
      {
        if (element == null)
          throw new ArgumentException("Element should be subscribed first");

        // Example: an element subscribed twice has Count 2; the first unsubscribe walk leaves 1
        // with handlers still attached, and the second reaches 0, detaches and removes the entry.
        element.Count -= 1;

        if (element.Count == 0)
        {
          if (e.VisitedElement is INotifyPropertyChanging)
            ((INotifyPropertyChanging)e.VisitedElement).PropertyChanging -=
                  new PropertyChangingEventHandler(OnPropertyChanging);
          if (e.VisitedElement is INotifyPropertyChanged)
            ((INotifyPropertyChanged)e.VisitedElement).PropertyChanged -=
                  new PropertyChangedEventHandler(OnPropertyChanged);
          observedElements.Remove(element.Element);
        }
      }
    }

    #region Undo Related Event Handlers
    /// <summary>
    /// Added items are subscribed with the owner's count, and removed items are unsubscribed,
    /// before any notification is sent. The name chosen here labels an automatically opened
    /// transaction.
    /// </summary>
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      String name = "";
      IList list = sender as IList;
      if (list == null)
        throw new ArgumentException("sender should implement IList interface");
      
      // The indexer throws if the list was not attached through a subscribe walk.
      ObservedElement element = listOwners[list];

      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          {
            foreach (object newItem in e.NewItems)
              Subscribe(element, newItem);
            name = "Element(s) added";
            break;
          }
        case NotifyCollectionChangedAction.Remove:
        case NotifyCollectionChangedAction.Reset:
          {
            foreach (object oldItem in e.OldItems)
              Unsubscribe(oldItem);
            name = "Element(s) removed";
            break;
          }
        case NotifyCollectionChangedAction.Replace:
          {
            foreach (object oldItem in e.OldItems)
              Unsubscribe(oldItem);
            foreach (object newItem in e.NewItems)
              Subscribe(element, newItem);
            name = "Element(s) replaced";
            break;
          }
        case NotifyCollectionChangedAction.Move:
          {
            name = "Element(s) moved";
            break;
          }
      }
      
      // During a replay, the change is only reported with the suspended flag set; no undo unit or
      // transaction is created.
      if (suspendCounter > 0)
      {
        DeliverListChanged(new DomModelCollectionChangedEventArgs(element.Element, list, e, true));
        return;
      }
    
      // A read-only list outside a transaction gets neither a transaction nor an undo unit, only
      // the notification.
      bool startTransaction = !IsInTransaction && !list.IsReadOnly;
      bool commit = false;
      if (startTransaction)
        StartTransaction(name);
      try
      {
        if (!list.IsReadOnly)
          this.UndoManager.Add(new ListChangeUndoUnit(list, e));
        DeliverListChanged(new DomModelCollectionChangedEventArgs(element.Element, list, e, false));
        // Commit is set only if delivery finished without throwing, so an exception from a
        // listener closes the transaction as a rollback.
        commit = true;
      }
      finally
      {
        if (startTransaction)
          CloseTransaction(commit);
      }
    }

    /// <summary>
    /// Holds the unit captured in OnPropertyChanging until the matching OnPropertyChanged; it pairs
    /// the two calls for one property on one sender.
    /// </summary>
    private PropertyChangeUndoUnit propertyUndoUnit = null;

    /// <summary>
    /// The undo unit must be built here because its constructor reads the property's current value,
    /// which is still the old one at this point. A null or empty name, a missing property or a
    /// read-only property leaves no pending unit.
    /// </summary>
    private void OnPropertyChanging(object sender, PropertyChangingEventArgs e)
    {
      PropertyInfo propertyInfo = null;
      if (!String.IsNullOrEmpty(e.PropertyName))
        propertyInfo = sender.GetType().GetProperty(e.PropertyName);

      if (propertyInfo != null && propertyInfo.CanWrite)
        propertyUndoUnit = new PropertyChangeUndoUnit(sender, propertyInfo);
      else
        propertyUndoUnit = null;
      
      DeliverPropertyChanging(new DomModelPropertyChangingEventArgs(sender, e, suspendCounter > 0));
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // No pending unit means the property cannot be restored, so listeners are told with no undo
      // step recorded.
      if (propertyUndoUnit == null)
      {
        DeliverPropertyChanged(new DomModelPropertyChangedEventArgs(sender, e, false));
        return;
      }

      if (propertyUndoUnit.PropertyInfo.Name != e.PropertyName
        || propertyUndoUnit.Owner != sender)
        throw new InvalidOperationException("Call to PropertyChanged without corresponding PropertyChanging call");

      bool startTransaction = false;
      bool commit = false;
      // The transaction name prefers a non-default DisplayName: "Table Name" gives "Table Name
      // change", while a property Name with no display name gives "Name change".
      if (!IsInTransaction)
      {
        startTransaction = true;
        string transactionName = null;
        object[] customAttributes = 
          propertyUndoUnit.PropertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
        if (customAttributes != null && customAttributes.Length == 1)
        {
          DisplayNameAttribute disaplyNameAttribute = customAttributes[0] as DisplayNameAttribute;
          if (disaplyNameAttribute != null  && !disaplyNameAttribute.IsDefaultAttribute())
            transactionName = String.Format("{0} change", disaplyNameAttribute.DisplayName);
        }
        if (transactionName == null)
          transactionName = String.Format("{0} change", propertyUndoUnit.PropertyInfo.Name);

        StartTransaction(transactionName);
      }
      
      try
      {
        UndoManager.Add(propertyUndoUnit);
        // Cleared after it is added, so a later PropertyChanged without a fresh PropertyChanging
        // takes the no-unit path above.
        propertyUndoUnit = null;
        DeliverPropertyChanged(new DomModelPropertyChangedEventArgs(sender, e, suspendCounter > 0));
        commit = true;
      }
      finally
      {
        if (startTransaction)
          CloseTransaction(commit);
      }
    }

    /// <summary>
    /// Nesting depth of suspensions; any value above zero means a transaction replay is in
    /// progress.
    /// </summary>
    private int suspendCounter = 0;

    private ObservableTransaction undoTransaction = null;

    private void UndoTransactionExecuting(object sender, EventArgs e)
    {
      SuspendStructureChangesUndo();
      DeliverEventGroupStarted();
    }

    private void UndoTransactionExecuted(object sender, EventArgs e)
    {
      DeliverEventGroupEnded();
      ResumeStructureChangesUndo();
    }

    internal void SuspendStructureChangesUndo()
    {
      ++suspendCounter;
    }

    /// <summary>
    /// Never goes below zero, so an unmatched resume has no effect.
    /// </summary>
    internal void ResumeStructureChangesUndo()
    {
      if (suspendCounter > 0)
        --suspendCounter;
    }

    /// <summary>
    /// An empty transaction is closed as not committed: Commit() with no recorded changes sends
    /// TransactionEnding(true) but TransactionEnded(false). The field is cleared before
    /// TransactionEnded, so listeners already see IsInTransaction as false.
    /// </summary>
    private void CloseTransaction(bool commit)
    {
      DeliverTransactionEnding(new TranscationEndingEventArgs(commit));
      if (undoTransaction.ChildCount == 0)
        commit = false;
      UndoManager.Close(undoTransaction, commit);
      undoTransaction = null;
      DeliverTransactionEnded(new TranscationEndedEventArgs(commit));
    }

    #endregion
    #endregion

  }

}
