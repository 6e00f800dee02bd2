using System;
using System.Runtime.DurableInstancing;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The store's own commands, which it runs on itself (not sent by the workflow runtime).
  internal static class StoreCommandNames
  {
    /// <summary>
    /// Every store command's name is this namespace plus the local name, such as
    /// "{urn:Devart.Common.WorkflowFoundation/commands}ExtendLock". Changing the namespace renames
    /// all of them.
    /// </summary>
    internal static readonly XNamespace Namespace = XNamespace.Get("urn:Devart.Common.WorkflowFoundation/commands");
  }

  public sealed class ExtendLockCommand : InstancePersistenceCommand
  {
    public ExtendLockCommand() : base(StoreCommandNames.Namespace.GetName("ExtendLock")) { }
  }

  public sealed class DetectRunnableInstancesCommand : InstancePersistenceCommand
  {
    public DetectRunnableInstancesCommand() : base(StoreCommandNames.Namespace.GetName("DetectRunnableInstances")) { }
  }

  public sealed class DetectActivatableWorkflowsCommand : InstancePersistenceCommand
  {
    public DetectActivatableWorkflowsCommand() : base(StoreCommandNames.Namespace.GetName("DetectActivatableWorkflows")) { }
  }

  public sealed class RecoverInstanceLocksCommand : InstancePersistenceCommand
  {
    public RecoverInstanceLocksCommand() : base(StoreCommandNames.Namespace.GetName("RecoverInstanceLocks")) { }
  }

  public sealed class UnlockInstanceCommand : InstancePersistenceCommand
  {
    /// <summary>
    /// The id, owner and version are fixed at construction; the setters are private.
    /// </summary>
    public UnlockInstanceCommand(Guid instanceId, long surrogateOwnerId, long instanceVersion)
      : base(StoreCommandNames.Namespace.GetName("UnlockInstance"))
    {
      InstanceId = instanceId;
      SurrogateOwnerId = surrogateOwnerId;
      InstanceVersion = instanceVersion;
    }

    public Guid InstanceId { get; private set; }
    public long SurrogateOwnerId { get; private set; }
    public long InstanceVersion { get; private set; }
  }
}
