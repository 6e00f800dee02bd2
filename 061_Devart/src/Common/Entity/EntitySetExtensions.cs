/*
 * Reads store-schema details out of Entity Framework metadata: schema and table names, defining
 * queries, default values, store-generated patterns, and key and column lists. Lookups try a plain
 * property name before a generator-qualified one. When nothing usable is found they fall back to
 * null, the set name, None or false. GetEntitySets relies on IsTable to keep only sets that map to
 * plain tables, leaving out views and query-defined sets.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;

namespace Devart.Common.Entity
{
  internal static class EntitySetExtensions
  {
    /// <summary>
    /// Lookup keys used in pairs; the plain name wins because it is tried first in a
    /// short-circuiting OR.
    /// </summary>
    private static string SchemaProperty = "Schema";
    private static string GeneratorSchemaProperty = "http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator:Schema";
    private static string TableProperty = "Table";
    private static string GeneratorNameProperty = "http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator:Name";

    public static string GetSchemaName(this EntitySet entitySet)
    {
      if ((entitySet == null))
      {
        throw new global::System.ArgumentNullException("entitySet");
      }
      if (ServiceLocator.GetLoader().EnableLogging())
      {
        return null;
      }
      string schemaName = null;
      MetadataProperty property;
      // Case-sensitive lookup; a value that is not a string gives null rather than throwing.
      if ((entitySet.MetadataProperties.TryGetValue(SchemaProperty, false, out property) || entitySet.MetadataProperties.TryGetValue(GeneratorSchemaProperty, false, out property)))
      {
        if (((property != null)
              && (property.Value != null)))
        {
          schemaName = (property.Value as string);
        }
      }
      // With caching on, the shared default schema is reported as no schema: a set whose Schema is
      // "dbo" returns null.
      if ((ServiceLocator.GetLoader().EnableCaching() && (schemaName == MigrationHistoryConfig.DefaultSchema)))
      {
        return null;
      }
      return schemaName;
    }

    public static string GetTableName(this EntitySet entitySet)
    {
      if ((entitySet == null))
      {
        throw new global::System.ArgumentNullException("entitySet");
      }
      MetadataProperty property;
      // Same plain-then-generator order as for the schema.
      if ((entitySet.MetadataProperties.TryGetValue(TableProperty, false, out property) || entitySet.MetadataProperties.TryGetValue(GeneratorNameProperty, false, out property)))
      {
        string tableName = null;
        if (((property != null)
              && (property.Value != null)))
        {
          string value = (property.Value as string);
          tableName = value;
          // An empty or non-string table name counts as missing: Table "" falls through to
          // entitySet.Name.
          if (((value != null)
                && (global::System.String.IsNullOrEmpty(tableName) == false)))
          {
            return tableName;
          }
        }
      }
      return entitySet.Name;
    }

    /// <summary>
    /// Returns null both when no DefiningQuery property exists and when its value is not a string.
    /// </summary>
    public static string GetDefiningQuery(this EntitySet entitySet)
    {
      if ((entitySet == null))
      {
        throw new global::System.ArgumentNullException("entitySet");
      }
      MetadataProperty property = entitySet.FindMetadataProperty("DefiningQuery");
      if ((property == null))
      {
        return null;
      }
      return (property.Value as string);
    }

    public static List<EntitySet> GetEntitySets(this ItemCollection itemCollection)
    {
      List<EntitySet> entitySets = new List<EntitySet>();
      // Sets are gathered from every container, in container order; OfType drops association sets
      // before the IsTable filter runs.
      foreach (EntityContainer container in itemCollection.GetItems<EntityContainer>().ToList<EntityContainer>())
      {
        entitySets.AddRange(container.BaseEntitySets.OfType<EntitySet>().Where(entitySet => entitySet.IsTable()));
      }
      return entitySets;
    }

    public static bool IsTable(this MetadataItem item)
    {
      MetadataProperty definingQuery;
      MetadataProperty type = item.FindMetadataProperty("http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator:Type");
      // A generator Type other than "Tables", including a null value, marks the item as not a
      // table, for example a store view; a missing Type property does not.
      if (((type != null)
            && (((type.Value as string) == "Tables") == false)))
      {
        return false;
      }
      definingQuery = item.FindMetadataProperty("DefiningQuery");
      // A defining query counts only when its value is a string; a null or non-string value leaves
      // the item classed as a table.
      if (((definingQuery == null)
            || ((definingQuery.Value == null) || (definingQuery.Value is string == false))))
      {
        return true;
      }
      return false;
    }

    public static IEnumerable<EdmProperty> GetProperties(this EntityType entityType)
    {
      // OfType keeps only EdmProperty members, so navigation properties are left out.
      return global::System.Linq.Enumerable.OfType<EdmProperty>(((System.Collections.IEnumerable)(entityType.Members)));
    }

    public static IEnumerable<EdmProperty> GetKeyProperties(this EntityType entityType)
    {
      return global::System.Linq.Enumerable.OfType<EdmProperty>(((IEnumerable)(entityType.KeyMembers)));
    }

    public static List<AssociationSet> GetAssociationSets(this ItemCollection itemCollection)
    {
      List<AssociationSet> associationSets = new List<AssociationSet>();
      foreach (EntityContainer container in itemCollection.GetItems<EntityContainer>().ToList<EntityContainer>())
      {
        associationSets.AddRange(container.BaseEntitySets.OfType<AssociationSet>());
      }
      return associationSets;
    }

    public static StoreGeneratedPattern GetStoreGeneratedPattern(this EdmProperty property)
    {
      Facet facet = null;
      // Returns None when the facet is absent; otherwise the facet value is unboxed and must be a
      // StoreGeneratedPattern.
      if (property.TypeUsage.Facets.TryGetValue(FacetNames.StoreGeneratedPattern, false, out facet))
      {
        return ((StoreGeneratedPattern)(facet.Value));
      }
      return StoreGeneratedPattern.None;
    }

    /// <summary>
    /// Resolution order: the extension DefaultValue property, then the EdmProperty's own
    /// DefaultValue via ToString, then a plain DefaultValue metadata property, else null. An
    /// extension property that exists wins even when its value is not a string, giving null.
    /// </summary>
    internal static string GetDefaultValue(this EdmMember member)
    {
      MetadataProperty property = member.FindMetadataProperty("http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:DefaultValue");
      if (((property == null)
            && (member is EdmProperty)))
      {
        EdmProperty edmProperty = (member as EdmProperty);
        if ((edmProperty.DefaultValue != null))
        {
          return edmProperty.DefaultValue.ToString();
        }
      }
      if ((property == null))
      {
        property = member.FindMetadataProperty("DefaultValue");
      }
      if ((property == null))
      {
        return null;
      }
      return (property.Value as string);
    }

    private static MetadataProperty FindMetadataProperty(this MetadataItem item, string propertyName)
    {
      // Exact, case-sensitive name match; the first match wins and null is returned when none
      // matches.
      return item.MetadataProperties.Where<MetadataProperty>(property => property.Name == propertyName).FirstOrDefault();
    }

    internal static bool IsNiladic(this EdmFunction function)
    {
      // False when the attribute is absent; otherwise its value is unboxed and must be a bool.
      MetadataProperty property = function.FindMetadataProperty("NiladicFunctionAttribute");
      if ((property == null))
      {
        return false;
      }
      return ((bool)(property.Value));
    }
  }
}
