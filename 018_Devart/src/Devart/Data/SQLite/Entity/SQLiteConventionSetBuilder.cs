using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Internal;

using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Internal;
using Microsoft.EntityFrameworkCore.Query.ExpressionTranslators.Internal;
using Microsoft.EntityFrameworkCore.Query.Sql.Internal;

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
    public SQLiteConventionSetBuilder(RelationalConventionSetBuilderDependencies dependencies)
      : base(dependencies)
    {
    }

    /// <summary>
    /// Hides the base property with a typed view; the cast fails if base storage is a different
    /// storage type.
    /// </summary>
    internal new SQLiteStorage Storage => (SQLiteStorage)base.Storage;
  }
}
