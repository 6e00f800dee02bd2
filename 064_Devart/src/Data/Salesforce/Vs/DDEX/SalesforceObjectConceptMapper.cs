/*
 * Maps native Salesforce type names to ADO.NET types through SalesforceNativeTypes. Each lookup
 * first resolves the name to a DbType, and the provider type (as an int) and the framework Type
 * are then derived from that DbType, not from the name.
 */
using System;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  public sealed class SalesforceObjectConceptMapper : Common.Vs.DDEX.DbObjectConceptMapper
  {
    internal override int GetProviderTypeFromNativeType(string nativeType)
    {
      return (int)SalesforceNativeTypes.GetProviderType(SalesforceNativeTypes.GetDbType(nativeType));
    }

    internal override System.Data.DbType GetDbTypeFromNativeType(string nativeType)
    {
      return SalesforceNativeTypes.GetDbType(nativeType);
    }

    internal override Type GetFrameworkTypeFromNativeType(string nativeType)
    {
      return SalesforceNativeTypes.GetFrameworkType(SalesforceNativeTypes.GetDbType(nativeType));
    }
  }
}
