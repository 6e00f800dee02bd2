/*
 * Convention set builder registered for Salesforce as the IProviderConventionSetBuilder. It adds
 * nothing and passes both dependency sets to RelationalConventionSetBuilder, so the relational
 * conventions apply unchanged.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

namespace Devart.Data.Salesforce.Entity
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

  public class SalesforceConventionSetBuilder : RelationalConventionSetBuilder
  {
    public SalesforceConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }
  }

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
}
