/*
 * Keeps a data-access model's database mapping in step with edits to the model. It derives table
 * names from class names, column names from property names, and SQL column types from property
 * types through the target server's type generator. Regeneration here only clears the mapping:
 * tables, schemas, join tables and column details. The Modify methods re-derive only the part that
 * the named attribute affects, and an empty attribute name means derive everything. Properties
 * whose type is a complex type are handled by recursing into that type's properties.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.DataAccess;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess.UpdatingServices
{
    public class DataAccessModelMapper : ModelMapper
    {

        public DataAccessModelMapper(ContextModel model)
            : base(model)
        {

        }

        /// <summary>
        /// This only clears the mapping; nothing in this method builds a new one afterwards.
        /// </summary>
        public override void RegenerateMapping()
        {
            RemoveModelMapping();
        }

        protected override void AddModelMapping()
        {
            base.AddModelMapping();

            // After the base pass, each property of every complex type is also mapped, so those
            // properties get column names and SQL types too.
            foreach (ComplexType complexType in Model.ComplexTypes)
            {
                foreach (Property property in complexType.Properties)
                {
                    AddPropertyMapping(property);
                }
            }
        }

        protected override void RemoveModelMapping()
        {
            // Each class loses its table, schema and discriminator column details, and each of its
            // properties has its mapping references and column details cleared.
            foreach (DataAccessClass cls in Model.Classes)
            {
                cls.Table = null;
                cls.Schema = null;

                RemoveColumn(cls.Discriminator.Column);

                foreach (DataAccessProperty property in cls.Properties)
                {
                    property.PropertyMapping.ClearRefs();
                    RemoveColumn(property.Column);
                }
            }

            foreach (ComplexType complexType in Model.ComplexTypes)
            {
                // The cast throws InvalidCastException if a complex type in this model is not a
                // DataAccessComplexType.
                foreach (DataAccessProperty property in ((DataAccessComplexType)complexType).Properties)
                {
                    property.PropertyMapping.ClearRefs();
                    RemoveColumn(property.Column);
                }
            }

            foreach (DataAccessAssociation assoc in Model.Associations)
            {
                assoc.JoinTableSchema = null;
                assoc.JoinTable = null;
            }
        }

        /// <summary>
        /// Name and NotNull are reset to null, but SqlType is reset to an empty string rather than
        /// null.
        /// </summary>
        private void RemoveColumn(DataAccessColumn column)
        {
            column.Name = null;
            column.SqlType = String.Empty;
            column.NotNull = null;
        }

        /// <summary>
        /// Hides the base Model with a typed view; the cast throws if the base model is of another
        /// type.
        /// </summary>
        public new DataAccessContextModel Model
        {
            get
            {
                return (DataAccessContextModel)base.Model;
            }
        }

        /// <summary>
        /// Properties are mapped even when the class already has a table, and only the table-name
        /// derivation is skipped in that case.
        /// </summary>
        public override void AddClassMapping(Class cls)
        {
            DataAccessClass cls1 = (DataAccessClass)cls;

            foreach (Property child in cls.Properties)
            {
                AddPropertyMapping(child);
            }

            if (!String.IsNullOrEmpty(cls1.Table))
                return;         // already mapped

            ModifyClassMappingCore(cls1, String.Empty);
        }

        /// <summary>
        /// oldValue is ignored. Only an empty attribute or "Name" leads to the table name being
        /// re-derived.
        /// </summary>
        public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
        {
            ModifyClassMappingCore((DataAccessClass)cls, changedAttribute);
        }

        public override void AddPropertyMapping(Property property)
        {
            // An empty attribute name asks for the full default mapping. A key built from a null
            // sequence is the starting key for the recursion into complex types.
            ModifyPropertyMappingCore((DataAccessProperty)property, String.Empty, new PropertyMappingKey((IEnumerable<object>)null));
        }

        public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
        {
            // When a property's type changes from a complex type to a non-complex one, its column
            // is named from the property name here. The core method does not rename the column for
            // a "Type" change.
            if (changedAttribute == "Type" && !property.IsComplexType && oldValue is ComplexType)
            {
                ((DataAccessProperty)property).Column.Name = ServerInfo.QuoteIfNeed(GetDbObjectName(property.Name, ModelFirstSettings.DbObjectMemberRules));
            }

            ModifyPropertyMappingCore((DataAccessProperty)property, changedAttribute, new PropertyMappingKey((IEnumerable<object>)null));
        }

        public override void AddInheritanceMapping(Inheritance inheritance)
        {
            // Under table-per-hierarchy, the derived class is left with no table or schema of its
            // own. Other inheritance types change nothing here.
            if (inheritance.Type == InheritanceType.TablePerHierarchy)
            {
                DataAccessClass derivedClass = (DataAccessClass)inheritance.DerivedClass;
                derivedClass.Table = null;
                derivedClass.Schema = null;
            }
        }

        public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
        {
            // Once the inheritance is removed, the derived class gets a table name derived from
            // its own name, as a newly added class would.
            ModifyClassMappingCore((DataAccessClass)derviedClass, String.Empty);
        }

        private void ModifyClassMappingCore(DataAccessClass cls, string changedProperty)
        {
            // For example, a change to "Name" recomputes Table, while any other attribute name
            // leaves Table as it is.
            if (String.IsNullOrEmpty(changedProperty) || changedProperty == "Name")
            {
                var modelName = GetDbObjectName(cls.Name, ModelFirstSettings.DbObjectRules);
                cls.Table = ServerInfo.QuoteIfNeed(modelName);
            }
        }

        private void ModifyPropertyMappingCore(DataAccessProperty property, string changedProperty, PropertyMappingKey key)
        {
            bool useDefaults = String.IsNullOrEmpty(changedProperty);
            
            if (useDefaults || changedProperty == "Name")
            {
                property.Column.Name = ServerInfo.QuoteIfNeed(GetDbObjectName(property.Name, ModelFirstSettings.DbObjectMemberRules));
            }

            ComplexType cmpType = property.Type as ComplexType;

            if (cmpType == null)
            {
                // Only attributes that can change the generated SQL type or its details trigger
                // regeneration; a change to "Name" alone renames the column but keeps its SqlType.
                if (useDefaults || changedProperty == "Type" || changedProperty == "MaxLength" || changedProperty == "Scale" ||
                    changedProperty == "Precision" || changedProperty == "Unicode" || changedProperty == "FixedLength" ||
                    changedProperty == "DefaultValue" || changedProperty == "Nullable" || changedProperty == "Generated")
                {
                    GenerateSqlTypeForProperty(property, key);
                }
            }
            else if (useDefaults)
            {
                // The key is extended with this property so nested properties carry their path.
                // Each nested call passes an empty attribute name, so nested properties, including
                // deeper complex ones, get full defaults.
                key = new PropertyMappingKey(key.PropertyPath, property);
                foreach (DataAccessProperty prop in cmpType.Properties)
                {
                    ModifyPropertyMappingCore(prop, "", key);
                }
            }
        }

        private void GenerateSqlTypeForProperty(DataAccessProperty property, PropertyMappingKey key)
        {
            Type propertyType;

            // Enums use their underlying .NET type. Types that are neither an enum nor a
            // DataAccessType get an empty SqlType.
            if (property.IsEnumType)
            {
                propertyType = ((DataAccessEnumType)property.Type).UnderlyingType;
            }
            else if (property.Type is DataAccessType)
            {
                propertyType = ((DataAccessType)property.Type).ToNetType();
            }
            else
            {
                property.Column.SqlType = "";
                return;
            }

            // The column's own value wins, then the model default, then -1. For example, if Length
            // is null and DefaultLength is 50, the length is 50; if both are null, it is -1.
            int length = property.Column.Length.HasValue ? property.Column.Length.Value : Model.DefaultLength.HasValue ? Model.DefaultLength.Value : -1;
            int precision = property.Column.Precision.HasValue ? property.Column.Precision.Value : Model.DefaultPrecision.HasValue ? Model.DefaultPrecision.Value : -1;
            int scale = property.Column.Scale.HasValue ? property.Column.Scale.Value : Model.DefaultScale.HasValue ? Model.DefaultScale.Value : -1;
            bool unicode = property.Column.Unicode.HasValue ? property.Column.Unicode.Value : Model.DefaultUnicode;
            ServerDataTypeInfo dTypeInfo = new ServerDataTypeInfo(length, precision, scale);
            dTypeInfo.IsFixedLength = property.Column.FixedLength;
            dTypeInfo.IsUnicode = unicode;
            // An explicit NotNull on the column overrides the property's Nullable flag. For
            // example, NotNull true gives IsNullable false whatever Nullable says.
            dTypeInfo.IsNullable = property.Column.NotNull.HasValue ? !property.Column.NotNull.Value : property.Nullable;
            // The default is an SQL expression, not a name, so it is handed on as it stands.
            dTypeInfo.DefaultValue = property.Column.Default;

            // The .NET type is passed by its full name (for example "System.Int32"). The flags ask
            // the generator for type details and a default clause.
            property.Column.SqlType = ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(
                propertyType.ToString(), 
                dTypeInfo,
                ServerDataTypeGenerationBehaviour.GenerateDetails | ServerDataTypeGenerationBehaviour.IncludeDefault);
        }

    }
}
