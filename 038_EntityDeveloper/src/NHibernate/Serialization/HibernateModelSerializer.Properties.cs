/*
 * Reads NHibernate XML mapping elements for components, identifiers, columns and associations into
 * the designer model, creating or reusing complex types and properties as it goes. Each reader
 * pushes an ErrorObject onto errorStack for the element it handles and pops it in a finally block,
 * so error context follows the element nesting. Associations are not built while reading:
 * one-to-one, many-to-one, collection and key references are queued as PendingComponent entries in
 * pendingComponents. FlushPendingRelations later builds them and logs failures against the error
 * context captured at read time. MapAllProperties walks the finished model and adds placeholder
 * mapping entries, marked Removed, for component members that were given no explicit mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using EntityDeveloper.Mapping;

using ErrorObject = EntityDeveloper.NHibernate.Serialization.ErrorObject;

namespace EntityDeveloper.NHibernate.Serialization
{
    /// <summary>
    /// NHibernate model serializer
    /// </summary>
    public partial class HibernateModelSerializer : EntityDeveloper.Serialization.ModelSerializer
    {
        /// <summary>
        /// Helper method. Reads explicitly declared complex type or finds existing one
        /// for a given class attribute and propertyName.
        /// Does not advance the position of the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="propertyName">Name of the property which associated to that complex type.</param>
        /// <param name="parentClassName">Full name of the class which owns the property.</param>
        /// <returns>
        /// HibernateComplexType object.
        /// </returns>
        private HibernateComplexType ResolveComplexType(XmlReader reader, string propertyName, string parentClassName)
        {
            // A class attribute, if present, names the component type outright; it is passed
            // through StripPlusSign here and through QualifyClassName before the lookup below.
            // GetAttribute does not move the reader, which is why this method leaves its position
            // unchanged.
            string fullClassName = StripPlusSign(reader.GetAttribute("class"));

            // The type is inferred only when the class attribute is missing and both names are
            // known. The type resolver is tried first, and the property name itself is the
            // fallback. ReadComplexType and ReadOneToManyTarget pass empty strings, so for them
            // the class attribute is required.
            if (string.IsNullOrEmpty(fullClassName) && !string.IsNullOrEmpty(parentClassName) && !string.IsNullOrEmpty(propertyName))
            {
                if (TypeResolverManager != null)
                {
                    string className, assemblyName, namespaceName;
                    // ParseClassName splits the parent's full name so the resolver can be asked
                    // about this property on that class. The assembly part is parsed but not
                    // passed to the resolver.
                    BaseClass.ParseClassName(parentClassName, out className, out namespaceName, out assemblyName);
                    EntityDeveloper.TypeResovler.ResolverTypeInfo typeInfo = TypeResolverManager.ResolvePropertyType(namespaceName, className, propertyName);
                    if (typeInfo != null)
                        fullClassName = typeInfo.TypeName;
                }

                // Example: there is no class attribute and the resolver has no answer for property
                // "Address", so the component type is named "Address".
                if (string.IsNullOrEmpty(fullClassName))
                    fullClassName = propertyName;
            }

            // This is reached when the class attribute is missing and either name argument is
            // empty. The message then shows an empty property name for the callers that pass "".
            if (String.IsNullOrEmpty(fullClassName))
                throw new EDApplicationException(string.Format("Cannot detect class for property '{0}'.", propertyName));

            string qualifiedClassName = QualifyClassName(fullClassName);
            HibernateContextModel model = this.Model;

            // Existing complex types are matched by FullName against the qualified name, so
            // repeated uses of one component class share a single HibernateComplexType instance.
            // The result is cast from the model's ComplexTypes collection.
            HibernateComplexType complexType = (HibernateComplexType)
                model.ComplexTypes.FirstOrDefault(t => string.Equals(t.FullName, qualifiedClassName));

            if (complexType == null)
            {
                // A new type is initialised against the model first, then takes the stripped but
                // unqualified name. Assembly and namespace defaults are filled in after that.
                complexType = new HibernateComplexType();
                complexType.IntitializeModel(model);
                complexType.Name = fullClassName;

                // The mapping's defaultName fills Assembly only when it differs from the model's
                // DefaultAssembly and no assembly is set yet. A value equal to the model default
                // is left implicit.
                if (!string.Equals(mappingDefaults.defaultName, model.DefaultAssembly))
                {
                    if (string.IsNullOrEmpty(complexType.Assembly))
                        complexType.Assembly = mappingDefaults.defaultName;
                }

                // Likewise, the mapping's defaultSchema becomes the Namespace only when it differs
                // from the model's DefaultNamespace and the type has none.
                if (!string.Equals(mappingDefaults.defaultSchema, model.DefaultNamespace))
                {
                    if (string.IsNullOrEmpty(complexType.Namespace))
                        complexType.Namespace = mappingDefaults.defaultSchema;
                }

                // Registering the type here lets later lookups with the same qualified name find
                // it instead of creating a duplicate.
                Model.AddComplexType(complexType);
            }

            return complexType;
        }

        /// <summary>
        /// Reads explicitly declared complex type or finds existing one
        /// for a given class attribute and propertyName.
        /// Advances the position of the reader.
        /// </summary>
        private HibernateComplexType ReadComplexType(XmlReader reader)
        {
            // Passing empty names means the class attribute must be present, or ResolveComplexType
            // throws. Resolution only reads attributes, so the attribute loop below still starts
            // from the element.
            HibernateComplexType complexType = ResolveComplexType(reader, "", "");

            // Every attribute is visited once. Class was already consumed by ResolveComplexType
            // and name is ignored, so both are skipped rather than stored as extended attributes.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "modifier":
                        // ParseEnum maps the modifier text onto ClassAccess.
                        complexType.Modifier = ParseEnum<ClassAccess>(reader.Value);
                        break;
                    case "IsExternal":
                        // bool.Parse accepts only true or false, ignoring case, and throws
                        // FormatException for any other text.
                        complexType.IsExternal = bool.Parse(reader.Value);
                        break;
                    case "name":
                    case "class":
                        break;                    
                    default:
                        // Every other attribute is kept as a designer extended attribute of the
                        // type.
                        ReadExtendedAttribute(reader, complexType);
                        break;
                }
            }

            // The empty path means nested property mappings of this component start at its top
            // level.
            EntityDeveloper.Mapping.PropertyMappingKey parentKey = new EntityDeveloper.Mapping.PropertyMappingKey(null);

            this.ReadNestedNodes(reader, delegate
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "property":
                                ReadProperty(reader, complexType, complexType, parentKey);
                                break;
                            // A parent element fills complexType.Parent and its documentation.
                            // Element names other than property, parent and many-to-one are
                            // ignored.
                            case "parent":
                                ReadComplexTypeDocumentation(reader, complexType);
                                break;
                            case "many-to-one":
                                ReadManyToOne(reader, complexType);
                                break;
                        }
                        break;
                }
            });

            return complexType;
        }

        /// <summary>
        /// Reads the parent.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentNode">The parent node.</param>
        private void ReadComplexTypeDocumentation(XmlReader reader, HibernateComplexType parentNode)
        {
            // <!ELEMENT composite-element (parent,(property | many-to-one | one-to-one | any | nested-composite-element)*)>
            // <!ELEMENT parent EMPTY>
            // <!ATTLIST parent
            //     name CDATA #REQUIRED
            // >

            parentNode.Parent.Generate = true;

            // No attribute has its own case: every attribute the delegate receives, including
            // name, becomes an extended attribute of the Parent object.
            this.ReadAttributes(reader, delegate
            {
                switch (reader.LocalName)
                {
                    default:
                        this.ReadExtendedAttribute(reader, parentNode.Parent);
                        break;
                }
            });

            // An empty parent element has no children and no end tag, so the loop below would
            // otherwise read past it into the following nodes.
            if (reader.IsEmptyElement)
                return;

            // Nodes are read until the closing parent tag, and only Documentation children are
            // used. If input ends first, Read returns false and the method returns without error.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "Documentation")
                            this.ReadDocumentation(reader, parentNode.Parent.Documentation);
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "parent")
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a property of complex type.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="complexType">The class the mapping belongs to.</param>
        /// <param name="parentKey">Mapping key of the enclosing property path.</param>
        /// <returns>Created or found property</returns>
        private HibernateProperty ReadProperty(XmlReader reader, BaseClass parentNode, BaseClass complexType, EntityDeveloper.Mapping.PropertyMappingKey parentKey)
        {
            string propertyName = GetRequiredAttribute(reader, "name");

            // The pushed ErrorObject names this element for any error raised while it is read. The
            // finally block pops it on every exit, including the early return below.
            this.errorStack.Push(new ErrorObject(reader.Name, propertyName));            

            try
            {
                // A property of the same name already on parentNode is reused, so a component
                // declared twice merges into one property instead of adding a second one.
                HibernateProperty property =
                    (HibernateProperty)parentNode.Properties.FirstOrDefault(delegate(Property item)
                    {
                        return item.Name == propertyName;
                    });
                // parentNode must be a HibernateClass or a HibernateComplexType. Any other
                // BaseClass fails the second cast with InvalidCastException.
                string namespaceSchema = parentNode is HibernateClass
                    ? ((HibernateClass) parentNode).Namespace
                    : ((HibernateComplexType) parentNode).Namespace;

                // Example: parent "Customer" has no namespace and the default namespace is "Shop",
                // so the resolver is given "Shop.Customer" as the parent's full name.
                if (string.IsNullOrEmpty(namespaceSchema))
                    namespaceSchema = this.Model.GetDefaultNamespace();

                // The type is resolved even for an existing property, so that the existing
                // property's type can be compared with it below.
                HibernateComplexType complexPropertyType =
                    ResolveComplexType(reader, propertyName, namespaceSchema + "." + parentNode.Name);

                if (property == null)
                {
                    property = new HibernateProperty();
                    property.ParentClass = parentNode;
                    property.Name = propertyName;

                    // The property joins parentNode's list before its type and attributes are set,
                    // so it is already visible there while its attributes are read.
                    parentNode.AddProperty(property);

                    property.Type = complexPropertyType;

                    ReadAttributes(reader, delegate
                    {
                        switch (reader.LocalName)
                        {
                            default:
                                base.ReadExtendedAttribute(reader, property);
                                break;
                        }
                    });

                    // The default access of the mapping overrides the model-wide defined value.
                    HibernateContextModel model = this.Model;
                    // The mapping's access mode applies only when it differs from the model-wide
                    // default and no attribute already set one. A value equal to the model default
                    // stays unset and is inherited.
                    if (mappingDefaults.accessMode != model.DefaultAccess)
                    {
                        if (!property.Access.HasValue)
                            property.Access = mappingDefaults.accessMode;
                    }
                }
                else
                {
                    // A property already typed with a different complex type is returned
                    // unchanged, and its nested elements are not read here.
                    if (property.Type != complexPropertyType)
                        return property;
                }

                // The new key is built from the enclosing path and this property, for the nested
                // elements only. Reassigning the parameter leaves the caller's key untouched.
                parentKey = new EntityDeveloper.Mapping.PropertyMappingKey(parentKey.PropertyPath, property);
                
                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "property":                                    
                                    // Nested properties become members of the component type
                                    // itself. complexType, the outer class, is handed down
                                    // unchanged through every level.
                                    ReadProperty(reader, complexPropertyType, complexType, parentKey);
                                    break;
                                case "many-to-one":
                                    // A many-to-one inside the component is owned by the component
                                    // type and queued as a pending relation.
                                    ReadManyToOne(reader, complexPropertyType);                                    
                                    break;
                            }
                            break;
                    }
                });

                return property;
            }
            finally
            {
                this.errorStack.Pop();
            }
        }

        /// <summary>
        /// Reads the id value of the class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="classNode">The parent node.</param>
        private void ReadIdentifier(XmlReader reader, HibernateClass classNode)
        {
            // The name attribute is optional here, so the error context is pushed only when it
            // exists. The finally block pops under the same test, which keeps pushes and pops
            // balanced.
            string entityName = reader.GetAttribute("name");                        
            if (!string.IsNullOrEmpty(entityName))
                errorStack.Push(new ErrorObject(reader.Name, entityName));

            try
            {
                BaseClass owner = classNode;
                HibernateComplexType complexType = null;
                HibernateProperty idProperty = null;

                EntityDeveloper.Mapping.PropertyMappingKey idParentKey = new EntityDeveloper.Mapping.PropertyMappingKey(null);

                // Two shapes are handled. A named id gets its own component property. An unnamed
                // id keeps its key properties directly on the class.
                if (!string.IsNullOrEmpty(entityName))
                {
                    // Case when the identifier element has an attribute 'name' defined.
                    // In this case we need to create a custom complex type,
                    // which contains the key properties.
                    idProperty = new HibernateProperty();
                    idProperty.ParentClass = classNode;
                    idProperty.Name = entityName;

                    classNode.AddProperty(idProperty);
                    // PrimaryKey is set on the component property itself. Its key properties are
                    // read with a non-empty path, so they are not flagged individually.
                    idProperty.PrimaryKey = true;

                    string namespaceSchema = classNode.Namespace;

                    if (string.IsNullOrEmpty(namespaceSchema))
                        namespaceSchema = this.Model.GetDefaultNamespace();

                    // The component type comes from the id element's class attribute, otherwise
                    // from the resolver, otherwise from the name attribute.
                    complexType = ResolveComplexType(reader, entityName, namespaceSchema + "." + classNode.Name);

                    idProperty.Type = complexType;
                    
                    ReadAttributes(reader, delegate
                    {
                        switch (reader.LocalName)
                        {
                            default:
                                base.ReadExtendedAttribute(reader, idProperty);
                                break;
                        }
                    });

                    // The default access of the mapping overrides the model-wide defined value.
                    HibernateContextModel model = this.Model;
                    if (mappingDefaults.accessMode != model.DefaultAccess)
                    {
                        if (!idProperty.Access.HasValue)
                            idProperty.Access = mappingDefaults.accessMode;
                    }

                    // Switching owner sends key-property elements into the component type.
                    // idParentKey records the path through idProperty for their per-path column
                    // mappings.
                    owner = complexType;
                    idParentKey = new EntityDeveloper.Mapping.PropertyMappingKey(null, idProperty);
                }

                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "key-property":                                                                        
                                    // In the unnamed case owner is the class and the path is
                                    // empty, so ReadComponentProperty marks each key property
                                    // PrimaryKey. null is passed as the class for any mapping
                                    // value it records.
                                    ReadComponentProperty(reader, owner, null, idParentKey);
                                    break;
                                case "key-many-to-one":
                                    // ReadReference gets complexType as owner, which is still null
                                    // when the id element has no name, and classNode as the
                                    // default target.
                                    ReadReference(reader, complexType, classNode);
                                    break;
                            }
                            break;
                    }
                });
            }
            finally
            {
                if (!string.IsNullOrEmpty(entityName))                
                    errorStack.Pop();                
            }                                
        }

        /// <summary>
        /// Reads a key property of the identifier.
        /// </summary>
        private void ReadComponentProperty(XmlReader reader, BaseClass parentNode, Class complexType, EntityDeveloper.Mapping.PropertyMappingKey parentKey)
        {
            string propertyName = GetRequiredAttribute(reader, "name");
            errorStack.Push(new ErrorObject(reader.Name, propertyName));

            try
            {
                // A property already on parentNode is reused. Only its column and its per-path
                // mapping entry are read again.
                HibernateProperty property =
                    (HibernateProperty)parentNode.Properties.FirstOrDefault(delegate(Property item)
                    {
                        return item.Name == propertyName;
                    });

                if (property == null)
                {
                    property = new HibernateProperty();
                    parentNode.AddProperty(property);
                    property.Name = propertyName;
                    
                    // An empty path means the property sits directly on the class as part of an
                    // unnamed composite id, so it is a primary key itself.
                    if (parentKey.PropertyPath.Count == 0)                    
                        property.PrimaryKey = true;

                    bool typeDefined = false;
                    ReadAttributes(reader, delegate
                    {
                        switch (reader.LocalName)
                        {
                            case "type":
                                bool typeNullable;
                                // Nullable is only ever set to true here. A non-nullable type
                                // leaves any earlier value as it was.
                                property.Type = ResolveType(reader.Value, out typeNullable);
                                if (typeNullable)
                                    property.Nullable = typeNullable;
                                typeDefined = true;
                                break;
                            default:
                                base.ReadExtendedAttribute(reader, property);
                                break;
                        }
                    });

                    // Without an explicit type the type resolver supplies the property type.
                    if (TypeResolverManager != null && !typeDefined)
                    {
                        string namespaceSchema = ((IHibernateClass)parentNode).Namespace;
                        if (string.IsNullOrEmpty(namespaceSchema))
                            namespaceSchema = this.Model.GetDefaultNamespace();

                        EntityDeveloper.TypeResovler.ResolverTypeInfo typeInfo = TypeResolverManager.ResolvePropertyType(namespaceSchema, parentNode.Name , property.Name);
                        if (typeInfo != null)
                        {
                            bool nullable;
                            // The same one-way Nullable rule applies as for an explicit type
                            // attribute.
                            property.Type = ResolveType(typeInfo.TypeName, out nullable);

                            if (nullable)
                                property.Nullable = nullable;
                        }
                    }

                    // The default access of the mapping overrides the model-wide defined value.
                    HibernateContextModel model = this.Model;
                    if (mappingDefaults.accessMode != model.DefaultAccess)
                    {
                        if (!property.Access.HasValue)
                            property.Access = mappingDefaults.accessMode;
                    }
                }

                bool hasColumn = false;
                HibernateColumn column;
                // Inside a component, that is a non-empty path, a clone of the property's mapping
                // source is edited. Column details for this path then do not change the source
                // column shared by other uses. At top level the property's own Column is edited
                // directly.
                if (parentKey.PropertyPath.Count > 0)
                    column = (HibernateColumn)property.PropertyMapping.Source.Clone();
                else
                    column = property.Column;

                // MoveToElement returns the reader from any attribute to the element. The second
                // attribute pass and the nested read start from there; a reused property never
                // went through the first pass.
                reader.MoveToElement();
                // This pass reads only the column attribute. A nested column element is read into
                // the same object afterwards, and ReadColumn then overwrites Name with that
                // element's name attribute.
                ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        case "column":
                            column.Name = reader.Value;
                            hasColumn = true;
                            break;
                    }
                });

                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "column")
                            {
                                ReadColumn(reader, column);
                                hasColumn = true;
                            }
                            break;
                    }
                });

                // Only components record a per-path mapping value. When no column was given, the
                // value is created without one. At top level the edits already went to
                // property.Column.
                if (parentKey.PropertyPath.Count > 0)
                {
                    EntityDeveloper.Mapping.PropertyMappingValue mapValue;
                    if (hasColumn)
                        mapValue = new EntityDeveloper.Mapping.PropertyMappingValue(parentKey, complexType, property, column);
                    else
                        mapValue = new EntityDeveloper.Mapping.PropertyMappingValue(parentKey, complexType, property);
                    // A value is added on every read of a component key property, whether the
                    // property was new or reused.
                    property.PropertyMapping.SpecificSource.Add(mapValue);
                }
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Reads the columns given by the column attribute or the nested column elements.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="columns">The list to add the columns to.</param>
        private void ReadColumns(XmlReader reader, IList<HibernateColumn> columns)
        {
            string columnName = reader.GetAttribute("column");
            // A column attribute wins: one column is added and nested column elements are not
            // read. Example: key column="OrderId" adds one column named OrderId.
            if (!string.IsNullOrEmpty(columnName))
            {
                HibernateColumn column = new HibernateColumn();
                column.Name = columnName;
                columns.Add(column);
                return;
            }

            // Otherwise each nested column element adds a column in document order. With neither
            // form, the list is left unchanged.
            this.ReadNestedNodes(reader, delegate
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "column")
                        {
                            HibernateColumn nestedColumn = new HibernateColumn();
                            ReadColumn(reader, nestedColumn);
                            columns.Add(nestedColumn);
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Reads the attributes of the column.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="column">The column.</param>
        private void ReadColumn(XmlReader reader, HibernateColumn column)
        {
            // When the name attribute is absent, Name is null and so is the name in the error
            // context.
            column.Name = reader.GetAttribute("name");
            errorStack.Push(new ErrorObject(reader.Name, column.Name));

            try
            {
                // The attribute cases are those of ColumnAttributeReader.
                ColumnAttributeReader attributeReader = new ColumnAttributeReader { Reader = reader, Column = column };
                // Every attribute, including name, is handed to ColumnAttributeReader, which
                // shares this reader and this column.
                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        default:
                            attributeReader.ReadAttribute();
                            break;
                    }
                });
            }
            finally
            {
                errorStack.Pop();
            }            
        }        

        /// <summary>
        /// Reads the one-to-one value of the class.
        /// </summary>
        private PendingComponent ReadOneToOne(XmlReader reader, BaseClass parentClass)
        {
            string propertyName = GetRequiredAttribute(reader, "name");
            errorStack.Push(new ErrorObject(reader.Name, propertyName));

            try
            {
                // The relation is not built now. It is queued in a PendingComponent holding the
                // relation property, the owner columns and the target class name.
                PendingComponent relationInfo = new PendingComponent(parentClass);
                relationInfo.relationType = RelationType.OneToOne;

                HibernateRelationProperty relationProperty = relationInfo.relationProperty;

                relationProperty.Name = propertyName;
                relationProperty.Multiplicity = Multiplicity.One;

                // ToArray snapshots the current error context, including this element. Failures
                // raised when FlushPendingRelations builds the relation later can then be logged
                // against it.
                relationInfo.errorObjects = errorStack.ToArray();
                // One-to-one reuses ManyToOneAttributeReader, with a OneToOneReadState context
                // carrying the reader and this serializer.
                ManyToOneAttributeReader attributes = new ManyToOneAttributeReader { Relation = relationInfo, RelationProperty = relationProperty, Context = new OneToOneReadState { Reader = reader, Serializer = this } };

                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        default:
                            // The related class, property-ref, constrained, fetch, cascade and the designer's own attributes.
                            attributes.ReadAttribute();
                            break;
                    }
                });

                HibernateContextModel model = this.Model;

                // The mapping's lazy, cascade and access defaults apply only where they differ
                // from the model defaults and the attributes left the value unset. The lazy flag
                // maps to HibernateRelationLazy True or False.
                if (mappingDefaults.Lazy != model.DefaultLazy)
                {
                    if (!relationProperty.Lazy.HasValue)
                        relationProperty.Lazy = mappingDefaults.Lazy ? HibernateRelationLazy.True : HibernateRelationLazy.False;
                }

                if (mappingDefaults.cascade != model.DefaultCascade)
                {
                    if (!relationProperty.Cascade.HasValue)
                        relationProperty.Cascade = mappingDefaults.cascade;
                }

                if (mappingDefaults.accessMode != model.DefaultAccess)
                {
                    if (!relationProperty.Access.HasValue)
                        relationProperty.Access = mappingDefaults.accessMode;
                }

                // Nested column elements add owner columns after any set through attributes.
                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "column":
                                    HibernateColumn nestedColumn = new HibernateColumn();
                                    ReadColumn(reader, nestedColumn);
                                    relationInfo.ownerColumns.Add(nestedColumn);
                                    break;
                            }
                            break;
                    }
                });

                // When no target class came from the attributes, the resolver's TypeName for the
                // property is used. A null result leaves the target empty for BuildRelation.
                if (string.IsNullOrEmpty(relationInfo.relatedClassName) && TypeResolverManager != null)
                {
                    string namespaceSchema = !string.IsNullOrEmpty(((IHibernateClass)parentClass).Namespace) ? ((IHibernateClass)parentClass).Namespace : this.Model.GetDefaultNamespace();
                    EntityDeveloper.TypeResovler.ResolverTypeInfo typeInfo = TypeResolverManager.ResolvePropertyType(namespaceSchema, parentClass.Name, relationProperty.Name);
                    if (typeInfo != null)
                        relationInfo.relatedClassName = QualifyClassName(StripPlusSign(typeInfo.TypeName));
                }

                // The queued entry is built only when FlushPendingRelations runs.
                pendingComponents.Add(relationInfo);
                return relationInfo;
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Reads the many-to-one value of the class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentClass">The parent node.</param>
        private PendingComponent ReadManyToOne(XmlReader reader, BaseClass parentClass)
        {
            string propertyName = GetRequiredAttribute(reader, "name");
            errorStack.Push(new ErrorObject(reader.Name, propertyName));

            try
            {
                PendingComponent relationInfo = new PendingComponent(parentClass);
                relationInfo.relationType = RelationType.ManyToOne;
                
                HibernateRelationProperty relationProperty = relationInfo.relationProperty;

                relationProperty.Name = propertyName;
                relationProperty.Multiplicity = Multiplicity.One;

                relationInfo.errorObjects = errorStack.ToArray();

                // not-null and column are held in locals because attribute order is free, and
                // not-null may come before column.
                bool? notNull = null;
                HibernateColumn newCol = null;
                ManyToOneAttributeReader attributes = new ManyToOneAttributeReader { Relation = relationInfo, RelationProperty = relationProperty, Context = new OneToOneReadState { Reader = reader, Serializer = this } };

                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        case "not-null":
                            notNull = bool.Parse(reader.Value);
                            break;
                        // A column attribute creates one owner column at once. newCol keeps it so
                        // that not-null can be applied after the pass.
                        case "column":                            
                            newCol = new HibernateColumn();
                            newCol.Name = reader.Value;
                            relationInfo.ownerColumns.Add(newCol);
                            break;                        
                        default:
                            // The related class, fetch, cascade and the designer's own attributes.
                            attributes.ReadAttribute();
                            break;
                    }
                });

                // not-null reaches only the attribute column, not nested columns. Example:
                // column="CustomerId" not-null="true" sets NotNull true on CustomerId in either
                // attribute order.
                if (newCol != null && notNull.HasValue)
                    newCol.NotNull = notNull;

                HibernateContextModel model = this.Model;

                // These follow the same defaulting rule as ReadOneToOne.
                if (mappingDefaults.Lazy != model.DefaultLazy)
                {
                    if (!relationProperty.Lazy.HasValue)
                        relationProperty.Lazy = mappingDefaults.Lazy ? HibernateRelationLazy.True : HibernateRelationLazy.False;
                }

                if (mappingDefaults.cascade != model.DefaultCascade)
                {
                    if (!relationProperty.Cascade.HasValue)
                        relationProperty.Cascade = mappingDefaults.cascade;
                }

                if (mappingDefaults.accessMode != model.DefaultAccess)
                {
                    if (!relationProperty.Access.HasValue)
                        relationProperty.Access = mappingDefaults.accessMode;
                }

                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "column":
                                    HibernateColumn nestedColumn = new HibernateColumn();
                                    ReadColumn(reader, nestedColumn);
                                    relationInfo.ownerColumns.Add(nestedColumn);
                                    break;
                            }
                            break;
                    }
                });

                // Without any column, a default owner column named after the property is added.
                // Example: many-to-one name="Customer" with no column gets one column "Customer".
                if (relationInfo.ownerColumns.Count == 0)
                {
                    newCol = new HibernateColumn();
                    newCol.Name = relationProperty.Name;
                    relationInfo.ownerColumns.Add(newCol);
                }

                if (string.IsNullOrEmpty(relationInfo.relatedClassName) && TypeResolverManager != null)
                {
                    string namespaceSchema = !string.IsNullOrEmpty(((IHibernateClass)parentClass).Namespace) ? ((IHibernateClass)parentClass).Namespace : this.Model.GetDefaultNamespace();
                    EntityDeveloper.TypeResovler.ResolverTypeInfo typeInfo = TypeResolverManager.ResolvePropertyType(namespaceSchema, parentClass.Name, relationProperty.Name);
                    if (typeInfo != null)
                    {
                        // The resolver's element type name is preferred when it gives one;
                        // otherwise its type name is used.
                        string targetClassName = string.IsNullOrEmpty(typeInfo.ElementTypeName) ? typeInfo.TypeName : typeInfo.ElementTypeName;
                        relationInfo.relatedClassName = QualifyClassName(StripPlusSign(targetClassName));
                    }                        
                }

                pendingComponents.Add(relationInfo);
                return relationInfo;
            }
            finally
            {
                errorStack.Pop();
            }
        }

        /// <summary>
        /// Reads the collection value of the class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentClass">The parent class.</param>
        private PendingComponent ReadCollection(XmlReader reader, BaseClass parentClass)
        {
            string propertyName = GetRequiredAttribute(reader, "name");

            errorStack.Push(new ErrorObject(reader.Name, propertyName));

            try
            {
                PendingComponent relationInfo = new PendingComponent(parentClass);
                HibernateRelationProperty relationProperty = relationInfo.relationProperty;

                relationProperty.Name = propertyName;
                relationProperty.Multiplicity = Multiplicity.Many;
                // The collection kind comes from the element name itself, parsed by ParseEnum.
                relationProperty.CollectionType = ParseEnum<HibernateCollectionType>(reader.Name);
                
                relationInfo.errorObjects = errorStack.ToArray();
                // CollectionState reads the collection element's attributes into the relation and
                // its property. Its context carries the owner class.
                CollectionState attributes = new CollectionState { Relation = relationInfo, Property = relationProperty, Context = new CollectionReadState { Reader = reader, Serializer = this, Owner = parentClass } };

                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        default:
                            // Inverse, lazy, fetch, cascade, generic, the association's Guid and the designer's own attributes.
                            attributes.ReadRelationAttribute();
                            break;
                    }
                });

                HibernateContextModel model = this.Model;

                // The mapping's defaultAssembly becomes the relation's schemaName only when it
                // differs from the model's DefaultSchema and no schema was read from the
                // attributes.
                if (mappingDefaults.defaultAssembly != model.DefaultSchema)
                {
                    if (string.IsNullOrEmpty(relationInfo.schemaName))
                        relationInfo.schemaName = mappingDefaults.defaultAssembly;
                }

                if (mappingDefaults.Lazy != model.DefaultLazy)
                {
                    if (!relationProperty.Lazy.HasValue)
                        relationProperty.Lazy = mappingDefaults.Lazy ? HibernateRelationLazy.True : HibernateRelationLazy.False;
                }

                if (mappingDefaults.cascade != model.DefaultCascade)
                {
                    if (!relationProperty.Cascade.HasValue)
                        relationProperty.Cascade = mappingDefaults.cascade;
                }

                if (mappingDefaults.accessMode != model.DefaultAccess)
                {
                    if (!relationProperty.Access.HasValue)
                        relationProperty.Access = mappingDefaults.accessMode;
                }

                // This flag records whether a one-to-many, many-to-many or composite-element child
                // was seen. Without one, the collection is rejected below.
                bool hasCollectionType = false;

                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "key":
                                    // The key element supplies the owner-side columns, either
                                    // through its column attribute or through nested column
                                    // elements.
                                    ReadColumns(reader, relationInfo.ownerColumns);
                                    break;
                                case "one-to-many":
                                    relationInfo.relationType = RelationType.OneToMany;
                                    // The target class from the class attribute is stripped and
                                    // qualified the same way as in ResolveComplexType.
                                    string oneToManyClass = reader.GetAttribute("class");
                                    if (!string.IsNullOrEmpty(oneToManyClass))
                                        relationInfo.relatedClassName = QualifyClassName(StripPlusSign(oneToManyClass));
                                    hasCollectionType = true;
                                    break;
                                case "many-to-many":
                                    relationInfo.relationType = RelationType.ManyToMany;
                                    string manyToManyClass = reader.GetAttribute("class");
                                    if (!string.IsNullOrEmpty(manyToManyClass))
                                        relationInfo.relatedClassName = QualifyClassName(StripPlusSign(manyToManyClass));
                                    // The many-to-many element's column attribute or nested
                                    // columns become the target-side columns.
                                    ReadColumns(reader, relationInfo.targetColumns);
                                    hasCollectionType = true;
                                    break;
                                case "composite-element":
                                    // parentClass as HibernateClass yields null when the
                                    // collection's owner is a complex type.
                                    ReadOneToManyTarget(reader, relationProperty, parentClass as HibernateClass, relationInfo);
                                    hasCollectionType = true;
                                    break;
                            }
                            break;
                    }
                });

                // The throw happens inside the try block, so the finally still pops this element's
                // error context.
                if (!hasCollectionType)
                {
                    throw new EDApplicationException(
                        string.Format(
                            "Collection '{0}' is of unsupported kind. Only <one-to-many> and <many-to-many> collections are supported",
                            relationProperty.Name));
                }

                // A target still missing after the nested elements is resolved from the property's
                // type, element type first.
                if (string.IsNullOrEmpty(relationInfo.relatedClassName) && TypeResolverManager != null)
                {
                    string namespaceSchema = !string.IsNullOrEmpty(((IHibernateClass)parentClass).Namespace) ? ((IHibernateClass)parentClass).Namespace : this.Model.GetDefaultNamespace();
                    EntityDeveloper.TypeResovler.ResolverTypeInfo typeInfo = TypeResolverManager.ResolvePropertyType(namespaceSchema, parentClass.Name, relationProperty.Name);
                    if (typeInfo != null)
                    {
                        string targetClassName = string.IsNullOrEmpty(typeInfo.ElementTypeName) ? typeInfo.TypeName : typeInfo.ElementTypeName;
                        relationInfo.relatedClassName = QualifyClassName(StripPlusSign(targetClassName));
                    }
                }

                pendingComponents.Add(relationInfo);
                return relationInfo;
            }
            finally
            {
                errorStack.Pop();
            }           
        }

        /// <summary>
        /// Reads the composite element of the collection.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentKey">The collection property.</param>
        /// <param name="className">The class the mapping belongs to.</param>
        /// <param name="relationInfo">The pending relation of the collection.</param>
        private HibernateComplexType ReadOneToManyTarget(XmlReader reader, HibernateRelationProperty parentKey, HibernateClass className, PendingComponent relationInfo)
        {
            // <!ELEMENT composite-element (parent,(property | many-to-one | one-to-one | any | nested-composite-element)*)>
            // <!ELEMENT parent EMPTY>
            // <!ATTLIST parent
            //     name CDATA #REQUIRED
            // >
           
            HibernateComplexType newType = ResolveComplexType(reader, "", "");

            // A composite element is treated as a one-to-many whose target is the component type
            // from its class attribute. That attribute is required, since empty names are passed
            // to ResolveComplexType.
            relationInfo.relationType = RelationType.OneToMany;

            // The mapping key path starts with the collection property, so mappings of the
            // component's properties are recorded under it.
            EntityDeveloper.Mapping.PropertyMappingKey parentMappingKey = new EntityDeveloper.Mapping.PropertyMappingKey(
                new object[] { parentKey }
            );

            this.ReadNestedNodes(reader, delegate
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "property":
                                // className, the owning class, is passed on as the class for the
                                // properties' mapping entries.
                                ReadProperty(reader, newType, className, parentMappingKey);
                                break;
                            case "many-to-one":
                                PendingComponent inf = ReadManyToOne(reader, newType);
                                // The nested many-to-one copies the collection's target as read so
                                // far, which is whatever the collection's attributes set. This
                                // copy happens before the replacement below.
                                inf.relatedClassName = relationInfo.relatedClassName;
                                break;
                        }
                        break;
                }
            });

            // The collection's target becomes the component type's full name.
            if (relationInfo.relationType == RelationType.OneToMany)
                relationInfo.relatedClassName = newType.FullName;
            
            return newType;
        }

        /// <summary>
        /// Reads the key many-to-one reference of the identifier.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="complexType">The complex type owning the reference.</param>
        /// <param name="parentNode">The class whose full name is the default target.</param>
        private PendingComponent ReadReference(XmlReader reader, HibernateComplexType complexType, HibernateClass parentNode)
        {
            string propertyName = GetRequiredAttribute(reader, "name");
            errorStack.Push(new ErrorObject(reader.Name, propertyName));

            try
            {
                // The reference is owned by the identifier's complex type, which is null for an
                // unnamed id element.
                PendingComponent relationInfo = new PendingComponent(complexType);
                relationInfo.relationType = RelationType.ManyToOne;

                HibernateRelationProperty property = relationInfo.relationProperty;
                property.Name = propertyName;
                property.Multiplicity = Multiplicity.One;

                // The target defaults to the identifier's own class. The attributes below go to
                // the relation property's extended attributes, not to relatedClassName.
                relationInfo.relatedClassName = parentNode.FullName;

                relationInfo.errorObjects = errorStack.ToArray();

                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        default:
                            base.ReadExtendedAttribute(reader, property);
                            break;
                    }
                });

                HibernateContextModel model = this.Model;

                // Only access is defaulted here; lazy and cascade are left as read.
                if (mappingDefaults.accessMode != model.DefaultAccess)
                {
                    if (!property.Access.HasValue)
                        property.Access = mappingDefaults.accessMode;
                }

                // Nested column elements become the owner columns of the reference.
                this.ReadNestedNodes(reader, delegate
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.Name)
                            {
                                case "column":
                                    HibernateColumn nestedColumn = new HibernateColumn();
                                    ReadColumn(reader, nestedColumn);
                                    relationInfo.ownerColumns.Add(nestedColumn);
                                    break;
                            }
                            break;
                    }
                });

                pendingComponents.Add(relationInfo);
                return relationInfo;
            }
            finally
            {
                errorStack.Pop();
            }
        }   
     
        /// <summary>
        /// Reads the collection id.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parentNode">The collection id.</param>
        private void ReadCollectionId(XmlReader reader, CollectionId parentNode)
        {
            // The error context for a collection id carries only the element name.
            errorStack.Push(new ErrorObject(reader.Name));

            try
            {
                this.ReadAttributes(reader, delegate
                {
                    switch (reader.LocalName)
                    {
                        default:
                            // Every attribute value is written to Table, so the value of the last
                            // attribute read is what remains.
                            parentNode.Table = reader.Value;
                            break;
                    }
                });

                // An empty handler lets ReadNestedNodes pass over the child nodes without using
                // them.
                this.ReadNestedNodes(reader, delegate
                {
                });
            }
            finally
            {
                errorStack.Pop();
            }            
        }        

        /// <summary>
        /// Creates the property mappings of the complex type properties.
        /// </summary>
        private void MapAllProperties()
        {
            // One empty-path key serves the class loop. The association loop below reassigns the
            // same variable for each matching end.
            EntityDeveloper.Mapping.PropertyMappingKey classMappingKey = new EntityDeveloper.Mapping.PropertyMappingKey(null);

            foreach (HibernateClass modelClass in this.Model.Classes)
            {                
                foreach (HibernateProperty modelProperty in modelClass.Properties)
                {
                    // Each complex-type property gets leaf mappings through MapProperty, starting
                    // from the empty key. It gets relation mappings through
                    // MapComponentProperties, starting from a key holding the property.
                    if (modelProperty.IsComplexType)
                    {
                        MapProperty(modelProperty, modelClass, classMappingKey);
                        MapComponentProperties(modelProperty, modelClass, new EntityDeveloper.Mapping.PropertyMappingKey(null, modelProperty));
                    }                        
                }
            }

            // for e.g. many-to-many components m:1 annotations
            foreach (HibernateAssociation modelAssociation in this.Model.Associations)
            {
                // A component on the many side of a generated association end, facing a one end,
                // gets its properties mapped under a key for that end. The end's ParentClass must
                // cast to HibernateClass.
                if (modelAssociation.Parent.RelationClass is ComplexType)
                {
                    if (modelAssociation.Parent.Generate && modelAssociation.Parent.Multiplicity == Multiplicity.Many && modelAssociation.Child.Multiplicity == Multiplicity.One)
                    {
                        classMappingKey = new EntityDeveloper.Mapping.PropertyMappingKey(null, modelAssociation.Parent);
                        foreach (HibernateProperty modelProperty in modelAssociation.Parent.RelationClass.Properties)
                            MapProperty(modelProperty, (HibernateClass)modelAssociation.Parent.ParentClass, classMappingKey);                        
                    }
                }

                // This is the mirror case for the child end.
                if(modelAssociation.Child.RelationClass is ComplexType)
                {
                    if (modelAssociation.Child.Generate && modelAssociation.Child.Multiplicity == Multiplicity.Many && modelAssociation.Parent.Multiplicity == Multiplicity.One)
                    {
                        classMappingKey = new EntityDeveloper.Mapping.PropertyMappingKey(null, modelAssociation.Child);
                        foreach (HibernateProperty modelProperty in modelAssociation.Child.RelationClass.Properties)
                            MapProperty(modelProperty, (HibernateClass)modelAssociation.Child.ParentClass, classMappingKey);

                    }
                }

                // Many-to-many component properties are keyed by the association itself and mapped
                // with no class.
                if (modelAssociation.ManyToManyComponent != null)
                {
                    classMappingKey = new EntityDeveloper.Mapping.PropertyMappingKey(null, modelAssociation);
                    foreach (HibernateProperty modelProperty in modelAssociation.ManyToManyComponent.Properties)
                        MapProperty(modelProperty, null, classMappingKey);                    
                }
            }
        }

        /// <summary>
        /// Creates the property mapping.
        /// </summary>
        /// <param name="modelProperty">The model property.</param>
        /// <param name="parentClass">The parent class.</param>
        /// <param name="key">The key.</param>
        private void MapProperty(HibernateProperty modelProperty, HibernateClass parentClass, EntityDeveloper.Mapping.PropertyMappingKey key)
        {
            // Components are descended into, and only non-component leaves get mapping entries.
            HibernateComplexType type = modelProperty.Type as HibernateComplexType;

            if (type != null)
            {
                // The key grows by this component property before recursing. Example: Order.Ship
                // of type Address with Street maps Street under the key built from the incoming
                // path and Ship.
                key = new EntityDeveloper.Mapping.PropertyMappingKey(key.PropertyPath, modelProperty);
                
                foreach (HibernateProperty property in type.Properties)
                    MapProperty(property, parentClass, key);
            }
            else
            {
                // A null result from the indexer is taken as no entry for this key. Entries
                // already recorded while reading, as in ReadComponentProperty, are kept.
                EntityDeveloper.Mapping.PropertyMappingValue mapValue = modelProperty.PropertyMapping.SpecificSource[key];
                if (mapValue == null)
                {
                    mapValue = new EntityDeveloper.Mapping.PropertyMappingValue(key, parentClass, modelProperty);
                    // A missing leaf gets a placeholder entry marked Removed, so every component
                    // leaf has an entry for each path it is reached by.
                    mapValue.MappingState = ColumnMappingState.Removed;
                    modelProperty.PropertyMapping.SpecificSource.Add(mapValue);
                }
            }
        }

        /// <summary>
        /// Creates the relation property mappings of the complex type.
        /// </summary>
        /// <param name="modelProperty">The model property.</param>
        /// <param name="parentClass">The parent class.</param>
        /// <param name="key">The key.</param>
        private void MapComponentProperties(HibernateProperty modelProperty, HibernateClass parentClass, EntityDeveloper.Mapping.PropertyMappingKey key)
        {
            // Callers pass only properties whose IsComplexType is true, and the Type is cast to
            // HibernateComplexType.
            HibernateComplexType type = (HibernateComplexType)modelProperty.Type;
            
            // Nested components are handled first, each with a key extended by that property; this
            // type's own relation properties follow.
            foreach (HibernateProperty property in type.Properties.Where(p => p.IsComplexType))
                MapComponentProperties(property, parentClass, new EntityDeveloper.Mapping.PropertyMappingKey(key.PropertyPath, property));

            foreach (HibernateRelationProperty joinProperty in type.RelationProperties)
            {
                // Relation properties follow the same rule: a missing entry for this key gets a
                // placeholder marked Removed.
                HibernateRelationPropertyMappingValue mapValue = joinProperty.RelationPropertyMapping.SpecificSource[key];
                if (mapValue == null)
                {
                    mapValue = new HibernateRelationPropertyMappingValue(key, parentClass, joinProperty);
                    mapValue.MappingState = ColumnMappingState.Removed;
                    joinProperty.RelationPropertyMapping.SpecificSource.Add(mapValue);
                }
            }
        }

        /// <summary>
        /// Creates the relations of all pending components.
        /// </summary>
        private void FlushPendingRelations()
        {
            // Each queued relation is built in reading order through BuildRelation.
            foreach (PendingComponent info in pendingComponents)
            {
                try
                {
                    BuildRelation(info);
                }
                catch (EDApplicationException ex)
                {
                    // With error logging on, the message is filed under the errorObjects snapshot
                    // taken at read time and the loop continues. Otherwise the exception is
                    // rethrown, which ends the loop before Clear, so the queue keeps its entries.
                    // Only EDApplicationException is handled here.
                    if (ErrorLogEnabled)
                    {
                        errorLog[info.errorObjects].Messages.Add(ex.Message);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // The queue is emptied once every entry has been built or logged.
            pendingComponents.Clear();
        }
        
    }
}
