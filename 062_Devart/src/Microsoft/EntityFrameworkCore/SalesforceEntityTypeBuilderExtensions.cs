/*
 * Obsolete Salesforce-prefixed alias that sets an entity's table name through its metadata; the
 * generic overload reuses the non-generic one and returns the same builder.
 */
using System;
using System.ComponentModel;
using Devart.Common.Entity;
using Devart.Data.Salesforce;
using Devart.Data.Salesforce.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SalesforceEntityTypeBuilderExtensions
	{
		/// <summary>
		/// Obsolete. Use the ToTable method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[Obsolete("Use ToTable() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static EntityTypeBuilder ForSalesforceToTable(this EntityTypeBuilder builder, string name)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			// Only the builder is checked; the name, null or not, goes straight to SetTableName.
			builder.Metadata.SetTableName(name);
			return builder;
		}


		[Obsolete("Use ToTable() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static EntityTypeBuilder<TEntity> ForSalesforceToTable<TEntity>(this EntityTypeBuilder<TEntity> builder, string name) where TEntity : class
		{
			// The cast back succeeds because the non-generic method returns the same builder
			// instance it was given, which is the typed builder.
			return (EntityTypeBuilder<TEntity>)ForSalesforceToTable((EntityTypeBuilder)builder, name);
		}
	}
}
