using Microsoft.EntityFrameworkCore.Metadata;
using Devart.Common.Entity;

namespace Microsoft.EntityFrameworkCore
{
  /// <summary>
  /// Provides methods for configuring model elements.
  /// </summary>
  public static class SalesforceMetadataExtensions
  {
    /// <summary>
    /// Returns relational metadata for the model.
    /// </summary>
    /// <param name="model">A model.</param>
    public static IRelationalModelAnnotations Salesforce(this IModel model)
    {
      // A fresh annotations wrapper is built on every call, so nothing is cached and each call
      // reflects the model's current annotations.
      return new RelationalModelAnnotations(ArgumentCheck.NotNull(model, "model"));
    }

    /// <summary>
    /// Returns relational metadata for the model.
    /// </summary>
    /// <param name="model">A model.</param>
    public static RelationalModelAnnotations Salesforce(this IMutableModel model)
    {
      // The mutable overload reuses the read-only overload and casts its result, so both return
      // the same annotation type; the cast holds only while the read-only overload constructs
      // RelationalModelAnnotations.
      return (RelationalModelAnnotations)Salesforce((IModel)model);
    }

    /// <summary>
    /// Returns the table mapping.
    /// </summary>
    /// <param name="entityType">An entity type.</param>
    public static IRelationalEntityTypeAnnotations Salesforce(this IEntityType entityType)
    {
      return new RelationalEntityTypeAnnotations(ArgumentCheck.NotNull(entityType, "entityType"));
    }

    /// <summary>
    /// Returns the table mapping.
    /// </summary>
    /// <param name="entityType">An entity type.</param>
    public static RelationalEntityTypeAnnotations Salesforce(this IMutableEntityType entityType)
    {
      // The cast relies on the read-only overload creating a RelationalEntityTypeAnnotations; if
      // that overload ever returns another implementation of the interface, this cast throws
      // InvalidCastException.
      return (RelationalEntityTypeAnnotations)Salesforce((IEntityType)entityType);
    }

    /// <summary>
    /// Returns metadata about the column to which a property is mapped.
    /// </summary>
    /// <param name="property">A property.</param>
    public static IRelationalPropertyAnnotations Salesforce(this IProperty property)
    {
      return new RelationalPropertyAnnotations(ArgumentCheck.NotNull(property, "property"));
    }

    /// <summary>
    /// Returns metadata about the column to which a property is mapped.
    /// </summary>
    /// <param name="property">A property.</param>
    public static RelationalPropertyAnnotations Salesforce(this IMutableProperty property)
    {
      // Delegates to the read-only overload so that validation of the property argument happens in
      // one place, then narrows the result to the concrete annotation class.
      return (RelationalPropertyAnnotations)Salesforce((IProperty)property);
    }

    /// <summary>
    /// Returns metadata about the constraint to which a key is mapped.
    /// </summary>
    /// <param name="key">A key.</param>
    public static IRelationalKeyAnnotations Salesforce(this IKey key)
    {
      return new RelationalKeyAnnotations(ArgumentCheck.NotNull(key, "key"));
    }

    /// <summary>
    /// Returns metadata about the constraint to which a key is mapped.
    /// </summary>
    /// <param name="key">A key.</param>
    public static RelationalKeyAnnotations Salesforce(this IMutableKey key)
    {
      // Same pattern as the other mutable overloads: the cast to the concrete class depends on
      // what the read-only overload constructs.
      return (RelationalKeyAnnotations)Salesforce((IKey)key);
    }

    /// <summary>
    /// Returns metadata about the index to which a property is mapped.
    /// </summary>
    /// <param name="index">An index.</param>
    public static IRelationalIndexAnnotations Salesforce(this IIndex index)
    {
      return new RelationalIndexAnnotations(ArgumentCheck.NotNull(index, "index"));
    }

    /// <summary>
    /// Returns metadata about the index to which a property is mapped.
    /// </summary>
    /// <param name="index">An index.</param>
    public static RelationalIndexAnnotations Salesforce(this IMutableIndex index)
    {
      return (RelationalIndexAnnotations)Salesforce((IIndex)index);
    }

    /// <summary>
    /// Returns metadata about the constraint to which a foreign key is mapped.
    /// </summary>
    /// <param name="foreignKey">A foreign key.</param>
    public static IRelationalForeignKeyAnnotations Salesforce(this IForeignKey foreignKey)
    {
      // The parameter name passed with the foreign key matches the parameter, so a failed check
      // reports the caller's argument name.
      return new RelationalForeignKeyAnnotations(ArgumentCheck.NotNull(foreignKey, "foreignKey"));
    }

    /// <summary>
    /// Returns metadata about the constraint to which a foreign key is mapped.
    /// </summary>
    /// <param name="foreignKey">A foreign key.</param>
    public static RelationalForeignKeyAnnotations Salesforce(this IMutableForeignKey foreignKey)
    {
      return (RelationalForeignKeyAnnotations)Salesforce((IForeignKey)foreignKey);
    }
  }
}
