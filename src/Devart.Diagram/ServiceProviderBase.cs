using System;
using System.Collections.Generic;

namespace Devart.Diagram
{
  // A type-keyed service registry that falls back to a parent provider.
  public class ServiceProviderBase : IServiceProvider
  {
    private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

    public ServiceProviderBase() { }
    public ServiceProviderBase(IServiceProvider parentProvider) { ParentProvider = parentProvider; }

    public IServiceProvider ParentProvider { get; set; }

    public void AddService(Type type, object service) { services[type] = service; }
    public void AddService<T>(T service) { services[typeof(T)] = service; }
    public void RemoveService(Type type) { services.Remove(type); }

    public object GetService(Type type)
    {
      object s;
      if (services.TryGetValue(type, out s)) return s;
      foreach (var v in services.Values)
        if (type.IsInstanceOfType(v)) return v;
      return ParentProvider != null ? ParentProvider.GetService(type) : null;
    }

    public T GetService<T>() where T : class { return GetService(typeof(T)) as T; }
  }
}
