/*
 * Obsolete Salesforce-prefixed aliases that write a column name, column type or default SQL into
 * property metadata. Each non-generic method checks its arguments, changes the metadata and
 * returns the builder it received, and each generic overload casts to the non-generic form, calls
 * it and casts that same instance back.
 */
using System;
using System.ComponentModel;
using Devart.Common.Entity;
using Devart.Data.Salesforce;
using Devart.Data.Salesforce.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.EntityFrameworkCore
{
	public static class SalesforcePropertyBuilderExtensions
	{
		/// <summary>
		/// Obsolete. Use the HasColumnName method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="name"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasColumnName() method instead.")]
		public static PropertyBuilder ForSalesforceHasColumnName(this PropertyBuilder builder, string name)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			// ThrowIfEmpty rejects only an empty string; a null name gets through to
			// SetColumnName.
			ArgumentGuard.ThrowIfEmpty(name, "name");
			builder.Metadata.SetColumnName(name);
			return builder;
		}


		[Obsolete("Use HasColumnName() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PropertyBuilder<TProperty> ForSalesforceHasColumnName<TProperty>(this PropertyBuilder<TProperty> builder, string name)
		{
			// Casting back is valid because the non-generic method returns the instance it
			// received.
			return (PropertyBuilder<TProperty>)ForSalesforceHasColumnName((PropertyBuilder)builder, name);
		}


		/// <summary>
		/// Obsolete. Use the HasColumnType method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="type"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasColumnType() method instead.")]
		public static PropertyBuilder ForSalesforceHasColumnType(this PropertyBuilder builder, string type)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			// As with the column name, null passes and only an empty type string throws.
			ArgumentGuard.ThrowIfEmpty(type, "type");
			builder.Metadata.SetColumnType(type);
			return builder;
		}


		[Obsolete("Use HasColumnType() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PropertyBuilder<TProperty> ForSalesforceHasColumnType<TProperty>(this PropertyBuilder<TProperty> builder, string type)
		{
			return (PropertyBuilder<TProperty>)ForSalesforceHasColumnType((PropertyBuilder)builder, type);
		}


		/// <summary>
		/// Obsolete. Use the HasDefaultValueSql method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="sql"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasDefaultValueSql() method instead.")]
		public static PropertyBuilder ForSalesforceHasDefaultValueSql(this PropertyBuilder builder, string sql)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			ArgumentGuard.ThrowIfEmpty(sql, "sql");
			// The property is marked as generated on add before the default SQL is stored, so it
			// is configured to take its value from the database when an entity is inserted.
			builder.ValueGeneratedOnAdd();
			builder.Metadata.SetDefaultValueSql(sql);
			return builder;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasDefaultValueSql() method instead.")]
		public static PropertyBuilder<TProperty> ForSalesforceHasDefaultValueSql<TProperty>(this PropertyBuilder<TProperty> builder, string sql)
		{
			// Same pattern as the other generic overloads: the returned instance is the typed
			// builder that came in.
			return (PropertyBuilder<TProperty>)ForSalesforceHasDefaultValueSql((PropertyBuilder)builder, sql);
		}
	}
}
