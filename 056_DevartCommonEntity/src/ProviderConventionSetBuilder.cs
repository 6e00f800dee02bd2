using Microsoft.EntityFrameworkCore.Metadata.Conventions.Internal;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Uses the standard relational conventions without change.
  /// </summary>
  internal class ProviderConventionSetBuilder : RelationalConventionSetBuilder
  {
    public ProviderConventionSetBuilder(RelationalConventionSetBuilderDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}
