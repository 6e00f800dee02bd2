using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;
using System.ComponentModel;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// Obsolete SQLite-specific table mapping kept for compatibility; it writes the same relational
  /// table-name annotation as ToTable.
  /// </summary>
  public static class SQLiteEntityTypeBuilderExtensions
  {
    /// <summary>
    ///     Configures the table that the entity maps to when targeting SQLite.
    /// </summary>
    /// <param name="builder"> The builder for the entity type being configured. </param>
    /// <param name="name"> The name of the table. </param>
    /// <returns>
    ///     A builder to further configure the entity type.
    /// </returns>
    [Obsolete("Use ToTable() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static EntityTypeBuilder ForSQLiteToTable(this EntityTypeBuilder builder, string name)
    {
      Check.NotNull(builder, "builder");

      // A null name is not checked here and is passed straight to the relational annotation.
      builder.Metadata.SQLite().TableName = name;

      return builder;
    }

    /// <summary>
    ///     Configures the table that the entity maps to when targeting SQLite.
    /// </summary>
    /// <typeparam name="TEntity"> The entity type being configured. </typeparam>
    /// <param name="builder"> The builder for the entity type being configured. </param>
    /// <param name="name"> The name of the table. </param>
    /// <returns>
    ///     A builder to further configure the entity type.
    /// </returns>
    [Obsolete("Use ToTable() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static EntityTypeBuilder<TEntity> ForSQLiteToTable<TEntity>(this EntityTypeBuilder<TEntity> builder, string name)
      where TEntity : class
    {
      // The cast back is valid because the non-generic overload returns the same builder instance
      // it was given.
      return (EntityTypeBuilder<TEntity>)ForSQLiteToTable((EntityTypeBuilder)builder, name);
    }
  }
}
