/*
 * Describes the EFCore provider with a fixed GUID, display name and invariant name, and builds one
 * instance when the type initializes.
 */
using System;

namespace EntityDeveloper
{
  internal class EFCoreProviderInfo : ProviderDescriptor
  {
    private EFCoreProviderInfo()
    {
    }

    public override Guid ProviderGuid() => new Guid("4217975B-31C7-4809-8939-15912B544B7E");

    public override string DisplayName() => "EFCore";

    public override string ProviderInvariantName() => "EFCoreProviderID";

    /// <summary>
    /// The private constructor allows creation only inside this class, and this static constructor
    /// runs once, so it makes a single instance.
    /// </summary>
    static EFCoreProviderInfo() => EFCoreProviderInfo.md = new EFCoreProviderInfo();
  }
}
