using System;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The names under which the host puts its values into the instance data and metadata.
  public static class WorkflowNamespace
  {
    private static readonly XNamespace ns = XNamespace.Get("urn:System.Activities/4.0/properties");

    public static readonly XName WorkflowHostType = ns.GetName("WorkflowHostType");
    public static readonly XName DefinitionIdentity = ns.GetName("DefinitionIdentity");
  }

  public static class WorkflowServiceNamespace
  {
    private static readonly XNamespace ns = XNamespace.Get("urn:System.ServiceModel.Activities/4.0/properties");

    public static readonly XName Service = ns.GetName("Service");
    public static readonly XName SiteName = ns.GetName("SiteName");
    public static readonly XName RelativeApplicationPath = ns.GetName("RelativeApplicationPath");
    public static readonly XName RelativeServicePath = ns.GetName("RelativeServicePath");
    public static readonly XName SuspendReason = ns.GetName("SuspendReason");
    public static readonly XName SuspendException = ns.GetName("SuspendException");
  }

  public static class PersistenceMetadataNamespace
  {
    private static readonly XNamespace ns = XNamespace.Get("urn:System.Runtime.DurableInstancing/4.0/metadata");

    public static readonly XName ActivationType = ns.GetName("ActivationType");

    public static class ActivationTypes
    {
      // The host that activates workflow services on demand.
      public static readonly XName StartWorkflowApp = ns.GetName("WAS");
    }

    public static class Constants
    {
      // The activation an owner takes on for the whole machine's services.
      public static readonly XName ConsistencyScopeValue = ActivationTypes.StartWorkflowApp;
    }
  }

  public static class SqlWorkflowInstanceStoreConstants
  {
    private static readonly XNamespace ns = XNamespace.Get("urn:System.Activities/4.0/properties");

    public static readonly string MachineName = Environment.MachineName;
    public static readonly XName StatusPropertyName = ns.GetName("Status");
    public static readonly XName BinaryBlockingBookmarksPropertyName = ns.GetName("Bookmarks");
    public static readonly XName PendingTimerExpirationPropertyName = ns.GetName("TimerExpirationTime");
  }

  // Marks a metadata value removed in a stored metadata change.
  [Serializable]
  public sealed class DeletedMetadataValue
  {
  }

  public enum SuspensionState
  {
    None = 0,
    Suspended = 1,
    UnSuspended = 2
  }

  public static class HashHelper
  {
    // A 16-byte hash, so that it makes a Guid.
    public static byte[] ComputeHash(byte[] buffer)
    {
      using (var md5 = MD5.Create())
        return md5.ComputeHash(buffer);
    }
  }
}
