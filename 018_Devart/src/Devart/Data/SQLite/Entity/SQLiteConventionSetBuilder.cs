using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Internal;

using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Represents set of conventions for SQLite Entity Provider. 
  /// </summary>
  public class SQLiteConventionSetBuilder : EntityConventionSetBuilder
  {
    /// <summary>
    /// Initializes a new instance of the SQLiteConventionSetBuilder class.
    /// </summary>
    public SQLiteConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }

    /// <summary>
    /// Hides the base property with a typed view; the cast fails if base storage is a different
    /// storage type.
    /// </summary>
    internal new SQLiteStorage Storage => (SQLiteStorage)base.Storage;
  }
}
