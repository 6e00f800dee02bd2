using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore;

namespace Devart.Data.Salesforce.Entity
{
  /// <summary>
  /// Provides access to Salesforce-specific metadata.
  /// </summary>
  /// <include file='doc/entity.xml' path='doc/SalesforceAnnotationProvider/class/*' />
	public class SalesforceAnnotationProvider : IRelationalAnnotationProvider
  {
    /// <summary>
    /// Provides access to Salesforce-specific model metadata.
    /// </summary>
    /// <param name="model">Model used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type IModelAnnotations containing Salesforce-specific model metadata.</returns>
    public IRelationalModelAnnotations For(IModel model)
    {
      // Each For overload only forwards to the matching Salesforce() extension; this class adds no
      // caching or defaults, so all provider-specific metadata comes from those extensions.
      return model.Salesforce();
    }

    /// <summary>
    /// Provides access to Salesforce-specific entity metadata.
    /// </summary>
    /// <param name="entityType">Entity type used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type EntityTypeAnnotations containing Salesforce-specific entity metadata.</returns>
    public IRelationalEntityTypeAnnotations For(IEntityType entityType)
    {
      // Entity-level metadata is resolved per call from the entity type, so later model changes
      // are seen by the next call.
      return entityType.Salesforce();
    }

    /// <summary>
    /// Provides access to Salesforce-specific property metadata.
    /// </summary>
    /// <param name="property">Property used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type PropertyAnnotations containing Salesforce-specific property metadata.</returns>
    public IRelationalPropertyAnnotations For(IProperty property)
    {
      // Property metadata follows the same forwarding rule as the model overload.
      return property.Salesforce();
    }

    /// <summary>
    /// Provides access to Salesforce-specific key metadata.
    /// </summary>
    /// <param name="key">Key used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type IKeyAnnotation containing Salesforce-specific key metadata.</returns>
    public IRelationalKeyAnnotations For(IKey key)
    {
      // Key metadata comes straight from the key's Salesforce() extension.
      return key.Salesforce();
    }

    /// <summary>
    /// Provides access to Salesforce-specific index metadata.
    /// </summary>
    /// <param name="index">Index used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type IndexAnnotation containing Salesforce-specific index metadata.</returns>
    public IRelationalIndexAnnotations For(IIndex index)
    {
      // Index metadata comes straight from the index's Salesforce() extension.
      return index.Salesforce();
    }

    /// <summary>
    /// Provides access to Salesforce-specific foreign key metadata.
    /// </summary>
    /// <param name="foreignKey">Foreign key used to access Salesforce-specific metadata.</param>
    /// <returns>Objects of type ForeignKeyAnnotation containing Salesforce-specific foreign key metadata.</returns>
    public IRelationalForeignKeyAnnotations For(IForeignKey foreignKey)
    {
      // Foreign key metadata comes straight from the foreign key's Salesforce() extension.
      return foreignKey.Salesforce();
    }
  }
}
