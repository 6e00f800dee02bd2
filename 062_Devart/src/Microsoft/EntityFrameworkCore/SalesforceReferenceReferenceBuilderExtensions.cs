/*
 * Obsolete Salesforce-prefixed alias that names the foreign key constraint of a one-to-one
 * relationship, with a typed overload.
 */
using System;
using System.ComponentModel;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SalesforceReferenceReferenceBuilderExtensions
	{
		/// <summary>
		/// Obsolete. Use the HasConstraintName method instead.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[Obsolete("Use HasConstraintName() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ReferenceReferenceBuilder ForSalesforceHasConstraintName(this ReferenceReferenceBuilder builder, string name)
		{
			ArgumentGuard.ThrowIfNull(builder, "builder");
			// An empty name throws ArgumentException, while null is not checked here.
			ArgumentGuard.ThrowIfEmpty(name, "name");
			builder.Metadata.SetConstraintName(name);
			return builder;
		}


		[Obsolete("Use HasConstraintName() method instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ReferenceReferenceBuilder<TEntity, TReferencedEntity> ForSalesforceHasConstraintName<TEntity, TReferencedEntity>(this ReferenceReferenceBuilder<TEntity, TReferencedEntity> builder, string name) where TEntity : class
			where TReferencedEntity : class
		{
			// Works because the non-generic overload hands back the same instance, which is the
			// typed builder.
			return (ReferenceReferenceBuilder<TEntity, TReferencedEntity>)ForSalesforceHasConstraintName((ReferenceReferenceBuilder)builder, name);
		}
	}
}
