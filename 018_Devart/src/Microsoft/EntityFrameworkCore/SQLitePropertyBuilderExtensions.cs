using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Devart.Common.Entity;
using System;
using System.ComponentModel;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// Obsolete SQLite-specific property configuration that writes the same relational annotations as
  /// the general HasColumnName, HasColumnType and HasDefaultValueSql methods.
  /// </summary>
  public static class SQLitePropertyBuilderExtensions
  {
    /// <summary>
    ///     Configures the column name that the property maps to when targeting a SQLite.
    /// </summary>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="name"> The column name. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [Obsolete("Use HasColumnName() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static PropertyBuilder ForSQLiteHasColumnName(this PropertyBuilder builder, string name)
    {
      Check.NotNull(builder, "builder");
      // Null is accepted, which leaves the column name to convention; an empty name is rejected.
      Check.CanBeNullButNotEmpty(name, "name");

      builder.Metadata.SQLite().ColumnName = name;

      return builder;
    }

    /// <summary>
    ///     Configures the column name that the property maps to when targeting a SQLite.
    /// </summary>
    /// <typeparam name="TProperty"> The property type. </typeparam>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="name"> The column name. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [Obsolete("Use HasColumnName() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static PropertyBuilder<TProperty> ForSQLiteHasColumnName<TProperty>(this PropertyBuilder<TProperty> builder, string name)
    {
      // The generic overload forwards to the non-generic one and casts back; the cast holds
      // because the same builder instance is returned.
      return (PropertyBuilder<TProperty>)ForSQLiteHasColumnName((PropertyBuilder)builder, name);
    }

    /// <summary>
    ///     Configures the database type that the property maps to when targeting a SQLite.
    /// </summary>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="type"> The database type of the column. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use HasColumnType() method instead.")]
    public static PropertyBuilder ForSqliteHasColumnType(this PropertyBuilder builder, string type)
    {
      Check.NotNull(builder, "builder");
      // Null is accepted so the column type can fall back to the mapped default; an empty type is
      // rejected.
      Check.CanBeNullButNotEmpty(type, "type");

      builder.Metadata.SQLite().ColumnType = type;

      return builder;
    }

    /// <summary>
    ///     Configures the database type that the property maps to when targeting a SQLite.
    /// </summary>
    /// <typeparam name="TProperty"> The property type. </typeparam>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="type"> The database type of the column. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use HasColumnType() method instead.")]
    public static PropertyBuilder<TProperty> ForSQLiteHasColumnType<TProperty>(this PropertyBuilder<TProperty> builder, string type)
    {
      // Forwards to the differently cased ForSqliteHasColumnType, so both spellings must stay in
      // step.
      return (PropertyBuilder<TProperty>)ForSqliteHasColumnType((PropertyBuilder)builder, type);
    }

    /// <summary>
    ///     Configures the SQL expression used for the default value of the column that the property
    ///     maps to when targeting SQLite.
    ///     A default value is used when inserting a new entity and a value is not explicitly assigned
    ///     to the property.
    /// </summary>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="sql"> The SQL expression. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [Obsolete("Use HasDefaultValueSql() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static PropertyBuilder ForSQLiteHasDefaultValueSql(this PropertyBuilder builder, string sql)
    {
      Check.NotNull(builder, "builder");
      // Null is accepted and still marks the property as generated on add; an empty expression is
      // rejected.
      Check.CanBeNullButNotEmpty(sql, "sql");

      // The property is marked value-generated on add so inserts omit it and the database default
      // applies; this must come before setting the SQL so both changes go together.
      builder.ValueGeneratedOnAdd();
      builder.Metadata.SQLite().DefaultValueSql = sql;

      return builder;
    }

    /// <summary>
    ///     Configures the SQL expression used for the default value of the column that the property
    ///     maps to when targeting SQLite.
    ///     A default value is used when inserting a new entity and a value is not explicitly assigned
    ///     to the property.
    /// </summary>
    /// <typeparam name="TProperty"> The property type. </typeparam>
    /// <param name="builder"> The builder for the property being configured. </param>
    /// <param name="sql"> The SQL expression. </param>
    /// <returns>
    ///     A builder to further configure the property.
    /// </returns>
    [Obsolete("Use HasDefaultValueSql() method instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static PropertyBuilder<TProperty> ForSQLiteHasDefaultValueSql<TProperty>(this PropertyBuilder<TProperty> builder, string sql)
    {
      // Forwards to the non-generic overload, so the value-generation side effect applies here
      // too.
      return (PropertyBuilder<TProperty>)ForSQLiteHasDefaultValueSql((PropertyBuilder)builder, sql);
    }
  }
}
