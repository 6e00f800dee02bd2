/*
 * Derives database names and SQL types for an entity model: table names for classes, and column
 * names and server types for properties, recursing into properties whose type is a complex type.
 * The public overrides receive add and modify events and pass them to two private generators,
 * which act only when the changed attribute affects the mapping. RemoveModelMapping clears table,
 * schema, column, discriminator and join-table settings, and RegenerateMapping does nothing beyond
 * that clearing. Names pass through GetDbObjectName with the model-first rules and then through
 * ServerInfo.QuoteIfNeed.
 */
using System;
using System.Collections.Generic;
using EntityDeveloper.Mapping;
using EntityDeveloper.Orm.ModelElements;
using EntityDeveloper.Orm.ModelFirst;

using EntityDeveloper.Orm.ConnectionProvider;
using EntityDeveloper.Orm.ModelFirst.ModelGeneration;

namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
    public class EntityModelMapper : ModelMapper
   {
        public EntityModelMapper(ContextModel model) : base(model)
        {
        }

        public override void RegenerateMapping()
        {
            RemoveModelMapping();
        }

        /// <summary>
        /// After the base mapping, every property of every complex type also gets a column name and
        /// SQL type, because complex-type members are not reached through the classes.
        /// </summary>
        protected override void AddModelMapping()
        {
            base.AddModelMapping();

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
            foreach (EntityClass entityClass in this.Model.Classes)
            {
                entityClass.Table = null;
                entityClass.Schema = null;
                // A null NotNull leaves nullability to be taken from the property's own Nullable
                // flag when the SQL type is generated again.
                entityClass.Discriminator.Column.Name = null;
                entityClass.Discriminator.Column.SqlType = String.Empty;
                entityClass.Discriminator.Column.NotNull = null;

                foreach (EntityProperty property in entityClass.Properties)
                {
                    property.PropertyMapping.ClearRefs();

                    property.Column.Name = null;
                    property.Column.SqlType = String.Empty;
                    property.Column.NotNull = null;
                }
            }

            foreach (ComplexType complexType in Model.ComplexTypes)
            {
                // Each complex type is cast to EntityComplexType, so a complex type of any other
                // class throws InvalidCastException here.
                foreach (EntityProperty property in ((EntityComplexType)complexType).Properties)
                {
                    property.PropertyMapping.ClearRefs();
                    property.Column.Name = null;
                    property.Column.SqlType = String.Empty;
                    property.Column.NotNull = null;
                }
            }

            foreach (EntityAssociation association in this.Model.Associations)
            {
                association.JoinTableSchema = null;
                association.JoinTable = null;
            }
        }

        /// <summary>
        /// Narrows the base model by a cast, which throws if the model passed to the constructor is
        /// not an EntityContextModel.
        /// </summary>
        public EntityContextModel Model
    {
      get
      {
        return (EntityContextModel) base.Model;
      }
    }

    public override void AddClassMapping(Class cls)
    {
      EntityClass entityClass = (EntityClass) cls;
      foreach (Property property in cls.Properties)
              this.AddPropertyMapping(property);
      // Property mappings are made first; a table name is generated only when the class has none,
      // so an existing table name is kept.
      if (!string.IsNullOrEmpty(entityClass.Table))
        return;
      this.GenerateClassMapping(entityClass, string.Empty);
    }

    public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
    {
      this.GenerateClassMapping((EntityClass) cls, changedAttribute);
    }

    public override void AddPropertyMapping(Property property)
    {
      this.GeneratePropertyMapping((EntityProperty) property, string.Empty, new PropertyMappingKey((IEnumerable<object>) null));
    }

    public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
    {
      // When a property's type changes from a complex type to a scalar, the column name is rebuilt
      // here, because GeneratePropertyMapping renames columns only for a full generation or a
      // "Name" change.
      if (changedAttribute == "Type" && !property.IsComplexType && oldValue is ComplexType)
        ((EntityProperty) property).Column.Name = this.ServerInfo.QuoteIfNeed(this.GetDbObjectName(property.Name, this.ModelFirstSettings.DbObjectMemberRules));
      this.GeneratePropertyMapping((EntityProperty) property, changedAttribute, new PropertyMappingKey((IEnumerable<object>) null));
    }

    public override void AddInheritanceMapping(Inheritance inheritance)
    {
      // Only table-per-hierarchy is handled: the derived class shares its base's table, so its own
      // table and schema are cleared, and other inheritance types leave it unchanged.
      if (inheritance.Type != InheritanceType.TablePerHierarchy)
        return;
      EntityClass derivedClass = (EntityClass) inheritance.DerivedClass;
      derivedClass.Table = null;
      derivedClass.Schema = null;
    }

    public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
    {
      // The empty attribute forces a table name built from the derived class's own name, unless it
      // is backed by a raw SQL query.
      this.GenerateClassMapping((EntityClass) derviedClass, string.Empty);
    }

    private void GenerateClassMapping(EntityClass entityClass, string changedAttribute)
    {
      // Classes backed by a raw SQL query are skipped; otherwise the table is rebuilt only for a
      // full generation or a rename, so a change to "Schema" returns without changing the table.
      if (!string.IsNullOrEmpty(entityClass.RawSQLQuery) || !string.IsNullOrEmpty(changedAttribute) && !(changedAttribute == "Name"))
        return;
      string dbObjectName = this.GetDbObjectName(entityClass.Name, this.ModelFirstSettings.DbObjectRules);
      entityClass.Table = this.ServerInfo.QuoteIfNeed(dbObjectName);
    }

    private void GeneratePropertyMapping(EntityProperty entityProperty, string changedAttribute, PropertyMappingKey key)
    {
      bool isAttributeEmpty = string.IsNullOrEmpty(changedAttribute);
      if (isAttributeEmpty || changedAttribute == "Name")
        entityProperty.Column.Name = this.ServerInfo.QuoteIfNeed(this.GetDbObjectName(entityProperty.Name, this.ModelFirstSettings.DbObjectMemberRules));
      ComplexType type = entityProperty.Type as ComplexType;
      if (type == null)
      {
                // A scalar or enum property gets a new SQL type only on a full generation or a
                // change to one of these facets; a "Name" change alone renames the column and
                // stops here.
                if (!(isAttributeEmpty || changedAttribute == "Type") && !(changedAttribute == "MaxLength") && (!(changedAttribute == "Scale") && !(changedAttribute == "Precision")) && (!(changedAttribute == "Unicode") && !(changedAttribute == "FixedLength") && (!(changedAttribute == "DefaultValue") && !(changedAttribute == "Nullable")) && !(changedAttribute == "Generated")))
                    return;

                this.GeneratePropertyMapping(entityProperty, key);
            }
      else
      {
                // A complex-typed property is expanded only on a full generation, with the key
                // extended by this property and passed down the recursion.
                if (!isAttributeEmpty)
                    return;
                key = new PropertyMappingKey(key.PropertyPath, entityProperty);
                foreach (EntityProperty entityProperty1 in type.Properties)
                    this.GeneratePropertyMapping(entityProperty1, "", key);
            }
    }

      private void GeneratePropertyMapping(EntityProperty entityProperty, PropertyMappingKey key)
      {
          string serverDataTypeString;
          Type netType;

          if (entityProperty.IsEnumType)
          {
              netType = ((EntityEnumType)entityProperty.Type).UnderlyingType;
          }
          else if (entityProperty.Type is EntityDataType)
          {
              netType = EntityDataTypeUtils.ToNetType((EntityDataType)entityProperty.Type);
          }
          else
          {
              (entityProperty.Column).SqlType = "";
              return;
          }

          int? nullable = (entityProperty.Column).Length;
          // The column's value wins, then the model default, then -1; with Length null and
          // DefaultLength 255 the result is 255, and with both null it is -1.
          int length = ((nullable ?? this.Model.DefaultLength) ?? -1);
          nullable = (entityProperty.Column).Precision;
          int? defaultPrecision = this.Model.DefaultPrecision;
          int precision = ((nullable ?? defaultPrecision) ?? -1);
          nullable = (entityProperty.Column).Scale;
          defaultPrecision = this.Model.DefaultScale;
          int scale = ((nullable ?? defaultPrecision) ?? -1);
          bool? unicode = (entityProperty.Column).Unicode;
          bool defaultUnicode = unicode ?? this.Model.DefaultUnicode;

          ServerDataTypeInfo typeInfo = new ServerDataTypeInfo(length, precision, scale);
          typeInfo.IsFixedLength = (entityProperty.Column).FixedLength;
          typeInfo.IsUnicode = defaultUnicode ;
          // An explicit NotNull on the column wins, inverted; NotNull true gives IsNullable false,
          // and without it the property's Nullable is used.
          typeInfo.IsNullable = (entityProperty.Column).NotNull.HasValue ? !(entityProperty.Column).NotNull.Value : entityProperty.Nullable ;
          // The default is an SQL expression, not a name, so it is handed on as it stands.
          typeInfo.DefaultValue = (entityProperty.Column).Default;

          // The .NET type is passed by its full name, such as "System.Int32", together with the
          // facets gathered above.
          serverDataTypeString = (ModelFirstSettings.TargetServerInfo.DataTypeGenerator.GetServerTypeName(
              netType.ToString(),
              typeInfo,
              ServerDataTypeGenerationBehaviour.OverrideLength | ServerDataTypeGenerationBehaviour.OverridePrecision
              ));

          (entityProperty.Column).SqlType = serverDataTypeString;
      }
    }
}
