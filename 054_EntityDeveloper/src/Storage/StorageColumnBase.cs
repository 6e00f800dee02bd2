/*
 * Storage-model column with primary key, nullable and unique flags and a link to its parent
 * object. It is serialized by DataContract with object references preserved, so a shared parent is
 * written once. PrimaryKey and Nullable raise changing and changed notifications only when the
 * stored value actually changes. IsUnique and Parent are set without notification and are hidden
 * from the property grid.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
    [DataContract(IsReference = true)]
    public class StorageColumnBase : StorageModelObjectBase
    {
        [DataMember]
        private bool primaryKey;
        [DataMember]
        private bool nullable;
        [DataMember]
        private bool isUnique;
        [DataMember]
        private StorageModelObjectBase parent;

        public StorageColumnBase()
        {
            primaryKey = false;
            // These defaults match the DefaultValue attributes on the properties: not a key,
            // nullable, not unique.
            nullable = true;
            isUnique = false;
        }
        
        [DisplayName("Entity Key")]
        [Description("Determines if the column is the entity key for the containing entity.")]
        [DefaultValue(false)]
        [Category("General")]
        public bool PrimaryKey
        {
            get { return primaryKey; }
            set 
            {
                if (primaryKey != value)
                {
                    SendPropertyChanging("PrimaryKey");
                    primaryKey = value;
                    SendPropertyChanged("PrimaryKey");
                }
            }
        }
        
        [DefaultValue(true)]
        [DisplayName("Nullable")]
        [Description("Determines whether the column is nullable.")]
        [Category("General")]
        public bool Nullable
        {
            get 
            {
                // A key column always reads as not nullable, whatever was stored. The stored flag
                // is kept, so clearing PrimaryKey brings the earlier value back.
                if (primaryKey)
                    return false;
                return nullable; 
            }
            set 
            { 
                // Compares with the stored field, not the getter. Setting false on a key column
                // therefore still stores and notifies, even though the getter already returned
                // false.
                if (nullable != value)
                {
                    SendPropertyChanging("Nullable");
                    nullable = value;
                    SendPropertyChanged("Nullable");
                }
            }
        }

        [Browsable(false)]
        public bool IsUnique
        {
            get { return isUnique; }
            set { isUnique = value; }
        }

        [Browsable(false)]
        public StorageModelObjectBase Parent
        {
            get { return parent; }
            set { parent = value; }
        }
    }
}
