using System.Collections.Generic;
using Devart.ObjectModel;

namespace EntityDeveloper.ModelServices
{
  // Per-model change notifications: subscribed listeners are attached to the model's notification mediator.
  public class NotificationService : IModelContainer
  {
    private readonly List<INotificationListener> listeners = new List<INotificationListener>();

    public ContextModel Model { get; private set; }

    public void Initialize(ContextModel contextModel)
    {
      Model = contextModel;
    }

    private NotificationMediator Mediator
    {
      get { return Model == null ? null : Services.GetUndoHelper(Model).NotificationMediator; }
    }

    public void Subscribe(INotificationListener listener)
    {
      // A null or already subscribed listener is ignored, so each listener reaches the mediator at
      // most once.
      if (listener == null || listeners.Contains(listener))
        return;
      listeners.Add(listener);
      // Without a model there is no mediator, so the listener is only recorded in the list.
      NotificationMediator mediator = Mediator;
      if (mediator != null)
        mediator.AddListener(listener);
    }

    public void Unsubscribe(INotificationListener listener)
    {
      // Remove is false for a listener never subscribed, so the mediator is only asked to drop
      // listeners this service added.
      if (!listeners.Remove(listener))
        return;
      NotificationMediator mediator = Mediator;
      if (mediator != null)
        mediator.RemoveListener(listener);
    }
  }
}
