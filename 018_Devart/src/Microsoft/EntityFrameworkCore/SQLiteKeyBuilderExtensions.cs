using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;
using System.ComponentModel;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// Obsolete SQLite-specific key naming that sets the same relational annotation as HasName.
  /// </summary>
  public static class SQLiteKeyBuilderExtensions
  {
    /// <summary>
    ///     Configures the constraint name for the unique constraint that the key maps to when targeting a SQLite.
    /// </summary>
    /// <param name="builder"> The builder for the key being configured. </param>
    /// <param name="name"> The constraint name. </param>
    /// <returns>
    ///     A builder to further configure the key.
    /// </returns>
    [Obsolete("Use HasName() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static KeyBuilder ForSQLiteHasName(this KeyBuilder builder, string name)
    {
      Check.NotNull(builder, "builder");

      // Name is not validated, so null or empty values reach the annotation unchanged.
      builder.Metadata.SQLite().Name = name;

      return builder;
    }
  }
}
