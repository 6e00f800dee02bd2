using System;

namespace EntityDeveloper.ModelServices
{
  // A listener's subscription to a model service (ServiceType names the service).
  public class Subscription
  {
    public Subscription(Type serviceType, object listener)
    {
      ServiceType = serviceType;
      Listener = listener;
    }

    public Type ServiceType { get; private set; }
    public object Listener { get; private set; }
  }
}
