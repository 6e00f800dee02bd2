/*
 * Extends the base schema-model walk so a traversal also reaches the children that the mapping
 * elements own: filters, type definitions, discriminators, caches, join tables, collection ids and
 * relation mappings. GetElementInfo starts from the base list of child collections for an element.
 * It then appends more IList entries chosen by the element's runtime type, wrapping each
 * single-valued child in a one-item list so every child arrives as a collection. The companion OID
 * provider gives its base the full type names of the concrete property, inheritance, complex-type,
 * enum-type, association, class and relation types.
 */
using System.Collections.Generic;

namespace EntityDeveloper.NHibernate
{
    class ElementChildrenWalker : SchemaModelWalker
    {
        /// <summary>
        /// The list from the base call is appended to and returned, so the base entries come first
        /// and the type-specific ones follow in the order they are added here.
        /// </summary>
        protected override List<System.Collections.IList> GetElementInfo(object element)
        {
            var result = base.GetElementInfo(element);
            // The checks form an else-if chain, so an object matching several of these types gets
            // only the children of the first matching branch; reordering the branches changes
            // which children are reported.
            if (element is HibernateContextModel)
            {
                result.Add(((HibernateContextModel)element).Filters);
                result.Add(((HibernateContextModel)element).TypeDefs);
            }
            else if (element is HibernateClass)
            {
                // Single references are wrapped in one-item lists to fit the list-of-lists shape;
                // a null Discriminator, Cache or Filter still yields a list holding one null
                // entry.
                result.Add(new List<HibernateDiscriminator> { ((HibernateClass)element).Discriminator });
                result.Add(new List<HibernateCache> { ((HibernateClass)element).Cache });
                result.Add(new List<HibernateFilter> { ((HibernateClass)element).Filter });
                result.Add(((HibernateClass)element).JoinTables);
            }
            else if (element is HibernateComplexType)
            {
                result.Add(new List<HibernateParent> { ((HibernateComplexType)element).Parent });
            }
            else if (element is HibernateParent)
            {
                result.Add(new List<Documentation> { ((HibernateParent)element).Documentation });
            }
            else if (element is HibernateDiscriminator)
            {
                result.Add(new List<HibernateColumn> { ((HibernateDiscriminator)element).Column });
            }
            else if (element is HibernateRelationProperty)
            {
                result.Add(new List<HibernateColumn> { ((HibernateRelationProperty)element).IndexColumn });
                result.Add(new List<CollectionId> { ((HibernateRelationProperty)element).CollectionId });
                result.Add(new List<HibernateCache> { ((HibernateRelationProperty)element).Cache });
                result.Add(new List<HibernateFilter> { ((HibernateRelationProperty)element).Filter });
                result.Add(new List<Mapping.HibernateRelationPropertyMapping> { ((HibernateRelationProperty)element).RelationPropertyMapping });
            }
            else if (element is CollectionId)
            {
                result.Add(new List<HibernateColumn> { ((CollectionId)element).Column });
            }
            else if (element is HibernateFilterDef)
            {
                result.Add(((HibernateFilterDef)element).Parameters);
            }
            else if (element is HibernateTypeDef)
            {
                result.Add(((HibernateTypeDef)element).DefaultParameterValues);
            }
            else if (element is HibernateModelSettings)
            {
                result.Add(new List<HibernateConfigurationSettings> { ((HibernateModelSettings)element).ConfigurationSettings });
            }
            else if (element is Mapping.HibernateRelationPropertyMapping)
            {
                result.Add(new List<HibernateRelationPropertyMappingValue> { ((Mapping.HibernateRelationPropertyMapping)element).SourceValue });
                // SpecificSource is added as it stands, unlike SourceValue, which is wrapped in a
                // one-item list.
                result.Add(((Mapping.HibernateRelationPropertyMapping)element).SpecificSource);
            }
            else if (element is HibernateRelationPropertyMappingValue)
            {
                result.Add(((HibernateRelationPropertyMappingValue)element).Mappings);
            }

            // Elements of any type not matched above get only the base children.
            return result;
        }
    }
    /// <summary>
    /// Answers each type-name query of the base OID provider with the runtime type of the matching
    /// concrete element.
    /// </summary>
    class HibernateOidProvider : SchemaModelOIDProvider
    {
        public HibernateOidProvider(ContextModel model)
            : base(model)
        { }

        protected override string GetPropertyTypeName()
        {
            // Type.ToString gives the namespace-qualified name of the type, without the assembly
            // part.
            return typeof(HibernateProperty).ToString();
        }

        protected override string GetInheritanceTypeName()
        {
            return typeof(HibernateInheritance).ToString();
        }

        protected override string GetComplexTypeTypeName()
        {
            return typeof(HibernateComplexType).ToString();
        }

        protected override string GetEnumTypeTypeName()
        {
            return typeof(HibernateEnumType).ToString();
        }

        protected override string GetAssociationTypeName()
        {
            return typeof(HibernateAssociation).ToString();
        }

        protected override string GetClassTypeName()
        {
            return typeof(HibernateClass).ToString();
        }

        protected override string GetRelationTypeName()
        {
            return typeof(HibernateRelationProperty).ToString();
        }
    }
}
