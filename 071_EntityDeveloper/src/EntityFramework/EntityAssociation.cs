/*
 * Models an Entity Framework association between two entity classes, with its association set
 * name, cascade-delete flag, storage mapping and insert/delete function mappings. The constructor
 * builds both ends and all three mappings; only the association mapping is serialized, so
 * deserialization rebuilds the two function mappings. MapRelationProperties fills the ends' key
 * properties from a storage relation, and IsReferentialConstraintExist reports whether that left
 * both ends populated. CheckAssociation collects or throws errors for missing ends and names, then
 * checks that the ends are mapped to storage and, on request, that the column types agree.
 */
using System;
using System.Collections.Generic;

using EntityDeveloper.Mapping;
using EntityDeveloper.CodeGeneration;
using EntityDeveloper.Designer;
using System.Collections.ObjectModel;
using System.Globalization;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.EntityFramework.Storage;
using System.Runtime.Serialization;
using EntityDeveloper.EntityFramework.CodeGeneration;

namespace EntityDeveloper.EntityFramework
{
    #region EntityAssociation

    [KnownType(typeof(EntityAssociationMapping))]
    [DataContract(IsReference = true)]
    public class EntityAssociation : Association
    {
        #region Fields

        /// <summary>
        /// Serialized under short member names; changing these names breaks reading of models
        /// already saved.
        /// </summary>
        [DataMember(Name = "hk")]
        private string associationSet;
        [DataMember(Name = "hl")]
        private bool deleteCascaded;
        [DataMember(Name = "c")]
        private EntityAssociationMapping associationMapping;

        /// <summary>
        /// Not data members, so they are not saved with the model and are rebuilt empty after
        /// loading.
        /// </summary>
        private EntityAssociationFunctionMapping insertFunctionMapping;
        private EntityAssociationFunctionMapping deleteFunctionMapping;

        #endregion

        #region Constructors

        public EntityAssociation()
            : base()
        {
            associationSet = string.Empty;
            deleteCascaded = false;
            // End 1 starts with multiplicity OneToMany; End 2 keeps its default.
            parent = new EntityRelationProperty(this)
            {
                Multiplicity = Multiplicity.OneToMany
            };
            child = new EntityRelationProperty(this);
            associationMapping = new EntityAssociationMapping(this);
            insertFunctionMapping = new EntityAssociationFunctionMapping(this);
            deleteFunctionMapping = new EntityAssociationFunctionMapping(this);
        }

        /// <summary>
        /// DataContract deserialization does not run the constructor, so the unserialized function
        /// mappings would stay null without this callback.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            insertFunctionMapping = new EntityAssociationFunctionMapping(this);
            deleteFunctionMapping = new EntityAssociationFunctionMapping(this);
        }
        #endregion

        #region Methods

        protected override Validator CreateValidator()
        {
            return new StreamValidationCache(this);
        }

        /// <summary>
        /// For each column mapping, asks the model's manifest provider which EDM type the storage
        /// column's type, precision and scale map to, and adds an error when that differs from the
        /// conceptual property's type. No errors are added when there is no context model or no
        /// manifest provider. The storage type in the message is found by matching the property
        /// name to a column name in the mapping entity, and stays empty if none matches.
        /// </summary>
        private void AddPropertyPrecisionValidation(Collection<ColumnMapping> columnMappings, List<string> res)
        {
            if (contextModel == null)
                return;

            foreach (ColumnMapping columnMapping in columnMappings)
            {
                StorageColumn column = (StorageColumn)columnMapping.Column;
                var storagePrimitiveType = ((EntityContextModel) contextModel).ManifestProvider != null
                                               ? ((EntityContextModel) contextModel).ManifestProvider.GetEdmPrimitiveType(column.DataType, column.Precision, column.Scale)
                                               : null;
                if (storagePrimitiveType != null && storagePrimitiveType.EntityDataType != (EntityDataType)columnMapping.Property.Type)
                {
                    string storageDataType = string.Empty;
                    if (AssociationMapping.MappingEntity != null)
                    {
                        foreach (StorageColumn storageColumn in AssociationMapping.MappingEntity.Columns)
                        {
                            if (columnMapping.Property.Name == storageColumn.Name)
                            {
                                storageDataType = storageColumn.DataType;
                                break;
                            }
                        }
                    }
                    res.Add(string.Format(CultureInfo.InvariantCulture,
                                          "The conceptual side property '{0}' in association '{1}' has already been mapped to a storage property with type '{2}'. If the conceptual side property is mapped to multiple properties in the storage model, make sure that all the properties in the storage model have the same type.",
                                          columnMapping.Property.Name,
                                          Name, storageDataType
                                ));
                }
            }
        }

        /// <summary>
        /// Rebuilds both ends' property lists from the storage relation's columns, pairing them by
        /// position. It is all-or-nothing: if any column has no mapped entity property, both lists
        /// end up empty.
        /// </summary>
        internal void MapRelationProperties(StorageRelation item)
        {
            parent.Properties.Clear();
            child.Properties.Clear();

            foreach (StorageColumn column in item.Parent.Columns)
            {
                EntityProperty prop = ((EntityClass)parent.RelationClass).ClassMapping.FindProperty(column) as EntityProperty;
                if (prop == null)
                {
                    // The child list is still empty here from the clear above, so clearing the
                    // parent leaves no partial constraint.
                    parent.Properties.Clear();
                    return;
                }
                parent.Properties.Add(prop);
            }
            foreach (StorageColumn column in item.Child.Columns)
            {
                EntityProperty prop = ((EntityClass)child.RelationClass).ClassMapping.FindProperty(column) as EntityProperty;
                if (prop == null)
                {
                    parent.Properties.Clear();
                    child.Properties.Clear();
                    return;
                }
                child.Properties.Add(prop);
            }
        }

        /// <summary>
        /// True only when both ends hold at least one property, which MapRelationProperties
        /// guarantees are filled together or not at all.
        /// </summary>
        internal bool IsReferentialConstraintExist
        {
            get
            {
                return parent.Properties.Count > 0 && child.Properties.Count > 0;
            }
        }

        /// <summary>
        /// Before the base removal, strips from each class's stored-procedure mappings every
        /// reference to the other class's properties, but only for classes that have a relation
        /// property pointing at the other side. Method mappings with no function are skipped.
        /// </summary>
        public override void RemoveRelationProperties()
        {
            foreach (RelationProperty r in Parent.ParentClass.RelationProperties)
            {
                if (r.RelationClass == Child.ParentClass)
                {
                    foreach (Property prop in Child.ParentClass.Properties)
                    {
                        foreach (EntityClassMethodMapping method_mapping in Parent.ParentClass.MethodMappings)
                        {
                            if (method_mapping.Function != null)
                                method_mapping.RemovePropertyReferences(prop);
                        }
                    }
                }    
            }
            foreach (RelationProperty r in Child.ParentClass.RelationProperties)
            {
                if (r.RelationClass == Parent.ParentClass)
                {
                    foreach (Property prop in Parent.ParentClass.Properties)
                    {
                        foreach (EntityClassMethodMapping method_mapping in Child.ParentClass.MethodMappings)
                        {
                            if (method_mapping.Function != null)
                                method_mapping.RemovePropertyReferences(prop);
                        }
                    }
                } 
            }
            base.RemoveRelationProperties();
        }

        /// <summary>
        /// When validator is false, a missing end or an invalid name throws at the first failure;
        /// when true, these become messages in the returned list. Mapping problems are always
        /// returned as messages, never thrown. An unmapped association returns early, so its ends
        /// are not checked.
        /// </summary>
        public override List<string> CheckAssociation(bool validator, bool checkProperties)
        {
            List<string> res = new List<string>();
            if(Parent.RelationClass == null)
            {
                if (!validator)
                    throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 1 must be specified.", Name));
                res.Add(string.Format("Invalid association '{0}'. A End 1 must be specified.", Name));
            }
            if(Child.RelationClass == null)
            {
                if(!validator)
                    throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 2 must be specified.", Name));
                res.Add(string.Format("Invalid association '{0}'. A End 2 must be specified.", Name));
            }
            if (!NamesValidator.IsValidIdentifier(Name))
            {
                if (!validator)
                    throw new EDApplicationException(string.Format("Invalid association name '{0}'.", Name));
                res.Add(string.Format("Invalid association name '{0}'.", Name));
            }

            if (AssociationMapping.MappingEntity == null)
            {
                res.Add(string.Format("Association '{0}' is not mapped.", Name));
                return res;
            }
            // An end counts as unmapped if it has no storage entity or no column mappings; the
            // type check runs only for mapped ends and only when checkProperties is set.
            if (AssociationMapping.Parent.StorageEntity == null || AssociationMapping.Parent.ColumnMappings.Count == 0)
                res.Add(string.Format("Association End '{0}' is not mapped.",
                    AssociationMapping.Parent.RelationProperty.Name));
            else if (checkProperties)
                AddPropertyPrecisionValidation(AssociationMapping.Parent.ColumnMappings, res);

            if (AssociationMapping.Child.StorageEntity == null || AssociationMapping.Child.ColumnMappings.Count == 0)
                res.Add(string.Format("Association End '{0}' is not mapped.",
                    AssociationMapping.Child.RelationProperty.Name));
            else if (checkProperties)
                AddPropertyPrecisionValidation(AssociationMapping.Child.ColumnMappings, res);

            return res;
        }

        public override List<string> GetWarnings()
        {
            return new List<string>();
        }

        public override void ValidateName(string name)
        {
            if (name!=null && name.StartsWith("_"))
                throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
            base.ValidateName(name);
        }

        /// <summary>
        /// Compares against each association's effective AssociationSet, so generated names count
        /// too: an association named Orders with no explicit set occupies OrdersSet. Null or empty
        /// names are never reported as taken.
        /// </summary>
        internal static bool IsAssociationSetNameTaken(EntityContextModel contextModel, string name)
        {
            if(!string.IsNullOrEmpty(name))
            {
                foreach (EntityAssociation association in contextModel.Associations)
                {
                    if (name == association.AssociationSet)
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region Properties
        
        [DisplayName("Association Set")]
        [Category("General")]
        [Description("The association set that contains the association.")]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public string AssociationSet
        {
            // Falls back to Name plus "Set" while no explicit value is stored, so the generated
            // name follows renames of the association.
            get 
            {
                if (string.IsNullOrEmpty(associationSet))
                    return Name + "Set";
                return associationSet; 
            }
            set 
            {
                if (AssociationSet != value)
                {
                    // Rejects invalid identifiers, names longer than 140 characters and leading
                    // underscores; an empty value gets its own message.
                    if (!NamesValidator.IsValidIdentifier(value) || value.Length > 140 || value.StartsWith("_"))
                    {
                        if(string.IsNullOrEmpty(value))
                            throw new EDApplicationException(string.Format("The value of the property '{0}' cannot be empty.", "Association Set"));
                        
                        throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Association Set"));
                    }
                    // Uniqueness is checked across all associations of the context model, and only
                    // when the association belongs to one.
                    if (contextModel != null && IsAssociationSetNameTaken((EntityContextModel) contextModel, value))
                        throw new EDApplicationException(string.Format("An item named '{0}' already exists. Please choose a different name.", value));
                    SendPropertyChanging("AssociationSet");
                    associationSet = value; 
                    SendPropertyChanged("AssociationSet"); 
                }
            }
        }

        /// <summary>
        /// True while no explicit set name is stored, meaning AssociationSet is being derived from
        /// Name.
        /// </summary>
        [Browsable(false)]
        internal bool IsAuroGenerateAssociationSet
        {
            get { return string.IsNullOrEmpty(associationSet); }
        }

        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("General")]
        [Description("Specifies what happens when you delete an entity that has a relationship to another entity.")]
        [DisplayName("Delete Cascaded")]
        [Browsable(true)]
        public bool DeleteCascaded
        {
            // Always reads false for a many-to-many association, even if true was stored earlier,
            // so the stored flag reappears if the multiplicity changes.
            get 
            {
                if (Parent.Multiplicity == Multiplicity.Many && Child.Multiplicity == Multiplicity.Many)
                    return false;
                return deleteCascaded; 
            }
            set 
            {
                // Compared with the stored field rather than the getter, so clearing a stored true
                // on a many-to-many association still takes effect.
                if (deleteCascaded != value)
                {
                    if (value && Parent.Multiplicity == Multiplicity.Many && Child.Multiplicity == Multiplicity.Many)
                        throw new EDApplicationException("Cannot check Delete Cascaded property for Many To Many association.");
                    SendPropertyChanging("DeleteCascaded");
                    deleteCascaded = value; 
                    SendPropertyChanged("DeleteCascaded"); 
                }
            }
        }

        [Category("Ends")]
        [DisplayName("End 1")]
        [Description("The property on the End 2 class that is a collection or reference to End 1 class records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [Browsable(true)]
        public new EntityRelationProperty Parent
        {
            get { return (EntityRelationProperty) parent; }
        }

        [Category("Ends")]
        [DisplayName("End 2")]
        [Description("The property on the End 1 class that is a collection or reference to End 2 class records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [Browsable(true)]
        public new EntityRelationProperty Child
        {
            get { return (EntityRelationProperty) child; }
        }

        [Browsable(false)]
        public new EntityAssociationMapping AssociationMapping
        {
            get { return associationMapping; }
        }

        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DisplayName("Insert")]
        [Description("Stored procedure to use for inserting records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(false)]
        public EntityAssociationFunctionMapping InsertFunctionMapping
        {
            get { return insertFunctionMapping; }
        }

        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DisplayName("Delete")]
        [Description("Stored procedure to use for deleting records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(false)]
        public EntityAssociationFunctionMapping DeleteFunctionMapping
        {
            get { return deleteFunctionMapping; }
        }

        #endregion

        /// <summary>
        /// Beyond the base checks, picks the End 2 class unless End 1 has multiplicity One, in
        /// which case it picks the End 1 class; conversion is allowed only if that class does not
        /// already take part in an inheritance.
        /// </summary>
        public override bool CanBeConvertedToInheritance()
        {
            if (!base.CanBeConvertedToInheritance())
                return false;
            var child = Child;
            if (Parent.Multiplicity == Multiplicity.One)
                child = Parent;
            return child.RelationClass.BaseInheritance == null;
        }
    }

    #endregion
}
