/*
 * Convention set builder that keeps EF Core's relational conventions unchanged and only forwards
 * both dependency sets to RelationalConventionSetBuilder.
 */
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

namespace Devart.Common.Entity
{
  internal class ProviderConventionSetBuilder : RelationalConventionSetBuilder
  {
    public ProviderConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies,
      RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }
  }
}
