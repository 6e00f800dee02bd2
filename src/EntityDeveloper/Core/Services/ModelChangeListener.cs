using Devart.ObjectModel;

namespace EntityDeveloper
{
  // A per-model service that follows the model's edits through its notification mediator; while
  // suspended, or for the steps of undo and redo, it lets them pass.
  public abstract class ModelChangeListener : INotificationListener
  {
    private readonly ContextModel model;
    private int suspendCount;

    protected ModelChangeListener(ContextModel model)
    {
      this.model = model;
    }

    public ContextModel Model
    {
      get { return model; }
    }

    public bool IsSuspended
    {
      get { return suspendCount > 0; }
    }

    public void Suspend()
    {
      suspendCount++;
    }

    public void Resume()
    {
      if (suspendCount > 0)
        suspendCount--;
    }

    protected virtual void OnPropertyChanging(object owner, string propertyName)
    {
    }

    protected virtual void OnPropertyChanged(object owner, string propertyName)
    {
    }

    protected virtual void OnListChanged(object listOwner, NotifyCollectionChangedEventArgs e)
    {
    }

    void INotificationListener.PorpertyChanging(DomModelPropertyChangingEventArgs e)
    {
      if (!IsSuspended && !e.InUndoOrRedo)
        OnPropertyChanging(e.Owner, e.EventArgs.PropertyName);
    }

    void INotificationListener.PropertyChanged(DomModelPropertyChangedEventArgs e)
    {
      if (!IsSuspended && !e.InUndoOrRedo)
        OnPropertyChanged(e.Owner, e.EventArgs.PropertyName);
    }

    void INotificationListener.ListChanged(DomModelCollectionChangedEventArgs e)
    {
      if (!IsSuspended && !e.InUndoOrRedo)
        OnListChanged(e.ListOwner, e.CollectionChangedArgs);
    }

    void INotificationListener.TransactionStarting() { }
    void INotificationListener.TransactionStarted() { }
    void INotificationListener.TransactionEnding(TranscationEndingEventArgs e) { }
    void INotificationListener.TransactionEnded(TranscationEndedEventArgs e) { }
    void INotificationListener.EventGroupStarted() { }
    void INotificationListener.EventGroupEnded() { }
  }
}
