/*
 * Obsolete Salesforce-prefixed alias that sets the foreign key constraint name of a one-to-many
 * relationship, with a generic overload for typed builders.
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
	public static class SalesforceReferenceCollectionBuilderExtensions
	{
		/// <summary>
		/// Obsolete. Use the HasConstraintName method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasConstraintName() method instead.")]
		public static ReferenceCollectionBuilder ForSalesforceHasConstraintName(this ReferenceCollectionBuilder builder, string name)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			// Only an empty name is rejected; null passes ThrowIfEmpty and reaches
			// SetConstraintName.
			ArgumentGuard.ThrowIfEmpty(name, "name");
			// The name is written to the relationship's foreign key metadata.
			builder.Metadata.SetConstraintName(name);
			return builder;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use HasConstraintName() method instead.")]
		public static ReferenceCollectionBuilder<TEntity, TReferencedEntity> ForSalesforceHasConstraintName<TEntity, TReferencedEntity>(this ReferenceCollectionBuilder<TEntity, TReferencedEntity> builder, string name) where TEntity : class
			where TReferencedEntity : class
		{
			// The non-generic method returns the builder it was given, so the cast back to the
			// typed builder succeeds.
			return (ReferenceCollectionBuilder<TEntity, TReferencedEntity>)ForSalesforceHasConstraintName((ReferenceCollectionBuilder)builder, name);
		}
	}
}
