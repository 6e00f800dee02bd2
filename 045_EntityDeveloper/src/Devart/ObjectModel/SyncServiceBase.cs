using System;

namespace Devart.ObjectModel
{
  /// <summary>
  /// Base class for synchronous services. Service is automatically registered with NotificationMediator passed in constructor.
  /// </summary>
  public abstract class SyncServiceBase : INotificationListener
  {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the SyncServiceBase class.
    /// </summary>
    /// <param name="notificationMediator">The notification mediator.</param>
    public SyncServiceBase(NotificationMediator notificationMediator)
    {
      if (notificationMediator == null)
        throw new ArgumentNullException("notificationMediator");

      this.notificationMediator = notificationMediator;
      // The mediator keeps this service in its listener list until RemoveListener is called on it.
      notificationMediator.AddListener(this);
    }

    #endregion

    #region Methods

    #region INotificationListener members

    /// <summary>
    /// Called after property changed event. Implemetation simply calls <see cref="OnPropertyChanged"/> member.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    void INotificationListener.PropertyChanged(DomModelPropertyChangedEventArgs e)
    {
      // PropertyChanged arrives in reverse registration order, and PropertyChanging arrives in
      // registration order.
      OnPropertyChanged(e);
    }

    /// <summary>
    /// Called after property changing event. Implemetation simply calls <see cref="OnPropertyChanging"/> member.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    void INotificationListener.PorpertyChanging(DomModelPropertyChangingEventArgs e)
    {
      OnPropertyChanging(e);
    }

    /// <summary>
    /// Called after list changed event. Implemetation simply calls <see cref="OnListChanged"/> member.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    void INotificationListener.ListChanged(DomModelCollectionChangedEventArgs e)
    {
      // Arrives after the list has already changed and after subscriptions for added or removed
      // items have been updated. There is no matching before-notification.
      OnListChanged(e);
    }

    /// <summary>
    /// Called before transaction started event. Implemetation simply calls <see cref="OnTransactionStarting"/> member.
    /// </summary>
    void INotificationListener.TransactionStarting()
    {
      // Raised only when no transaction is open, and before the new transaction is available
      // through Transaction.
      OnTransactionStarting();
    }

    /// <summary>
    /// Called after transaction started event. Implemetation simply calls <see cref="OnTransactionStarted"/> member.
    /// </summary>
    void INotificationListener.TransactionStarted()
    {
      OnTransactionStarted();
    }

    /// <summary>
    /// Called before transaction ending event. Implemetation simply calls <see cref="OnTransactionEnding"/> member.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    void INotificationListener.TransactionEnding(TranscationEndingEventArgs e)
    {
      // Carries the requested outcome, which may differ from the one later reported to
      // TransactionEnded.
      OnTransactionEnding(e);
    }

    /// <summary>
    /// Called after transaction ended event. Implemetation simply calls <see cref="OnTransactionEnded"/> member.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    void INotificationListener.TransactionEnded(TranscationEndedEventArgs e)
    {
      // Commit can be false even after a commit request when the transaction recorded nothing.
      OnTransactionEnded(e);
    }

    /// <summary>
    /// Called after event group started event. Implemetation simply calls <see cref="OnEventGroupStarted"/> member.
    /// </summary>
    void INotificationListener.EventGroupStarted()
    {
      // Also raised when the undo manager executes a transaction, and then no transaction
      // notifications surround it.
      OnEventGroupStarted();
    }

    /// <summary>
    /// Called after event group ended event. Implemetation simply calls <see cref="OnEventGroupEnded"/> member.
    /// </summary>
    void INotificationListener.EventGroupEnded()
    {
      OnEventGroupEnded();
    }

    #endregion

    /// <summary>
    /// Called after property changed event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected virtual void OnPropertyChanged(DomModelPropertyChangedEventArgs e)
    { 
    }

    /// <summary>
    /// Called after property changing event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected virtual void OnPropertyChanging(DomModelPropertyChangingEventArgs e)
    { 
    }

    /// <summary>
    /// Called after list changed event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected virtual void OnListChanged(DomModelCollectionChangedEventArgs e)
    { 
    }

    /// <summary>
    /// Called before transaction started event.
    /// </summary>
    protected virtual void OnTransactionStarting()
    { 
    }

    /// <summary>
    /// Called after transaction started event.
    /// </summary>
    protected virtual void OnTransactionStarted()
    { 
    }

    /// <summary>
    /// Called before transaction ending event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected virtual void OnTransactionEnding(TranscationEndingEventArgs e)
    { 
    }

    /// <summary>
    /// Called after transaction ended event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected virtual void OnTransactionEnded(TranscationEndedEventArgs e)
    { 
    }

    /// <summary>
    /// Called after event group started event.
    /// </summary>
    protected virtual void OnEventGroupStarted()
    { 
    }

    /// <summary>
    /// Called after event group ended event.
    /// </summary>
    protected virtual void OnEventGroupEnded()
    { 
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the notification mediator.
    /// </summary>
    public NotificationMediator NotificationMediator
    {
      get { return notificationMediator; }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Set once in the constructor and never replaced.
    /// </summary>
    private NotificationMediator notificationMediator;

    #endregion

  }

}
