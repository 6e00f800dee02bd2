// Stand-in for the workflow runtime's persistence commands and events (System.Activities.DurableInstancing,
// not in Mono), written from the instance stores that execute them. The commands carry what the host puts
// into them; Mono's System.Runtime.DurableInstancing runs them against the store.
using System;
using System.Collections.Generic;
using System.Runtime.DurableInstancing;
using System.Xml.Linq;

namespace System.Activities.DurableInstancing
{
  internal static class CommandNames
  {
    internal static readonly XNamespace Namespace = XNamespace.Get("urn:System.Activities/4.0/commands");
  }

  public sealed class CreateWorkflowOwnerCommand : InstancePersistenceCommand
  {
    /// <summary>
    /// This stub has no Validate check, unlike the runtime's command, which throws when the handle
    /// is already bound to an instance owner.
    /// </summary>
    public CreateWorkflowOwnerCommand() : base(CommandNames.Namespace.GetName("CreateWorkflowOwner")) { }

    public IDictionary<XName, InstanceValue> InstanceOwnerMetadata { get; } = new Dictionary<XName, InstanceValue>();
  }

  public sealed class CreateWorkflowOwnerWithIdentityCommand : InstancePersistenceCommand
  {
    public CreateWorkflowOwnerWithIdentityCommand() : base(CommandNames.Namespace.GetName("CreateWorkflowOwnerWithIdentity")) { }

    public IDictionary<XName, InstanceValue> InstanceOwnerMetadata { get; } = new Dictionary<XName, InstanceValue>();
  }

  public sealed class DeleteWorkflowOwnerCommand : InstancePersistenceCommand
  {
    public DeleteWorkflowOwnerCommand() : base(CommandNames.Namespace.GetName("DeleteWorkflowOwner")) { }
  }

  public sealed class SaveWorkflowCommand : InstancePersistenceCommand
  {
    public SaveWorkflowCommand() : base(CommandNames.Namespace.GetName("SaveWorkflow")) { }

    public bool UnlockInstance { get; set; }
    public bool CompleteInstance { get; set; }
    public IDictionary<XName, InstanceValue> InstanceData { get; } = new Dictionary<XName, InstanceValue>();
    public IDictionary<XName, InstanceValue> InstanceMetadataChanges { get; } = new Dictionary<XName, InstanceValue>();
    public IDictionary<Guid, IDictionary<XName, InstanceValue>> InstanceKeysToAssociate { get; } = new Dictionary<Guid, IDictionary<XName, InstanceValue>>();
    public ICollection<Guid> InstanceKeysToComplete { get; } = new List<Guid>();
    public ICollection<Guid> InstanceKeysToFree { get; } = new List<Guid>();
    public IDictionary<Guid, IDictionary<XName, InstanceValue>> InstanceKeyMetadataChanges { get; } = new Dictionary<Guid, IDictionary<XName, InstanceValue>>();

    protected override bool AutomaticallyAcquiringLock { get { return true; } }
  }

  public sealed class LoadWorkflowCommand : InstancePersistenceCommand
  {
    public LoadWorkflowCommand() : base(CommandNames.Namespace.GetName("LoadWorkflow")) { }

    public bool AcceptUninitializedInstance { get; set; }

    protected override bool AutomaticallyAcquiringLock { get { return true; } }
  }

  public sealed class LoadWorkflowByInstanceKeyCommand : InstancePersistenceCommand
  {
    public LoadWorkflowByInstanceKeyCommand() : base(CommandNames.Namespace.GetName("LoadWorkflowByInstanceKey")) { }

    public bool AcceptUninitializedInstance { get; set; }
    public Guid LookupInstanceKey { get; set; }
    public Guid AssociateInstanceKeyToInstanceId { get; set; }
    public IDictionary<Guid, IDictionary<XName, InstanceValue>> InstanceKeysToAssociate { get; } = new Dictionary<Guid, IDictionary<XName, InstanceValue>>();

    protected override bool AutomaticallyAcquiringLock { get { return true; } }
  }

  public sealed class TryLoadRunnableWorkflowCommand : InstancePersistenceCommand
  {
    public TryLoadRunnableWorkflowCommand() : base(CommandNames.Namespace.GetName("TryLoadRunnableWorkflow")) { }

    protected override bool AutomaticallyAcquiringLock { get { return true; } }
  }

  public sealed class QueryActivatableWorkflowsCommand : InstancePersistenceCommand
  {
    public QueryActivatableWorkflowsCommand() : base(CommandNames.Namespace.GetName("QueryActivatableWorkflows")) { }
  }

  public sealed class HasRunnableWorkflowEvent : InstancePersistenceEvent<HasRunnableWorkflowEvent>
  {
    public HasRunnableWorkflowEvent() : base(CommandNames.Namespace.GetName("HasRunnableWorkflow")) { }
  }

  public sealed class HasActivatableWorkflowEvent : InstancePersistenceEvent<HasActivatableWorkflowEvent>
  {
    public HasActivatableWorkflowEvent() : base(CommandNames.Namespace.GetName("HasActivatableWorkflow")) { }
  }

  public sealed class ActivatableWorkflowsQueryResult : InstanceStoreQueryResult
  {
    public ActivatableWorkflowsQueryResult(IEnumerable<IDictionary<XName, object>> parameters)
    {
      ActivationParameters = new List<IDictionary<XName, object>>(parameters);
    }

    public List<IDictionary<XName, object>> ActivationParameters { get; }
  }
}

namespace System.Activities.Hosting
{
  [Serializable]
  public sealed class BookmarkInfo
  {
    public BookmarkInfo(string bookmarkName, string ownerDisplayName)
    {
      BookmarkName = bookmarkName;
      OwnerDisplayName = ownerDisplayName;
    }

    public string BookmarkName { get; }
    public string OwnerDisplayName { get; }
  }
}
