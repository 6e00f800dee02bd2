/*
 * Represents a table or view of the storage model: its database source and schema, entity set
 * name, defining query, documentation and columns. AddColumn and InsertColumn attach columns by
 * setting each column's Parent before inserting it. RemoveColumn detaches a column and cleans up
 * the mappings, associations and storage relations that refer to it. Entity-set naming uses two
 * fields: an explicit name set by the user, and a generated unique name refreshed on each rename;
 * the explicit one takes precedence. Relations are not stored here but filtered from the owning
 * storage model on each read.
 */
namespace EntityDeveloper.EntityFramework.Storage
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;

    using Devart.ObjectModel;

    using EntityDeveloper.Mapping;
    using EntityDeveloper.Storage;
    using EntityDeveloper.EntityFramework.Mapping;

    using System.Collections.ObjectModel;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;

    [DataContract(IsReference = true)]
    public class StorageEntity : StorageTableBase, IValidable, IModelAccessor, IDbTable
    {
        [DataMember]
        private StorageEntityType fType = StorageEntityType.Table;

        [DataMember]
        private string fEntitySet = String.Empty;

        [DataMember]
        private string fEntitySetInternal = String.Empty;

        [DataMember]
        private string fSource = String.Empty;

        [DataMember]
        private string fDefiningQuery = String.Empty;

        [DataMember]
        private Documentation fDocumentation;

        /// <summary>
        /// Not serialized; OnDeserialized recreates it, because constructors do not run during
        /// data-contract deserialization.
        /// </summary>
        Validator fValidator = null;

        #region Constructors

        public StorageEntity()
        {
            this.fValidator = new StorageValidator(this);
            this.fDocumentation = new Documentation(this);
        }

        #endregion

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.fValidator = new StorageValidator(this);
        }

        #region Methods

        internal void AddColumn(StorageColumn column)
        {
            // Parent is set before the insert, so the column already has its owner when the
            // collection raises its change.
            column.Parent = this;
            this.Columns.Add(column);
        }

        internal void InsertColumn(int index, StorageColumn column)
        {
            column.Parent = this;
            this.Columns.Insert(index, column);
        }

        /// <summary>
        /// Removes a column together with what refers to it. With isUpdate true, a mapped property
        /// is removed from the class or its direct base class, and any association mapped onto this
        /// entity through the column is removed as a whole. With isUpdate false, only the
        /// individual column mappings are dropped. Storage relations using the column are removed
        /// in both modes, even when the storage model has no context model. Returns true once done.
        /// </summary>
        internal bool RemoveColumn(StorageColumn column, bool isUpdate)
        {
            if (this.StorageModel.EntityContextModel != null)
            {
                // Each loop runs from the end, so RemoveAt and the removal of properties or
                // associations do not shift items still to be visited.
                for (int i = this.StorageModel.EntityContextModel.Classes.Count - 1; i >= 0; i--)
                {
                    EntityClass modelClass = this.StorageModel.EntityContextModel.Classes[i] as EntityClass;
                    for (int j = modelClass.ClassMapping.TableMappings.Count - 1; j >= 0; j--)
                    {
                        EntityTableMapping tableMapping = modelClass.ClassMapping.TableMappings[j] as EntityTableMapping;
                        if (tableMapping.StorageEntity == this)
                        {
                            for (int k = tableMapping.ColumnMappings.Count - 1; k >= 0; k--)
                            {
                                if (tableMapping.ColumnMappings[k].Column == column)
                                {
                                    if (isUpdate)
                                    {
                                        // The property is removed from whichever class declares
                                        // it. When neither this class nor its direct base declares
                                        // it, only the column mapping is dropped.
                                        if (modelClass.Properties.Contains(tableMapping.ColumnMappings[k].Property))
                                        {
                                            modelClass.RemoveProperty(tableMapping.ColumnMappings[k].Property);
                                        }
                                        else if (modelClass.BaseClass != null && modelClass.BaseClass.Properties.Contains(tableMapping.ColumnMappings[k].Property))
                                        {
                                            modelClass.BaseClass.RemoveProperty(tableMapping.ColumnMappings[k].Property);
                                        }
                                        else
                                        {
                                            tableMapping.ColumnMappings.RemoveAt(k);
                                        }
                                    }
                                    else
                                    {
                                        tableMapping.ColumnMappings.RemoveAt(k);
                                    }
                                }
                            }
                        }
                    }
                }

                for (int k = this.StorageModel.EntityContextModel.Associations.Count - 1; k >= 0; k--)
                {
                    EntityAssociation association = this.StorageModel.EntityContextModel.Associations[k] as EntityAssociation;

                    // Only associations whose mapping entity is this table are examined, and both
                    // their parent and child column mappings are checked for the column.
                    if (association.AssociationMapping.MappingEntity == this)
                    {
                        bool isRemoved = false;

                        for (int i = association.AssociationMapping.Parent.ColumnMappings.Count - 1; i >= 0; i--)
                        {
                            if (association.AssociationMapping.Parent.ColumnMappings[i].Column == column)
                            {
                                if (isUpdate)
                                {
                                    // In update mode the first match removes the whole association
                                    // and ends the scan. isRemoved then skips the child side,
                                    // which belongs to an association no longer in the model.
                                    this.StorageModel.EntityContextModel.RemoveAssociation(association);
                                    isRemoved = true;
                                    break;
                                }
                                else
                                {
                                    association.AssociationMapping.Parent.ColumnMappings.RemoveAt(i);
                                }
                            }
                        }

                        if (!isRemoved)
                        {
                            for (int i = association.AssociationMapping.Child.ColumnMappings.Count - 1; i >= 0; i--)
                            {
                                if (association.AssociationMapping.Child.ColumnMappings[i].Column == column)
                                {
                                    if (isUpdate)
                                    {
                                        this.StorageModel.EntityContextModel.RemoveAssociation(association);
                                        isRemoved = true;
                                        break;
                                    }
                                    else
                                    {
                                        association.AssociationMapping.Child.ColumnMappings.RemoveAt(i);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A relation is removed as a whole, not just trimmed, when either of its roles lists
            // the column.
            for (int i = this.StorageModel.Relations.Count - 1; i >= 0; i--)
            {
                StorageRelation relation = this.StorageModel.Relations[i] as StorageRelation;
                if (relation.Parent.Columns.Contains(column) || relation.Child.Columns.Contains(column))
                    this.StorageModel.Relations.RemoveAt(i);
            }

            // The column leaves Columns only after every reference to it has been handled.
            this.Columns.Remove(column);
            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the entity.
        /// </summary>
        [Category("General")]
        [Description("The name of the entity.")]
        [DisplayName("Name")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Only a real rename proceeds. The generated entity set name is recomputed only
                // while the entity belongs to a storage model, so a detached entity keeps its
                // previous generated name until it is renamed inside a model.
                if (this.Name != value)
                {
                    base.Name = value;
                    if (this.StorageModel != null)
                        this.fEntitySetInternal = StorageNames.CreateUniqueEntitySetName(this, this.Name);
                }
            }
        }

        /// <summary>
        /// Same rules as for columns, but uniqueness is checked across the whole storage model.
        /// Empty names always fail; duplicates fail only when the entity is attached.
        /// </summary>
        public override void ValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
            }
            if (this.StorageModel != null)
            {
                if (StorageNames.EntityNameExists(this.StorageModel, name))
                    throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", name));
            }
        }

        /// <summary>
        /// Gets or sets the name of the database table/view.
        /// </summary>
        [DisplayName("Table Name")]
        [Description("The name of the database table/view.")]
        [Category("General")]
        public string Source
        {
            get { return this.fSource; }
            set
            {
                if (this.fSource != value)
                {
                    SendPropertyChanging("Source");
                    this.fSource = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the entity.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("The type of the entity.")]
        [ReadOnly(true)]
        [DisplayName("Type")]
        public StorageEntityType Type
        {
            // The ReadOnly attribute only affects the property grid; code can still change the
            // type, with notifications.
            get { return this.fType; }
            set
            {
                if (this.fType != value)
                {
                    SendPropertyChanging("Type");
                    this.fType = value;
                    SendPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        [Description("")]
        [Category("General")]
        [Browsable(true)]
        [DisplayName("Documentation")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Documentation Documentation
        {
            get { return this.fDocumentation; }
        }

        /// <summary>
        /// Gets or sets the data model that contains the entity.
        /// </summary>
        [Browsable(false)]
        public EntityStorageModel StorageModel
        {
            get
            {
                return base.StorageModel as EntityStorageModel;
            }
            set
            {
                base.StorageModel = value;
            }
        }

        /// <summary>
        /// Gets the parent relations.
        /// </summary>
        [Browsable(false)]
        public Collection<StorageRelation> ParentRelations
        {
            get
            {
                // Collects relations whose child role points at this entity. A new collection is
                // built on every read, so editing it does not change the model, and an entity
                // without a storage model gets an empty collection.
                var relations = new Devart.ObjectModel.ObservableCollection<StorageRelation>();
                if (this.StorageModel != null)
                {
                    foreach (StorageRelation relation in this.StorageModel.Relations)
                    {
                        if (relation.Child.RelationTable == this)
                        {
                            relations.Add(relation);
                        }
                    }
                }
                return relations;
            }
        }

        /// <summary>
        /// Gets the child relations.
        /// </summary>
        [Browsable(false)]
        public Collection<StorageRelation> ChildRelations
        {
            get
            {
                // Mirror of ParentRelations: collects relations whose parent role points at this
                // entity.
                var relations = new Devart.ObjectModel.ObservableCollection<StorageRelation>();
                if (this.StorageModel != null)
                {
                    foreach (StorageRelation relation in this.StorageModel.Relations)
                    {
                        if (relation.Parent.RelationTable == this)
                        {
                            relations.Add(relation);
                        }
                    }
                }
                return relations;
            }
        }

        /// <summary>
        /// Gets or sets the name of the Entity Set that contains instances of the entity.
        /// </summary>
        [DisplayName("Entity Set Name")]
        [Description("The name of the Entity Set that contains instances of the entity.")]
        [Category("General")]
        [Browsable(true)]
        public string EntitySet
        {
            get
            {
                // Example: with no explicit name and a generated name of "Orders", this returns
                // "Orders". Once "OrderSet" is set explicitly, that value wins, even after later
                // renames.
                if (string.IsNullOrEmpty(this.fEntitySet))
                    return this.fEntitySetInternal;
                return this.fEntitySet;
            }
            set
            {
                // The comparison uses the effective value, so assigning the currently generated
                // name does nothing and leaves the explicit field empty. An empty value is
                // rejected, and a duplicate entity set name is rejected only when the entity is
                // attached to a model.
                if (this.EntitySet != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Name"));
                    }
                    if (this.StorageModel != null)
                    {
                        if (StorageNames.EntitySetNameExists(this, value))
                            throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
                    }

                    SendPropertyChanging("EntitySet");
                    this.fEntitySet = value;
                    SendPropertyChanged("EntitySet");
                }
            }
        }

        [Browsable(false)]
        internal string EntitySetInternal
        {
            // Returns only the explicitly set entity set name, empty when none was set. EntitySet,
            // by contrast, falls back to the generated name.
            get { return this.fEntitySet; }

        }

        /// <summary>
        /// Gets the defining query.
        /// </summary>
        /// <value>The defining query.</value>
        [Editor(typeof(SqlEditor), typeof(UITypeEditor))]
        [Description("The Defining Query of the Entity Set that contains DB specific SQL.")]
        [Category("General")]
        [Browsable(true)]
        [DisplayName("Defining Query")]
        [ReadOnly(true)]
        public string DefiningQuery
        {
            get { return this.fDefiningQuery; }
            set
            {
                // Null and whitespace-only queries are stored as an empty string. A value of "   "
                // therefore counts as no defining query and raises no change when none was set.
                if (value == null || value.Trim() == String.Empty)
                    value = String.Empty;

                if (this.fDefiningQuery != value)
                {
                    SendPropertyChanging("DefiningQuery");
                    this.fDefiningQuery = value;
                    SendPropertyChanged("DefiningQuery");
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Converts value of the current instance to string representation.
        /// </summary>
        /// <returns>String value of the current instance.</returns>
        public override string ToString()
        {
            // Example: Name "Order", Schema "dbo" and Source "Orders" give "Order (dbo.Orders)";
            // with no Source the result is just "Order".
            string str = this.Name;
            if (!String.IsNullOrEmpty(this.Source))
            {
                if (!String.IsNullOrEmpty(this.Schema))
                    str += String.Format(" ({0}.{1})", this.Schema, this.Source);
                else
                    str += String.Format(" ({0})", this.Source);

            }
            return str;
        }

        [Browsable(false)]
        ContextModel IModelAccessor.Model
        {
            get
            {
                // The storage model must be set, because the context model is read from it
                // directly.
                return this.StorageModel.EntityContextModel;
            }
        }

        Validator IValidable.Validator
        {
            get { return this.fValidator; }
        }

        string IDbTable.Source
        {
            get
            {
                // This is the qualified table name used by mappings: schema and Source joined by a
                // dot, falling back to Name when Source is empty and leaving out the schema when
                // it is empty. It agrees with StorageColumn.Table for this entity's columns.
                // Assignments have no effect.
                if (!string.IsNullOrEmpty(this.Source))
                {
                    if (string.IsNullOrEmpty(this.Schema))
                        return this.Source;
                    return this.Schema + "." + this.Source;
                }

                if (string.IsNullOrEmpty(this.Schema))
                    return this.Name;

                return this.Schema + "." + this.Name;
            }
            set { }
        }

        #endregion
    }
}
