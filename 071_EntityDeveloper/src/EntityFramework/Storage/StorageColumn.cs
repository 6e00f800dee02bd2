/*
 * Represents one column of a storage entity, with a store-generated pattern, documentation, an
 * entity data type and a validator. Its Parent is the owning StorageEntity; through it the column
 * reaches the context model and reports validity. Table builds the parent's qualified name by the
 * same schema/source/name rule as StorageEntity's IDbTable.Source. ClassMapping compares those two
 * strings to find which table mapping a column belongs to.
 */
namespace EntityDeveloper.EntityFramework.Storage
{
    using EntityDeveloper.Mapping;
    using EntityDeveloper.Storage;

    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [DataContract(IsReference = true)]
    public class StorageColumn : EntityStorageColumnBase, IValidable, IModelAccessor
    {
        [DataMember]
        private StoreGeneratedPattern fStoreGeneratedPattern = StoreGeneratedPattern.None;

        [DataMember]
        private Documentation fDocumentation;

        [DataMember]
        private EntityDataType fEntityDataType;

        /// <summary>
        /// Not a data member, so it is recreated after deserialization instead of being restored.
        /// </summary>
        Validator fValidator = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:StorageColumn"/> class.
        /// </summary>
        public StorageColumn()
        {
            this.fDocumentation = new Documentation(this);
            this.fValidator = new StorageValidator(this);
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this callback a
        /// deserialized column would have no validator. Documentation needs no such step because it
        /// is serialized.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.fValidator = new StorageValidator(this);
        }

        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="name">The name.</param>
        public override void ValidateName(string name)
        {
            // Rejects null or empty names. For a column attached to an entity, it also rejects a
            // name already used by a column of that entity; a detached column only gets the empty
            // check.
            if (String.IsNullOrEmpty(name))
            {
                throw new EDApplicationException(String.Format("The value of the property '{0}' cannot be empty.", "Name"));
            }
            if (this.Parent != null)
            {
                if (StorageNames.ColumnNameExists(this.Parent, name))
                    throw new EDApplicationException(String.Format("An item named '{0}' already exists. Please choose a different name.", name));
            }
        }

        /// <summary>
        /// Gets or sets the store generated pattern - specifies whether the value of the column is set by the store (DBMS).
        /// </summary>
        [Category("General")]
        [DefaultValue(StoreGeneratedPattern.None)]
        [DisplayName("Store Generated Pattern")]
        [Description("Specifies three options indicating whether the column in the store schema definition language (SSDL) (.ssdl) needs a value during insert and update operations.")]
        public StoreGeneratedPattern StoreGeneratedPattern
        {
            get { return this.fStoreGeneratedPattern; }
            set
            {
                if (this.fStoreGeneratedPattern != value)
                {
                    SendPropertyChanging("StoreGeneratedPattern");
                    this.fStoreGeneratedPattern = value;
                    SendPropertyChanged("StoreGeneratedPattern");
                }
            }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        [Category("General")]
        [Browsable(true)]
        [DisplayName("Documentation")]
        [Description("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Documentation Documentation
        {
            get { return this.fDocumentation; }
        }

        /// <summary>
        /// Gets or sets the entity type containing the column.
        /// </summary>
        [Browsable(false)]
        public StorageEntity Parent
        {
            get
            {
                return base.Parent as StorageEntity;
            }
            set
            {
                base.Parent = value;
            }
        }

        [Browsable(false)]
        internal EntityDataType EntityDataType
        {
            get { return fEntityDataType; }
            set { fEntityDataType = value; }
        }

        [Browsable(false)]
        internal string UserDefinedTypeName
        {
            get;
            set;
        }

        [Browsable(false)]
        public string Table
        {
            get
            {
                // Example: with parent Schema "dbo" and Source "Orders" this gives "dbo.Orders".
                // With an empty Source and no schema it falls back to the entity Name alone. A
                // parent must be set, since Parent is dereferenced directly.
                if (!string.IsNullOrEmpty(this.Parent.Source))
                {
                    if (string.IsNullOrEmpty(this.Parent.Schema))
                        return this.Parent.Source;
                    return this.Parent.Schema + "." + this.Parent.Source;
                }

                if (string.IsNullOrEmpty(this.Parent.Schema))
                    return this.Parent.Name;

                return this.Parent.Schema + "." + this.Parent.Name;
            }
            set
            {
            }
        }
        #region IValidable Members

        Validator IValidable.Validator
        {
            get { return this.fValidator; }
        }

        public override void SetIsValid(bool value)
        {
            // Validity propagates to the parent only while the parent is valid. An invalid column
            // turns a valid entity invalid, but marking one column valid never clears an entity
            // already marked invalid.
            if (this.Parent != null)
                if (this.Parent.IsValid)
                    this.Parent.SetIsValid(value);
            base.SetIsValid(value);
        }
        #endregion


        #region IModelAccessor Members

        [Browsable(false)]
        ContextModel IModelAccessor.Model
        {
            get
            {
                // Returns the context model reached through the parent entity, or null for a
                // detached column.
                if (this.Parent != null && this.Parent != null)
                    return ((IModelAccessor)this.Parent).Model;
                return null;
            }
        }

        #endregion

    }
}
