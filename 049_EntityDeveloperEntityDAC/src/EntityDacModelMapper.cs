/*
 * Keeps the database side of an entity model in step with edits to it: table names, column names,
 * server data types, join tables and link columns. The base mapper's Add, Modify and Remove
 * overrides call shared helpers. Those helpers derive each name with GetDbObjectName under the
 * model-first naming rules and pass it through ServerInfo.QuoteIfNeed. Property edits run between
 * Suspend and Resume of the model's mapping sync service, and Resume sits in a finally block. When
 * the target server changes, MigrateDatabaseServerInternal reads each stored name with the old
 * server's rules and writes it back quoted for the new server. RemoveModelMapping blanks the
 * mapping again.
 */
using Devart.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Common;
using EntityDeveloper.Mapping;
using EntityDeveloper.Orm.Common.Configuration;

namespace EntityDeveloper.EntityDAC
{
    /// <summary>
    /// Every Class, Property, Association and Inheritance passed in is cast to its Entity
    /// counterpart, so an object of any other type makes these overrides throw
    /// InvalidCastException.
    /// </summary>
    internal class EntityDacModelMapper : ModelMapper
    {
        /// <summary>
        /// The model given here is what the typed Model property below casts back from base.Model.
        /// </summary>
        public EntityDacModelMapper(EntityContextModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Properties are mapped before the table name is set. A class that already has a Source
        /// keeps it. Otherwise InitClassAttributes runs with an empty attribute name, which means
        /// full initialization.
        /// </summary>
        public override void AddClassMapping(Class cls)
        {
            EntityClass linqClass = (EntityClass)cls;

            foreach (Property property in cls.Properties)
            {
                AddPropertyMapping(property);
            }

            // An existing table binding is left alone, so classes already bound to a table are not
            // renamed.
            if (!String.IsNullOrEmpty(linqClass.Source))
            {
                return;
            }

            InitClassAttributes(linqClass, String.Empty);
        }

        /// <summary>
        /// Only an empty attribute or "Name" makes InitClassAttributes regenerate the table name.
        /// Any other attribute change leaves the class mapping as it is.
        /// </summary>
        public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
        {
            InitClassAttributes((EntityClass)cls, changedAttribute);
        }

        /// <summary>
        /// The owner is ParentClass as Class, which is null when the parent is not a Class. With a
        /// null owner, complex-parent columns are not set through SetSource. The chain of parent
        /// properties starts empty because this is the top level.
        /// </summary>
        public override void AddPropertyMapping(Property property)
        {
            try
            {
                Services.GetModelMappingSyncService(Model).Suspend();
                
                InitPropertyAttributes((EntityProperty)property, String.Empty, property.ParentClass as Class, new List<Property>());
            }
            finally
            {
                Services.GetModelMappingSyncService(Model).Resume();
            }
        }

        /// <summary>
        /// Same Suspend/Resume bracket as AddPropertyMapping, so Resume runs even if initialization
        /// throws.
        /// </summary>
        public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
        {
            try
            {
                Services.GetModelMappingSyncService(Model).Suspend();

                // Changing a property from a complex type to a scalar drops the column references
                // kept for the old complex type. It also computes a plain column name here,
                // because InitPropertyAttributes rebuilds column names only for "Name" and
                // "PrimaryKey" changes, not for "Type".
                if (changedAttribute == "Type" 
                    && !property.IsComplexType && oldValue is ComplexType)
                {
                    ((EntityProperty)property).PropertyMapping.ClearRefs((ComplexType)oldValue);
                    ((EntityProperty)property).Source = ServerInfo.QuoteIfNeed(
                        GetDbObjectName(GetColumnName(property, ""), ModelFirstSettings.DbObjectMemberRules));
                }

                InitPropertyAttributes((EntityProperty)property, changedAttribute, property.ParentClass as Class, new List<Property>());
            }
            finally
            {
                Services.GetModelMappingSyncService(Model).Resume();
            }
        }

        /// <summary>
        /// Gets the Entity Context Model instance.
        /// </summary>
        public new EntityContextModel Model
        {
            // Typed view of base.Model. The cast holds as long as base.Model is the
            // EntityContextModel given to the constructor.
            get { return (EntityContextModel)base.Model; }
        }

        /// <summary>
        /// The base migration runs first. Then every stored name is unquoted or parsed with
        /// oldServerInfoBase and quoted again with ServerInfo, the new server. Server data types
        /// are regenerated along the way, because type names differ between servers.
        /// </summary>
        protected override void MigrateDatabaseServerInternal(ServerInfoBase oldServerInfoBase)
        {
            base.MigrateDatabaseServerInternal(oldServerInfoBase);

            // Classes
            foreach (EntityClass linqClass in Model.Classes)
            {
                if (!String.IsNullOrEmpty(linqClass.Source))
                {
                    try
                    {
                        string schema;
                        string objectName;

                        // If the old server cannot parse the name, the empty catch leaves Source
                        // unchanged and migration goes on with the next item.
                        oldServerInfoBase.ParseTableName(linqClass.Source, out schema, out objectName);

                        // The schema is kept only when it is present and the new server supports
                        // schemas. For example, schema S with table T becomes S.T, each part
                        // quoted if needed. On a server without schemas it becomes just T.
                        linqClass.Source = !String.IsNullOrEmpty(schema) && ServerInfo.IsSchemasSupported ?
                            ServerInfo.QuoteIfNeed(schema) + "." + ServerInfo.QuoteIfNeed(objectName) :
                            ServerInfo.QuoteIfNeed(objectName);
                    }
                    catch
                    {
                    }
                }

                // Properties
                foreach (EntityProperty linqProperty in from p in linqClass.Properties where !p.IsComplexType select p)
                {
                    // Column names are bare identifiers, so they are unquoted and quoted again
                    // without being parsed as qualified names.
                    if(!String.IsNullOrEmpty(linqProperty.Source))
                        linqProperty.Source = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(linqProperty.Source));

                    // Recomputes ServerDataType for the new server from the property's type and
                    // facets.
                    InitServerDataType(linqProperty);

                    // ToList iterates a separate copy of the per-path column sources while each
                    // column name is rewritten.
                    foreach (EntityDeveloper.Mapping.PropertyMappingValue value in linqProperty.PropertyMapping.SpecificSource.ToList())
                        value.Column.Name = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(value.Column.Name));
                }
            }

            // ComplexTypes
            foreach (EntityComplexType linqComplexType in Model.ComplexTypes)
            {
                // Properties
                foreach (EntityProperty linqProperty in from p in linqComplexType.Properties where !p.IsComplexType select p)
                {
                    // Same column handling as for class properties. Complex-type members carry
                    // their own Source and per-path sources.
                    if (!String.IsNullOrEmpty(linqProperty.Source))
                        linqProperty.Source = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(linqProperty.Source));

                    InitServerDataType(linqProperty);

                    foreach (EntityDeveloper.Mapping.PropertyMappingValue value in linqProperty.PropertyMapping.SpecificSource.ToList())
                        value.Column.Name = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(value.Column.Name));
                }
            }

            // Associations
            foreach (EntityAssociation linqAssociation in Model.Associations)
            {
                // Join tables get the same schema-aware rewrite as class tables, and a parse
                // failure is ignored in the same way.
                if (!String.IsNullOrEmpty(linqAssociation.JoinTable))
                {
                    try
                    {
                        string schema;
                        string objectName;

                        oldServerInfoBase.ParseTableName(linqAssociation.JoinTable, out schema, out objectName);

                        linqAssociation.JoinTable = !String.IsNullOrEmpty(schema) && ServerInfo.IsSchemasSupported ?
                            ServerInfo.QuoteIfNeed(schema) + "." + ServerInfo.QuoteIfNeed(objectName) :
                            ServerInfo.QuoteIfNeed(objectName);
                    }
                    catch
                    {
                    }
                }

                // The list is copied and replaced rather than edited in place. Refilling it in the
                // same order keeps each link column at the index of the key property it pairs
                // with.
                List<string> columns = linqAssociation.Parent.LinkColumns.ToList();
                linqAssociation.Parent.LinkColumns = new List<string>();

                foreach(string column in columns)
                    linqAssociation.Parent.LinkColumns.Add(ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(column)));
                
                columns = linqAssociation.Child.LinkColumns.ToList();
                linqAssociation.Child.LinkColumns = new List<string>();

                foreach (string column in columns)
                    linqAssociation.Child.LinkColumns.Add(ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(column)));
            }

            // Inheritance
            foreach (EntityInheritance linqInheritance in Model.Inheritances)
            {
                // Only non-empty TPT join columns are rewritten. Blank ones stay blank until
                // AddInheritanceMapping fills them.
                foreach (EntityInheritanceColumnMapping mapping in linqInheritance.TPTColumnMappings)
                {
                    if (!String.IsNullOrEmpty(mapping.ThisJoinColumn))
                        mapping.ThisJoinColumn = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(mapping.ThisJoinColumn));
                }
            }

            // Functions
            foreach (EntityMethod linqFunction in Model.Methods)
            {
                // Procedure names are rebuilt from the inside out: the name first, then the
                // package prefix if the new server supports packages, then the catalog prefix if
                // it supports schemas. For example, catalog C, package P and procedure F give
                // C.P.F. On a server without packages the result is C.F.
                if (!String.IsNullOrEmpty(linqFunction.Source))
                {
                    string catalog;
                    string package;
                    string proc;

                    try
                    {
                        oldServerInfoBase.ParseProcedureName(linqFunction.Source, Model.Settings.PreserveSchemaName, out catalog, out package, out proc);
    
                        linqFunction.Source = ServerInfo.QuoteIfNeed(proc);

                        if (!String.IsNullOrEmpty(package) && ServerInfo.IsPackagesSupported)
                            linqFunction.Source = ServerInfo.QuoteIfNeed(package) + "." + linqFunction.Source;

                        if (!String.IsNullOrEmpty(catalog) && ServerInfo.IsSchemasSupported)
                            linqFunction.Source = ServerInfo.QuoteIfNeed(catalog) + "." + linqFunction.Source;
                    }
                    catch
                    {
                    }
                }

                // Parameters
                foreach (EntityMethodParameter linqParameter in linqFunction.Parameters)
                {
                    // Parameters get the same unquote-and-requote step, and their DbType is
                    // regenerated for the new server.
                    if(!String.IsNullOrEmpty(linqParameter.Source))
                        linqParameter.Source = ServerInfo.QuoteIfNeed(oldServerInfoBase.UnQuoteName(linqParameter.Source));

                    InitServerDataType(linqParameter);
                }
            }
        }

        /// <summary>
        /// After the base mapping, complex-type members get column names and server types through
        /// AddPropertyMapping. Method parameters only get a DbType.
        /// </summary>
        protected override void AddModelMapping()
        {
            base.AddModelMapping();

            // Complex Types
            foreach (ComplexType linqComplexType in Model.ComplexTypes)
            {
                foreach (Property property in linqComplexType.Properties)
                    AddPropertyMapping(property);
            }

            // Methods
            foreach (EntityMethod linqMethod in Model.Methods)
            {
                foreach (EntityMethodParameter parameter in linqMethod.Parameters)
                {
                    InitServerDataType(parameter);
                }
            }
        }

        /// <summary>
        /// Many-to-many associations lose their join table, link columns and paired properties
        /// first. Every class and complex-type property then gets an empty Source and
        /// ServerDataType and has its mapping references cleared, and every parameter gets an empty
        /// DbType.
        /// </summary>
        protected override void RemoveModelMapping()
        {
            foreach (EntityAssociation linqAssociation in Model.Associations)
            {
                if (linqAssociation.Cardinality == AssociationCardinality.ManyToMany)
                    ClearAssociationMapping(linqAssociation);
            }

            try
            {
                Services.GetModelMappingSyncService(Model).Suspend();
                
                // Classes
                foreach (EntityClass linqClass in Model.Classes)
                {
                    linqClass.Source = String.Empty;

                    // Properties
                    foreach (EntityProperty linqProperty in linqClass.Properties)
                    {
                        linqProperty.PropertyMapping.ClearRefs();
                        linqProperty.Source = "";
                        linqProperty.ServerDataType = "";
                    }
                }

                // ComplexTypes
                foreach (EntityComplexType linqComplexType in Model.ComplexTypes)
                {
                    // Properties
                    foreach (EntityProperty linqProperty in linqComplexType.Properties)
                    {
                        linqProperty.PropertyMapping.ClearRefs();
                        linqProperty.Source = "";
                        linqProperty.ServerDataType = "";
                    }
                }

                // Methods
                foreach (EntityMethod linqMethod in Model.Methods)
                {
                    // Parameters
                    foreach (EntityMethodParameter linqParameter in linqMethod.Parameters)
                    {
                        linqParameter.DbType = "";
                    }
                }
            }
            finally
            {
                Services.GetModelMappingSyncService(Model).Resume();
            }
        }

        // Inheritances
        public override void AddInheritanceMapping(Inheritance inheritance)
        {
            // In table-per-hierarchy inheritance the derived class has no table of its own, so its
            // Source is emptied.
            if (inheritance.Type == InheritanceType.TablePerHierarchy)
            {
                ((EntityClass)inheritance.DerivedClass).Source = "";
            }

            if (inheritance.Type == InheritanceType.TablePerType)
            {
                EntityInheritance linqInheritance = (EntityInheritance)inheritance;

                // When mappings already exist, only the blank join columns are filled. Names that
                // are already set are kept.
                if (linqInheritance.TPTColumnMappings.Count > 0)
                {
                    foreach (EntityInheritanceColumnMapping m in linqInheritance.TPTColumnMappings)
                    {
                        if (string.IsNullOrEmpty(m.ThisJoinColumn))
                        {
                            m.ThisJoinColumn = ServerInfo.QuoteIfNeed(GetDbObjectName(
                                Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(m.BaseJoinProperty.Name, inheritance.BaseClass.Name, inheritance.DerivedClass.Name),
                            ModelFirstSettings.DbObjectMemberRules));
                        }
                    }
                }
                else
                {
                    // With no mappings yet, one mapping is created for each primary-key property
                    // of the root class. If there is no root class, nothing is added.
                    Class rootClass = linqInheritance.BaseClass.RootClass;

                    if (rootClass == null)
                        return;

                    // The column name comes from the TPT primary-key rule, which is given the key
                    // property, base class and derived class names, and is then run through the
                    // member naming rules and quoted if needed.
                    foreach (EntityProperty property in rootClass.Properties.Where(p => p.PrimaryKey).Cast<EntityProperty>())
                        linqInheritance.TPTColumnMappings.Add(new EntityInheritanceColumnMapping(
                            property, ServerInfo.QuoteIfNeed(GetDbObjectName(
                                 Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(property.Name, inheritance.BaseClass.Name, inheritance.DerivedClass.Name),
                            ModelFirstSettings.DbObjectMemberRules))));
                }
            }
        }

        /// <summary>
        /// Once the inheritance is gone, the derived class gets a table name of its own again
        /// through full initialization, which also refreshes its key column names.
        /// </summary>
        public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
        {
            InitClassAttributes((EntityClass)derviedClass, String.Empty);
        }

        /// <summary>
        /// Example: with PreserveSchemaName on, TargetSchema S and a server that supports schemas,
        /// Source becomes S.N, where N is the name GetDbObjectName derives from the class name.
        /// Without any of those three conditions it is just N, quoted if needed.
        /// </summary>
        private void InitClassAttributes(EntityClass linqClass, string changedAttribute)
        {
            if (String.IsNullOrEmpty(changedAttribute) || changedAttribute == "Name")
            {
                // Initialize Table.
                string objectName = GetDbObjectName(linqClass.Name, ModelFirstSettings.DbObjectRules);

                linqClass.Source = Model.Settings.PreserveSchemaName && !String.IsNullOrEmpty(ModelFirstSettings.TargetSchema) && ServerInfo.IsSchemasSupported
                                       ? ServerInfo.QuoteIfNeed(ModelFirstSettings.TargetSchema) + "." +
                                         ServerInfo.QuoteIfNeed(objectName)
                                       : ServerInfo.QuoteIfNeed(objectName);

                // Key column names can contain the entity name, so they are recomputed after the
                // table name changes.
                RefreshPkColumnNames(linqClass);
            }
        }

        /// <summary>
        /// ToList iterates a separate copy of the key properties while their Source is set.
        /// </summary>
        private void RefreshPkColumnNames(EntityClass linqClass)
        {
            foreach (EntityProperty linqProperty in linqClass.Properties.Where(p => p.PrimaryKey).ToList())
            {
                // Only a key-column rule that contains "%entity name%" depends on the class name.
                // Under any other rule, renaming the class leaves key column names as they are.
                if (Model.Settings.ModelFirstSettings.PrimaryKeyColumnRule.Contains("%entity name%"))
                {
                    linqProperty.Source = ServerInfo.QuoteIfNeed(GetDbObjectName(GetColumnName(linqProperty, ""), ModelFirstSettings.DbObjectMemberRules));
                }
            }
        }

        /// <summary>
        /// Recursive initializer. parentProperties is the chain of complex-type properties leading
        /// to this property, outermost first. An empty changedAttribute means initialize
        /// everything, while a named attribute updates only what depends on it.
        /// </summary>
        private void InitPropertyAttributes(EntityProperty linqProperty, string changedAttribute, Class owner, List<Property> parentProperties)
        {
            bool initAll = String.IsNullOrEmpty(changedAttribute);

            // Initialize complex type property column name
            if (!linqProperty.IsComplexType)
            {
                if (initAll || changedAttribute == "Name" || changedAttribute == "PrimaryKey")
                {
                    // A member reached through a complex-type property stores its column in
                    // PropertyMapping under a key built from the parent chain, so each path
                    // through nested complex properties has its own column. The outermost owner
                    // property's name is passed on to the column naming rule.
                    if (linqProperty.IsComplexParent && owner != null)
                    {
                        string ownerPropertyName = "";

                        if (parentProperties.Count > 0)
                            ownerPropertyName = parentProperties[0].Name;

                        // An existing source for this path is reused and renamed. A new one is
                        // created only when the path has none.
                        MappableDbColumn newSource = linqProperty.PropertyMapping.GetSourceForEdit(new PropertyMappingKey(parentProperties.OfType<object>()));

                        if(newSource == null)
                            newSource = linqProperty.PropertyMapping.CreateSource();

                        newSource.Name = ServerInfo.QuoteIfNeed(GetDbObjectName(GetColumnName(linqProperty, ownerPropertyName), ModelFirstSettings.DbObjectMemberRules));

                        linqProperty.PropertyMapping.SetSource(new PropertyMappingKey(parentProperties.OfType<object>()), owner, linqProperty, newSource);
                    }
                    else
                    {
                        // A plain property has a single column, named from GetColumnName with no
                        // owner property.
                        linqProperty.Source = ServerInfo.QuoteIfNeed(GetDbObjectName(GetColumnName(linqProperty, ""), ModelFirstSettings.DbObjectMemberRules));
                    }
                }
            }

            // Initialize property server data type
            if (!linqProperty.IsComplexType)
            {
                // These attribute names all affect the server data type, so any one of them
                // triggers a recompute.
                if (initAll || changedAttribute == "Type"
                    || changedAttribute == "MaxLength" || changedAttribute == "Scale" || changedAttribute == "Precision" || changedAttribute == "Unicode"
                    || changedAttribute == "FixedLength" || changedAttribute == "DefaultValue"
                    || changedAttribute == "Nullable")
                {
                    InitServerDataType(linqProperty);

                    // Propagation to associated key properties happens only for a single-attribute
                    // edit. Full initialization skips it.
                    if (!initAll)
                        SyncAssociationsProperties(linqProperty, changedAttribute);
                }
            }
            else
            {
                // A complex-type property has no column or server type of its own. Its members
                // carry them instead.
                linqProperty.Source = "";
                linqProperty.ServerDataType = "";

                // Init children names
                List<Property> newParents = new List<Property>();

                // A new list is built for each call, so what is appended here does not leak into
                // the chains of sibling properties.
                if (parentProperties != null)
                    newParents.AddRange(parentProperties);

                newParents.Add(linqProperty);

                if (initAll || changedAttribute == "Name" || changedAttribute == "Type")
                    foreach (Property item in ((ComplexType)linqProperty.Type).Properties)
                    {
                        // Members are re-run with "Name", which rebuilds their column names under
                        // the extended chain. "Name" does not reach the server-data-type block, so
                        // their types are not recomputed here.
                        InitPropertyAttributes((EntityProperty)item, "Name", owner, newParents);
                    }
            }
        }

        /// <summary>
        /// The primary-key rule takes precedence over the complex-member rule. A property that is
        /// neither a key nor a complex member keeps its own name, which GetDbObjectName then
        /// adjusts.
        /// </summary>
        private string GetColumnName(Property property, string ownerPropertyName)
        {
            string columnName = property.Name;

            if (property.PrimaryKey)
                columnName = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(property.Name, property.ParentClass.Name);
            else
                if (property.IsComplexParent)
                    columnName = Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName(property.Name, property.ParentClass.Name, ownerPropertyName);

            return columnName;
        }

        /// <summary>
        /// In each association that is not many-to-many, Parent.Properties and Child.Properties are
        /// paired by index. Example: with Parent [Id, Code] and Child [OrderId, OrderCode], a
        /// MaxLength change on Code is copied to OrderCode. The Count check skips the copy when the
        /// other side has no property at that index.
        /// </summary>
        private void SyncAssociationsProperties(EntityProperty linqProperty, string changedAttribute)
        {
            if (linqProperty.IsComplexType || linqProperty.IsComplexParent)
                return;

            foreach (EntityAssociation linqAssociation in Model.Associations)
            {
                // Many-to-many associations pair key properties with join-table columns rather
                // than with each other, so they are skipped.
                if (linqAssociation.Cardinality != AssociationCardinality.ManyToMany)
                {
                    if (linqAssociation.Parent.Properties.Contains(linqProperty))
                    {
                        if (linqAssociation.Child.Properties.Count > linqAssociation.Parent.Properties.IndexOf(linqProperty))
                            CopyPropertyAttribute((EntityProperty)linqAssociation.Child.Properties[linqAssociation.Parent.Properties.IndexOf(linqProperty)],
                                linqProperty, changedAttribute);
                    }
                    else if (linqAssociation.Child.Properties.Contains(linqProperty))
                    {
                        if (linqAssociation.Parent.Properties.Count > linqAssociation.Child.Properties.IndexOf(linqProperty))
                            CopyPropertyAttribute((EntityProperty)linqAssociation.Parent.Properties[linqAssociation.Child.Properties.IndexOf(linqProperty)],
                                                  linqProperty, changedAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// Only these six attribute names are copied. Any other name, including "DefaultValue" and
        /// "Nullable", matches no case and changes nothing.
        /// </summary>
        private void CopyPropertyAttribute(EntityProperty target, EntityProperty source, string changedAttribute)
        {
            switch (changedAttribute)
            {
                case "Type":
                    target.Type = source.Type;
                    break;
                case "MaxLength":
                    target.MaxLength = source.MaxLength;
                    break;
                case "Scale":
                    target.Scale = source.Scale;
                    break;
                case "Precision":
                    target.Precision = source.Precision;
                    break;
                case "Unicode":
                    target.Unicode = source.Unicode;
                    break;
                case "FixedLength":
                    target.FixedLength = source.FixedLength;
                    break;
            }
        }

        /// <summary>
        /// Collects length, precision, scale, fixed-length, Unicode, nullability, identity and
        /// storage default into a ServerDataTypeInfo. It then asks the target server's type
        /// generator for a type name based on the property's .NET type.
        /// </summary>
        private void InitServerDataType(EntityProperty property)
        {
            ServerDataTypeInfo dtInfo = new ServerDataTypeInfo(property.MaxLength, property.Precision, property.Scale);

            dtInfo.IsFixedLength = property.FixedLength;
            dtInfo.IsUnicode = property.Unicode;
            dtInfo.IsNullable = property.Nullable;
            dtInfo.IsIdentity = property.IdGenerator is IdentityGenerator;
            dtInfo.DefaultValue = GetStorageDefaultValue(property, ServerInfo);

            Type type;

            // Enum properties are typed by their underlying type. EntityDataType values are mapped
            // to a native .NET type. Any other type, such as a complex type, gets an empty server
            // type.
            if (property.IsEnumType)
            {
                type = ((EntityEnumType)property.Type).UnderlyingType;
            }
            else if (property.Type is EntityDataType)
            {
                type = EntityDacTypeHelper.ToNativeNetType((EntityDataType)property.Type);
            }
            else
            {
                property.ServerDataType = "";

                return;
            }

            // Identity is signalled by an IdentityGenerator, and the IdentityIsTable flag is
            // passed along with it. GenerateDefaultSize is also set.
            property.ServerDataType = ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(
                type.ToString(),
                dtInfo,
                ServerDataTypeGenerationBehaviour.IdentityIsTable | ServerDataTypeGenerationBehaviour.GenerateDefaultSize);
        }

        /// <summary>
        /// Parameter version of the same mapping. It carries no nullability, identity or default
        /// value, passes only GenerateDefaultSize, and writes the result to DbType.
        /// </summary>
        private void InitServerDataType(EntityMethodParameter parameter)
        {
            ServerDataTypeInfo dtInfo = new ServerDataTypeInfo(parameter.MaxLength, parameter.Precision, parameter.Scale);

            dtInfo.IsFixedLength = parameter.FixedLength;
            dtInfo.IsUnicode = parameter.Unicode;

            Type type;

            if (parameter.IsEnumType)
            {
                type = ((EntityEnumType)parameter.Type).UnderlyingType;
            }
            else if (parameter.Type is EntityDataType)
            {
                type = EntityDacTypeHelper.ToNativeNetType((EntityDataType)parameter.Type);
            }
            else
            {
                parameter.DbType = "";

                return;
            }

            parameter.DbType = ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(
                type.ToString(),
                dtInfo,
                ServerDataTypeGenerationBehaviour.GenerateDefaultSize);
        }

        /// <summary>
        /// Null or empty defaults are returned as they are, and so are defaults of non-text types.
        /// Only the six string and memo types are rewritten.
        /// </summary>
        public static string GetStorageDefaultValue(Property prop, ServerInfoBase serverInfo)
        {
            string value = prop.DefaultValue;

            if (String.IsNullOrEmpty(value))
                return value;
            
            if (prop.Type is EntityDataType)
            {
                if (((EntityDataType)prop.Type) == EntityDataType.String || ((EntityDataType)prop.Type) == EntityDataType.AnsiString || ((EntityDataType)prop.Type) == EntityDataType.WideString || ((EntityDataType)prop.Type) == EntityDataType.Memo ||
                    ((EntityDataType)prop.Type) == EntityDataType.AnsiMemo || ((EntityDataType)prop.Type) == EntityDataType.WideMemo)
                {
                    // Text defaults are stored in the server's literal form. A literal (as read
                    // from the database) stays as it is; already-quoted values are unquoted. A
                    // value wrapped in double quotes has its outer quotes removed and each doubled
                    // quote collapsed. Any other text is wrapped in single quotes; for example,
                    // abc becomes 'abc'.
                    if (value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'"))
                        return value;
                    if (serverInfo.IsQuoted(value))
                        return serverInfo.UnQuoteName(value);
                    else
                    {
                        // After unwrapping, the value is returned without single quotes. For
                        // example, "a""b" becomes a"b.
                        if (value.StartsWith("\"") && value.EndsWith("\""))
                        {
                            value = value.Substring(1, value.Length - 2);
                            value = value.Replace("\"\"", "\"");
                        }
                        else
                            return "'" + value.Replace("'", "''") + "'";
                    }
                }
            }
            
            return value;
        }

        // Associations

        public override void AddAssociationMapping(Association association)
        {
            // A join table is generated only for a many-to-many association that has no join table
            // and no link columns, so an existing mapping is never overwritten. Other
            // cardinalities need nothing here.
            EntityAssociation linqAssociation = (EntityAssociation)association;

            if (linqAssociation.Cardinality == AssociationCardinality.ManyToMany && String.IsNullOrEmpty(linqAssociation.JoinTable) &&
                linqAssociation.Parent.LinkColumns.Count == 0 && linqAssociation.Child.LinkColumns.Count == 0)
            {
                InitManyToManyAssociationMapping(linqAssociation);
            }
        }

        public override void ModifyAssociationMapping(Association association, string changedAttribute, object oldValue)
        {
            EntityAssociation linqAssociation = (EntityAssociation)association;

            // Crossing into or out of many-to-many clears the mapping. Entering it also generates
            // a new join table. Changes between the other cardinalities leave the mapping alone.
            // oldValue must be an AssociationCardinality, or the cast throws.
            if (changedAttribute == "Cardinality")
            {
                if (((AssociationCardinality)oldValue == AssociationCardinality.ManyToMany &&
                     linqAssociation.Cardinality != AssociationCardinality.ManyToMany) ||
                    ((AssociationCardinality)oldValue != AssociationCardinality.ManyToMany &&
                     linqAssociation.Cardinality == AssociationCardinality.ManyToMany))
                {
                    ClearAssociationMapping(linqAssociation);
                }

                if ((AssociationCardinality)oldValue != AssociationCardinality.ManyToMany &&
                     linqAssociation.Cardinality == AssociationCardinality.ManyToMany)
                {
                    // ClearAssociationMapping has just emptied the join table and link columns, so
                    // the guard in AddAssociationMapping passes.
                    AddAssociationMapping(linqAssociation);
                }
            }
        }

        public override void ModifyRelationPropertyMapping(RelationProperty relationProperty, string changedAttribute, object oldValue)
        {
            EntityAssociation linqAssociation = (EntityAssociation)relationProperty.Association;

            // A new related class means new key columns and a new join table name, so a
            // many-to-many mapping is rebuilt. The clear runs first, so the guard in
            // AddAssociationMapping passes.
            if (changedAttribute == "RelationClass" || changedAttribute == "RelationClassForUndo")
            {
                if (linqAssociation.Cardinality == AssociationCardinality.ManyToMany)
                {
                    ClearAssociationMapping(linqAssociation);
                    AddAssociationMapping(linqAssociation);
                }
            }
        }

        /// <summary>
        /// The paired key properties are emptied along with the join table and link columns, so
        /// both sides of the association are left empty.
        /// </summary>
        private void ClearAssociationMapping(EntityAssociation linqAssociation)
        {
            linqAssociation.JoinTable = "";
            linqAssociation.Parent.LinkColumns = new List<string>();
            linqAssociation.Child.LinkColumns = new List<string>();
            linqAssociation.Parent.Properties.Clear();
            linqAssociation.Child.Properties.Clear();
        }

        /// <summary>
        /// Table names are taken from the classes' Sources. Where a Source is empty or cannot be
        /// parsed, the name is derived from the class name. On a parse failure the parent side
        /// falls back to CurrentSchema, while the child keeps an empty schema.
        /// </summary>
        private void InitManyToManyAssociationMapping(EntityAssociation linqAssociation)
        {
            ClearAssociationMapping(linqAssociation);

            string parentSchema = string.Empty, parentTableName, childTableName;
            string childSchema = string.Empty;

            EntityClass parentClass = (EntityClass)linqAssociation.Parent.RelationClass;

            if (!String.IsNullOrEmpty(parentClass.Source))
            {
                try
                {
                    ServerInfo.ParseTableName(parentClass.Source, out parentSchema, out parentTableName);
                }
                catch
                {
                    parentSchema = CurrentSchema;
                    parentTableName = GetDbObjectName(parentClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);
                }
            }
            else
                parentTableName = GetDbObjectName(parentClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);

            EntityClass childClass = (EntityClass)linqAssociation.Child.RelationClass;

            if (!String.IsNullOrEmpty(childClass.Source))
            {
                try
                {
                    ServerInfo.ParseTableName(childClass.Source, out childSchema, out childTableName);
                }
                catch
                {
                    childTableName = GetDbObjectName(childClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);
                }
            }
            else
                childTableName = GetDbObjectName(childClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);

            // The parent schema wins and the child schema is used only when the parent's is empty.
            // Example: tables Order and Product give the join table Order_Product.
            string joinTableSchema = String.IsNullOrEmpty(parentSchema) ? childSchema : parentSchema;
            string joinTableName = parentTableName + "_" + childTableName;

            // Generate unique name
            string quotedJoinTable = !String.IsNullOrEmpty(joinTableSchema) && ServerInfo.IsSchemasSupported ? ServerInfo.QuoteIfNeed(joinTableSchema) + "." + ServerInfo.QuoteIfNeed(joinTableName) : ServerInfo.QuoteIfNeed(joinTableName);
            string quotedJoinTableCopy = quotedJoinTable;

            // When that name is already taken, _1, _2 and so on are appended until
            // IsJoinTableExist finds no clash. For example, Order_Product_1 is tried first.
            int i = 1;
            while (IsJoinTableExist(quotedJoinTableCopy))
            {
                quotedJoinTableCopy = quotedJoinTable + "_" + i;
                i++;
            }

            linqAssociation.JoinTable = quotedJoinTableCopy;
            linqAssociation.Parent.LinkColumns = new List<string>();
            linqAssociation.Child.LinkColumns = new List<string>();

            // In a self-referencing association both sides share the same key columns, so suffixes
            // tell them apart. A key column Id becomes Id_1 on the parent side and Id_2 on the
            // child side.
            if(linqAssociation.Parent.RelationClass == linqAssociation.Child.RelationClass)
            {
                foreach (EntityProperty property in linqAssociation.Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey))
                {
                    linqAssociation.Parent.Properties.Add(property);
                    linqAssociation.Parent.LinkColumns.Add(ServerInfo.QuoteIfNeed(ServerInfo.UnQuoteName(property.Source) + "_1"));
                    linqAssociation.Child.Properties.Add(property);
                    linqAssociation.Child.LinkColumns.Add(ServerInfo.QuoteIfNeed(ServerInfo.UnQuoteName(property.Source) + "_2"));
                }
            }
            else
            {
                // Otherwise each link column is prefixed with its table name. For example, key Id
                // gives Order_Id and Product_Id.
                foreach (EntityProperty property in linqAssociation.Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey))
                {
                    linqAssociation.Parent.Properties.Add(property);
                    linqAssociation.Parent.LinkColumns.Add(ServerInfo.QuoteIfNeed(parentTableName + "_" + ServerInfo.UnQuoteName(property.Source)));
                }
                foreach (EntityProperty property in linqAssociation.Child.RelationClass.AllProperties.Where(p => p.PrimaryKey))
                {
                    linqAssociation.Child.Properties.Add(property);
                    linqAssociation.Child.LinkColumns.Add(ServerInfo.QuoteIfNeed(childTableName + "_" + ServerInfo.UnQuoteName(property.Source)));
                }
            }
        }

        /// <summary>
        /// A name clashes with any association's join table or any class's table. The comparison
        /// ignores case when the server is not case-sensitive. The association being built was just
        /// cleared, so its own empty JoinTable does not count as a clash.
        /// </summary>
        private bool IsJoinTableExist(string joinTable)
        {
            if (Model.Associations.Any(a => String.Compare(((EntityAssociation)a).JoinTable, joinTable, !ServerInfo.CaseSensitive) == 0))
                return true;
            if (Model.Classes.Any(cls => String.Compare(((EntityClass)cls).Source, joinTable, !ServerInfo.CaseSensitive) == 0))
                return true;

            return false;
        }
    }
}
