/*
 * Supplies the EntityDAC versions of shared model services. The class sorter takes a class's
 * schema from its entity's Source text through the model vendor's table-name parser. The search
 * service hands out a target provider bound to the same model. The schema services pair a walker
 * with an OID provider: the provider names the EntityDAC element kinds by their full type names,
 * and the walker adds entity-specific child lists to what the base walker already collects for
 * each element.
 */
using System.Collections.Generic;
using EntityDeveloper.NetShell;
using System.Security;
using EntityDeveloper.Orm;
using EntityDeveloper.EntityDAC;
using Devart.ObjectModel;

namespace EntityDeveloper.EntityDAC{
  class EntityDacModelClassesSorter : ModelClassesSorter
  {
    public EntityDacModelClassesSorter(ContextModel model) :
      base(model)
    {
    }

    /// <summary>
    /// Yields the schema part of the entity's Source and discards the parsed table name. The result
    /// is empty when Source is null or empty, when no vendor is resolved for the model, or when
    /// parsing throws.
    /// </summary>
    protected override string GetClassSchema(Class cls)
    {
      // The cast assumes every class passed in is an EntityClass; any other class throws
      // InvalidCastException here.
      EntityClass entity = (EntityClass)cls;
      string shemeName = string.Empty;
      
      if (!string.IsNullOrEmpty(entity.Source) && Services.GetVendor(Model) != null)
      {
        try
        {
          string tableName;
          Services.GetVendor(Model).ServerInfo.ParseTableName(entity.Source, out shemeName, out tableName);
        }
        catch
        {
          // A Source the vendor cannot parse gives no schema rather than failing the sort.
          return string.Empty;
        }
      }
      
      return shemeName;
    }
  }
  
  class EntityDacSearchService : ModelService, EntityDeveloper.ModelServices.ISearchService
  {
    public EntityDeveloper.NetShell.SearchTargetProvider CreateSearchProvider()
    {
      return new EntityDacSearchTargetProvider(Model);
    }
  }
  
  class EntityDacSearchTargetProvider : SearchTargetProvider
  {
    public EntityDacSearchTargetProvider(ContextModel contextModel) :
      base(contextModel)
    {
      
    }
  }
  
  class EntityDacSchemaModelOidProvider : SchemaModelOIDProvider
  {
    public EntityDacSchemaModelOidProvider(ContextModel contextModel):
			base(contextModel)
		{
		}

    /// <summary>
    /// Type.ToString gives the namespace-qualified type name, so these strings change if the entity
    /// types are renamed or moved.
    /// </summary>
    protected override string GetPropertyTypeName()
    {
      return typeof(EntityProperty).ToString();
    }

    protected override string GetInheritanceTypeName()
    {
      return typeof(EntityInheritance).ToString();
    }

    protected override string GetAssociationTypeName()
    {
      return typeof(EntityAssociation).ToString();
    }

    protected override string GetClassTypeName()
    {
      return typeof(EntityClass).ToString();
    }

    protected override string GetComplexTypeTypeName()
    {
      return typeof(EntityComplexType).ToString();
    }

    protected override string GetEnumTypeTypeName()
    {
      return typeof(EntityEnumType).ToString();
    }

    protected override string GetRelationTypeName()
    {
      return typeof(EntityRelationProperty).ToString();
    }

  }

  class EntityDacSchemaModelServices : SchemaModelServices
  {
    public EntityDacSchemaModelServices(ContextModel contextModel) :
      base(contextModel)
    {
    }

    public override IWalker CreateWalker()
    {
      return new EntityDacSchemaWalker();
    }

    protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
    {
      return new EntityDacSchemaModelOidProvider(contextModel);
    }
  }

  class EntityDacSchemaWalker : SchemaModelWalker
  {

    /// <summary>
    /// Starts from the base element info and appends extra lists, so the walker also visits
    /// argument mappings, property defaults and id generators, and TPT column mappings.
    /// </summary>
    protected override List<System.Collections.IList> GetElementInfo(object element)
    {
      List<System.Collections.IList> list = base.GetElementInfo(element);

      if (element is EntityClassMethodMapping)
        list.Add(((EntityClassMethodMapping)element).ArgumentMappings);
      else if (element is EntityProperty)
      {
        // Default is wrapped in a one-item list so it can be walked like the collections; a null
        // Default yields a list holding one null entry.
        list.Add(new List<EntityPropertyDefault>() { ((EntityProperty)element).Default });
        list.Add(((EntityProperty)element).IdGeneratorCollection);
      }
      else if (element is EntityInheritance)
        list.Add(((EntityInheritance)element).TPTColumnMappings);

      return list;
    }
  }
}
