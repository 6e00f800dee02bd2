/*
 * Maps the key properties of a relation's target class onto columns of a storage entity and keeps
 * the resulting ColumnMapping pairs in an observable collection. MapPrimaryKeys pairs each
 * primary-key property with a column of the storage entity. MapColumnPairs instead walks parallel
 * foreign-key and primary-key column lists. Both match on the property's storage column name when
 * FindStorageColumn returns one, otherwise on the property name against the column name converted
 * by the model's database-first member rules. Neither method clears ColumnMappings first, and
 * assigning a different StorageEntity empties it.
 */
namespace EntityDeveloper.EntityFramework.Mapping
{
    using System.Runtime.Serialization;
    using System.Collections.ObjectModel;
    using EntityDeveloper.Mapping;
    using Storage;

    [DataContract]
    public class RoleMapping : NotifiedPropertyObjectBase
    {
        /// <summary>
        /// The relation whose RelationClass supplies the key properties; both mapping methods
        /// dereference it without a null check.
        /// </summary>
        [DataMember]
        private EntityRelationProperty relationProperty;

        /// <summary>
        /// May be null; both mapping methods then return without adding anything.
        /// </summary>
        [DataMember]
        private StorageEntity storageEntity;

        [DataMember]
        private Collection<ColumnMapping> columns;

        /// <summary>
        /// Creates an empty mapping; call MapPrimaryKeys later to fill it.
        /// </summary>
        public RoleMapping(EntityRelationProperty relationProperty, StorageEntity storageEntity)
            : this(relationProperty, storageEntity, false)
        { }

        public RoleMapping(EntityRelationProperty relationProperty, StorageEntity storageEntity, bool initProperty)
        {
            this.relationProperty = relationProperty;
            this.storageEntity = storageEntity;
            // Observable, so listeners see each added or cleared ColumnMapping.
            this.columns = new Devart.ObjectModel.ObservableCollection<ColumnMapping>();

            if(initProperty)
                MapPrimaryKeys();
        }

        internal void MapPrimaryKeys()
        {
            if(storageEntity == null)
                return;
            // Builds a flat list of the class's own and base properties, skipping complex-type
            // properties, which are never matched to a column.
            System.Collections.Generic.List<EntityProperty> allProperties = new System.Collections.Generic.List<EntityProperty>();
            foreach(EntityProperty prop in relationProperty.RelationClass.Properties)
                if(!prop.IsComplexType)
                    allProperties.Add(prop);
            // The cast through object throws InvalidCastException if RelationClass is not an
            // EntityClass.
            foreach(EntityProperty prop in ((EntityClass)(object)relationProperty.RelationClass).BaseProperties)
                if(!prop.IsComplexType)
                    allProperties.Add(prop);
            foreach(EntityProperty property in allProperties)
                if(property.PrimaryKey)
                {
                    StorageColumn sourceColumn = relationProperty.FindStorageColumn(property);
                    bool converted = false;
                    string previousPropertyName;
                    // Without a storage column the property name itself is compared, and it may
                    // also match a column whose converted name equals it.
                    if(sourceColumn == null)
                    {
                        converted = true;
                        previousPropertyName = property.Name;
                    }
                    else
                        previousPropertyName = sourceColumn.Name;
                    StorageColumn storageColumn = null;
                    // The first column that matches wins, so later columns with the same match are
                    // ignored.
                    foreach(StorageColumn column in storageEntity.Columns)
                        if(column.Name == previousPropertyName || (converted && previousPropertyName == EntityDeveloper.NamesValidator.ConvertPropertyName(column.Name, property.ParentClass.Model.Settings.DatabaseFirstSettings.MemberRules)))
                        {
                            storageColumn = column;
                            break;
                        }
                    // A key property with no matching column is skipped silently.
                    if(storageColumn != null)
                        ColumnMappings.Add(new ColumnMapping(storageColumn, property));
                }
        }

        /// <summary>
        /// Pairs by index: with fkColumns [A, B] and pkColumns [X, Y], A is mapped to the key
        /// property matching X and B to the one matching Y.
        /// </summary>
        internal void MapColumnPairs(Collection<StorageColumn> fkColumns, Collection<StorageColumn> pkColumns)
        {
            if(storageEntity == null)
                return;
            System.Collections.Generic.List<EntityProperty> allProperties = new System.Collections.Generic.List<EntityProperty>();
            foreach(EntityProperty prop in relationProperty.RelationClass.Properties)
                if(!prop.IsComplexType)
                    allProperties.Add(prop);
            foreach(EntityProperty prop in ((EntityClass)(object)relationProperty.RelationClass).BaseProperties)
                if(!prop.IsComplexType)
                    allProperties.Add(prop);
            // Lists of different lengths map nothing at all, since no pairing by index exists.
            if(fkColumns.Count != pkColumns.Count)
                return;
            for(int i = 0;i < fkColumns.Count;i++)
            {
                StorageColumn pkColumn = pkColumns[i];
                EntityProperty entityProperty = null;
                foreach(EntityProperty property in allProperties)
                    if(property.PrimaryKey)
                    {
                        bool converted = false;
                        string previousName;
                        StorageColumn sourceColumn = relationProperty.FindStorageColumn(property);
                        if(sourceColumn == null)
                        {
                            converted = true;
                            previousName = property.Name;
                        }
                        else
                            previousName = sourceColumn.Name;
                        // Same name test as in MapPrimaryKeys, applied here to the primary-key
                        // column of the pair.
                        if(pkColumn.Name == previousName || (converted && previousName == EntityDeveloper.NamesValidator.ConvertPropertyName(pkColumn.Name, property.ParentClass.Model.Settings.DatabaseFirstSettings.MemberRules)))
                        {
                            entityProperty = property;
                            break;
                        }
                    }
                // The mapping targets the foreign-key column, not the primary-key column used for
                // the match.
                if(entityProperty != null)
                    ColumnMappings.Add(new ColumnMapping(fkColumns[i], entityProperty));
            }
        }

        public EntityRelationProperty RelationProperty
        {
            get { return relationProperty; }
        }

        public StorageEntity StorageEntity
        {
            get { return storageEntity; }
            set
            {
                // Setting the same entity again keeps the existing column mappings.
                if(storageEntity != value)
                {
                    SendPropertyChanging("StorageEntity");
                    storageEntity = value;
                    // Old mappings point at columns of the previous entity, so they are dropped;
                    // nothing is remapped automatically.
                    ColumnMappings.Clear();
                    SendPropertyChanged("StorageEntity");
                }
            }
        }

        public Collection<ColumnMapping> ColumnMappings
        {
            get { return columns; }
        }

        /// <summary>
        /// Falls back to the base text when no relation property is set.
        /// </summary>
        public override string ToString()
        {
            if(relationProperty != null)
                return relationProperty.Name;
            return base.ToString();
        }
    }
}
