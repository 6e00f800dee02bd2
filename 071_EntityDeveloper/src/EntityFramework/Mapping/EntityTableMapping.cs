/*
 * Links an entity class to one storage entity and builds that pair's column-to-property mappings.
 * FindColumnMappings rebuilds the list from scratch. It skips each column already mapped by a base
 * class onto the same storage entity, then offers each remaining column to the class's own and
 * inherited properties. MapColumnPropertyCore decides each match and descends into complex-type
 * properties. StorageEntity reads and writes the base Table, so assigning it also clears the
 * column mappings held by the base.
 */
namespace EntityDeveloper.EntityFramework.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    using Devart.ObjectModel;

    using EntityDeveloper.EntityFramework.Storage;
    using EntityDeveloper.Mapping;

    [DataContract]
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<ConditionMapping>))]
    public class EntityTableMapping : TableMapping
    {
        /// <summary>
        /// Created as a Devart observable collection, which the KnownType attribute on the class
        /// lets the serializer restore.
        /// </summary>
        [DataMember]
        private Collection<ConditionMapping> fConditions;

        public EntityTableMapping(EntityClass mappingClass, StorageEntity storageEntity) : base(mappingClass, storageEntity)
        {
            this.fConditions = new Devart.ObjectModel.ObservableCollection<ConditionMapping>();
        }

        /// <summary>
        /// Order matters here. Own properties are tried before base properties, and a column stops
        /// at the first property that matches, so each column yields at most one mapping.
        /// </summary>
        internal void FindColumnMappings()
        {
            this.ColumnMappings.Clear();
            var properties = new List<EntityProperty>();
            foreach (EntityProperty property in this.MappingClass.Properties)
            {
                properties.Add(property);
            }
            foreach (EntityProperty property in this.MappingClass.BaseProperties)
            {
                properties.Add(property);
            }

            foreach (StorageColumn column in this.StorageEntity.Columns)
            {
                bool alreadyMappedProperty = false;
                // A column counts as taken when any base class has a table mapping onto this same
                // storage entity with a column mapping for that column. Such columns are left to
                // the base mapping and not mapped again here.
                foreach (EntityClass bClass in this.MappingClass.BaseClasses)
                {
                    foreach (EntityTableMapping item in bClass.ClassMapping.TableMappings)
                    {
                        if (item.StorageEntity == this.StorageEntity)
                        {
                            foreach (ColumnMapping cm in item.ColumnMappings)
                            {
                                if (cm.Column == column)
                                {
                                    alreadyMappedProperty = true;
                                    break;
                                }
                            }
                        }
                        if (alreadyMappedProperty)
                            break;
                    }
                    if (alreadyMappedProperty)
                        break;
                }
                if (!alreadyMappedProperty)
                    foreach (EntityProperty property in properties)
                    {
                        if (this.MapColumnPropertyCore(column, property, new List<Property>()))
                            break;
                    }
            }
        }

        /// <summary>
        /// Adds a ColumnMapping and returns true when the column matches the property or, for a
        /// complex-type property, one of its nested properties. The list carries the chain of
        /// complex properties walked so far.
        /// </summary>
        private bool MapColumnPropertyCore(StorageColumn column, Property property, List<Property> list)
        {
            if (!property.IsComplexType)
            {

                bool isEC = false;
                string columnName = null;
                // A scalar property already tied to a storage column through this class mapping
                // matches only by that column's name. Otherwise it matches by its own name, either
                // exactly or against the column name after conversion with the model's
                // database-first member rules.
                StorageColumn propertyColumn = ((EntityProperty)property).GetStorageColumn(this.MappingClass.ClassMapping);
                if (propertyColumn != null)
                    columnName = propertyColumn.Name;
                else
                {
                    columnName = property.Name;
                    isEC = true;
                }
                if (column.Name == columnName || (isEC && columnName == NamesValidator.ConvertPropertyName(column.Name, property.ParentClass.Model.Settings.DatabaseFirstSettings.MemberRules)))
                {
                    var propertyMapping = new ColumnMapping(column, property);
                    foreach (Property prop in list)
                        propertyMapping.ParentProperties.Add(prop);

                    this.ColumnMappings.Add(propertyMapping);
                    return true;
                }
            }
            else
            {
                // The path is copied for each nested property, so sibling branches do not share
                // entries. For example, a complex property Address containing Street maps column
                // Street to a ColumnMapping whose ParentProperties hold Address.
                list.Add(property);
                foreach (var item in ((EntityComplexType)property.Type).Properties)
                {
                    if (this.MapColumnPropertyCore(column, item, new List<Property>(list)))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the model class.
        /// </summary>
        public new EntityClass MappingClass
        {
            get { return (EntityClass)base.MappingClass; }
            set { base.MappingClass = value; }
        }

        /// <summary>
        /// Gets or sets a table for mapping class.
        /// </summary>
        public StorageEntity StorageEntity
        {
            get { return Table as StorageEntity; }
            set { this.Table = value; }
        }

        /// <summary>
        /// Gets the column mapping conditions.
        /// </summary>
        public Collection<ConditionMapping> Conditions
        {
            get { return this.fConditions; }
        }

        public override string ToString()
        {
            return StorageEntity.Name;
        }
    }
}
