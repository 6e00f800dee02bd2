using System;
using System.Runtime.DurableInstancing;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  public static class StoreUtilities
  {
    // The exception the runtime expects for a result code of the store's procedures; null on success.
    public static Exception CheckResult(XName commandName, CommandResult result, Guid instanceId)
    {
      // Several codes share one exception type: a lost lock and a stale version both give
      // InstanceLockLostException.
      switch (result)
      {
        case CommandResult.Success:
          return null;
        case CommandResult.InstanceNotFound:
          return new InstanceNotReadyException(commandName, instanceId);
        case CommandResult.InstanceLockNotAcquired:
          return new InstanceLockedException(commandName, instanceId);
        case CommandResult.InstanceAlreadyExists:
          return new InstanceCollisionException(commandName, instanceId);
        case CommandResult.InstanceLockLost:
        case CommandResult.StaleInstanceVersion:
          return new InstanceLockLostException(commandName, instanceId);
        case CommandResult.InstanceCompleted:
          return new InstanceCompleteException(commandName, instanceId);
        case CommandResult.KeyAlreadyExists:
          return new InstancePersistenceCommandException(commandName, instanceId, new InvalidOperationException("An instance key is already associated with another instance."));
        case CommandResult.KeyNotFound:
          return new InstancePersistenceCommandException(commandName, instanceId, new InvalidOperationException("The instance key was not found."));
        case CommandResult.KeyDisassociated:
          return new InstancePersistenceCommandException(commandName, instanceId, new InvalidOperationException("The instance key is no longer associated."));
        case CommandResult.HostLockExpired:
        case CommandResult.HostLockNotFound:
          // Both host lock codes give InstanceOwnerException, always with Guid.Empty as the owner
          // id.
          return new InstanceOwnerException(commandName, Guid.Empty);
        case CommandResult.InstanceAlreadyLockedToOwner:
          // The result code carries no version, so 0 is passed.
          return new InstanceAlreadyLockedToOwnerException(commandName, instanceId, 0);
        default:
          // Unlisted codes are wrapped with the code's enum name in the message, as "The store
          // returned X."
          return new InstancePersistenceCommandException(commandName, instanceId, new InvalidOperationException("The store returned " + result + "."));
      }
    }
  }

  // The instance is locked by this very owner under another handle: the lock can be reclaimed at its version.
  public class InstanceAlreadyLockedToOwnerException : InstancePersistenceCommandException
  {
    public InstanceAlreadyLockedToOwnerException(XName commandName, Guid instanceId, long instanceVersion)
      : base(commandName, instanceId)
    {
      InstanceVersion = instanceVersion;
    }

    public long InstanceVersion { get; private set; }
  }
}
