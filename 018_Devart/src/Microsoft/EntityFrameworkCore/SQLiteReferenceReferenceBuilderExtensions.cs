using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// This mirrors the collection variant for one-to-one relationships, with the same argument rules
  /// and the same stored annotation.
  /// </summary>
  public static class SQLiteReferenceReferenceBuilderExtensions
  {
    /// <summary>
    ///   <para>
    ///     Configures the constraint name to use for this relationship when targeting SQLite.
    ///   </para>
    ///   <para>
    ///     This method is obsolete. Use the <see cref="HasConstraintName(ReferenceReferenceBuilder, String)"/> method instead.
    ///   </para>
    /// </summary>
    /// <param name="builder">The builder for the foreign key constraint being configured.</param>
    /// <param name="name">The name to use for the constraint.</param>
    /// <returns>An object that can be used to configure the relationship.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use HasConstraintName() method instead.")]
    public static ReferenceReferenceBuilder ForSQLiteHasConstraintName(this ReferenceReferenceBuilder builder, string name)
    {
      // Both checks run before the metadata is touched, so a rejected argument leaves the
      // relationship unchanged.
      Check.NotNull(builder, nameof(builder));
      // Null is allowed and is stored as the name, but an empty string is rejected.
      Check.CanBeNullButNotEmpty(name, nameof(name));

      // The name is written to the SQLite annotations of the foreign key, so it affects only this
      // provider's view of the model.
      builder.Metadata.SQLite().Name = name;
      return builder;
    }

    /// <summary>
    ///   <para>
    ///     Configures the constraint name to use for this relationship when targeting SQLite.
    ///   </para>
    ///   <para>
    ///     This method is obsolete. Use the <see cref="HasConstraintName{TEntity,TRelatedEntity}(ReferenceReferenceBuilder{TEntity,TRelatedEntity},String)"/> method instead.
    ///   </para>
    /// </summary>
    /// <typeparam name="TEntity">The entity that this relationship targets.</typeparam>
    /// <typeparam name="TReferencedEntity">The related entity.</typeparam>
    /// <param name="builder">The builder for the foreign key constraint being configured.</param>
    /// <param name="name">The name to use for the constraint.</param>
    /// <returns>An object that can be used to configure the relationship.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use HasConstraintName() method instead.")]
    public static ReferenceReferenceBuilder<TEntity, TReferencedEntity> ForSQLiteHasConstraintName<TEntity, TReferencedEntity>(
      this ReferenceReferenceBuilder<TEntity, TReferencedEntity> builder,
      string name)
      where TEntity : class
      where TReferencedEntity : class
      => (ReferenceReferenceBuilder<TEntity, TReferencedEntity>)ForSQLiteHasConstraintName((ReferenceReferenceBuilder)builder, name);
  }
}
