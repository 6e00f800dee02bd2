using System;
using System.Collections.Generic;
using System.Runtime.DurableInstancing;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The base of the database instance stores: their settings, the owner lock they hold in the database, the
  // lock each instance handle holds, and the way the runtime's commands reach the derived store.
  public abstract class DbInstanceStore : InstanceStore
  {
    protected static readonly TimeSpan defaultConnectionOpenTime = TimeSpan.FromSeconds(15);

    [ThreadStatic]
    private static bool dispatching;

    protected DbInstanceStoreLock storeLock;
    private string cachedConnectionString;

    protected DbInstanceStore(string connectionString)
    {
      ConnectionString = connectionString;
      storeLock = new DbInstanceStoreLock(this);
      HostLockRenewalPeriod = TimeSpan.FromSeconds(30);
      RunnableInstancesDetectionPeriod = TimeSpan.FromSeconds(5);
      Promotions = new Dictionary<string, Tuple<List<XName>, List<XName>>>();
    }

    public string ConnectionString { get; set; }
    public InstanceEncodingOption InstanceEncodingOption { get; set; }
    public InstanceCompletionAction InstanceCompletionAction { get; set; }
    public InstanceLockedExceptionAction InstanceLockedExceptionAction { get; set; }
    public TimeSpan HostLockRenewalPeriod { get; set; }
    public TimeSpan RunnableInstancesDetectionPeriod { get; set; }
    public bool EnqueueRunCommands { get; set; }
    public Guid WorkflowHostType { get; set; }

    // Promotion name -> the property names stored as text and those stored serialized.
    public Dictionary<string, Tuple<List<XName>, List<XName>>> Promotions { get; private set; }

    // The lock timeout the database keeps: the renewal period plus room for one late renewal.
    public TimeSpan BufferedHostLockRenewalPeriod
    {
      get { return HostLockRenewalPeriod + TimeSpan.FromTicks(HostLockRenewalPeriod.Ticks / 2); }
    }

    internal DbInstanceStoreLock StoreLock { get { return storeLock; } }

    public string CachedConnectionString
    {
      get
      {
        if (cachedConnectionString == null)
          cachedConnectionString = CreateCachedConnectionString();
        return cachedConnectionString;
      }
    }

    protected abstract string CreateCachedConnectionString();

    public abstract IAsyncResult BeginTryCommandInternal(InstancePersistenceContext context, InstancePersistenceCommand command,
      TimeSpan timeout, AsyncCallback callback, object state);

    // The runtime's entry: the derived store takes the commands it knows; a command it hands back to this
    // base goes to InstanceStore, which declines it.
    protected override IAsyncResult BeginTryCommand(InstancePersistenceContext context, InstancePersistenceCommand command,
      TimeSpan timeout, AsyncCallback callback, object state)
    {
      if (dispatching)
        return base.BeginTryCommand(context, command, timeout, callback, state);
      dispatching = true;
      try
      {
        return BeginTryCommandInternal(context, command, timeout, callback, state);
      }
      finally
      {
        dispatching = false;
      }
    }

    protected override bool EndTryCommand(IAsyncResult result)
    {
      if (result is DbInstanceStoreAsyncResult)
      {
        AsyncResult.End(result);
        return true;
      }
      return base.EndTryCommand(result);
    }

    // A store-wide command (lock renewal, detection, unlock of a freed handle): no context, no transaction.
    internal IAsyncResult BeginStoreCommand(InstancePersistenceCommand command)
    {
      return BeginTryCommandInternal(null, command, TimeSpan.FromMinutes(1), null, null);
    }

    protected override object OnNewInstanceHandle(InstanceHandle instanceHandle)
    {
      return new InstanceLockTracking(this);
    }

    protected override void OnFreeInstanceHandle(InstanceHandle instanceHandle, object userContext)
    {
      ((InstanceLockTracking)userContext).HandleFreed();
    }

    // Raises or clears an event for the owners of this store.
    public void UpdateEventStatus(bool signal, InstancePersistenceEvent persistenceEvent)
    {
      foreach (InstanceOwner owner in GetInstanceOwners())
      {
        if (signal)
          SignalEvent(persistenceEvent, owner);
        else
          ResetEvent(persistenceEvent, owner);
      }
    }
  }
}
