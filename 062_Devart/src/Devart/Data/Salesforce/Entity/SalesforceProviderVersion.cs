/*
 * Shared provider version for Salesforce, named by the ProviderName constant. The constructor is
 * private and the static constructor fills Instance, so Instance is the only object the class
 * creates and it is ready before the type is first used.
 */
using System.Diagnostics.CodeAnalysis;
using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.Salesforce.Entity
{
  internal class SalesforceProviderVersion : NamedProviderVersion
  {
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "We should initialize it in static constructor")]
    public static SalesforceProviderVersion Instance;
    public const string ProviderName = "Salesforce";

    private SalesforceProviderVersion() : base(ProviderName)
    {
    }

    static SalesforceProviderVersion() => Instance = new SalesforceProviderVersion();
  }
}
