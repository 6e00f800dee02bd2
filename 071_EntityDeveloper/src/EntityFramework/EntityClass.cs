/*
 * Represents an entity class of an Entity Framework model, holding its mapping to storage tables
 * and its Has Stream flag. Removing a property first goes through the base class and then clears
 * every mapping that refers to it, in this class and its derived classes: table column mappings,
 * association key properties and column mappings, and stored-procedure and association function
 * mappings. Other members look up entity sets among root classes, find the property mapped to a
 * storage column, walk the base-class chain and gather primary key properties. Name and entity set
 * values starting with an underscore are rejected.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;

using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    #region EntityClass

    /// <summary>
    /// Declares the storage and mapping types the DataContract serializer may meet in a saved class
    /// graph.
    /// </summary>
    [KnownType(typeof(StorageEntity))]
    [KnownType(typeof(StorageColumn))]
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<StorageColumn>))]
    [KnownType(typeof(ClassMapping))]
    [KnownType(typeof(EntityStorageColumnBase))]
    [KnownType(typeof(EntityDeveloper.Storage.StorageColumnBase))]
    [KnownType(typeof(EntityDeveloper.Storage.StorageModelObjectBase))]
    [KnownType(typeof(StorageRelation))]
    [KnownType(typeof(EntityClassMapping))]
    [KnownType(typeof(EntityDeveloper.Storage.StorageTableBase))]
    [KnownType(typeof(EntityTableMapping))]
    [DataContract(IsReference = true)]
    public class EntityClass : Class
    {
        #region Fields

        /// <summary>
        /// Serialized under short member names that saved models depend on.
        /// </summary>
        [DataMember(Name = "hm")]
        private bool hasStream;
        [DataMember(Name = "hn")]
        private EntityClassMapping classMapping;

        #endregion
                  
        #region Constructors
              
        public EntityClass()
        {
            classMapping = new EntityClassMapping(this);
        }

        #endregion
        
        #region Methods
        
        protected override Validator CreateValidator()
        {
            return new StreamValidationCache(this);
        }

        /// <summary>
        /// Makes the class's stored-procedure mappings EntityClassMethodMapping instances, which
        /// the Delete, Update and Insert properties below cast to.
        /// </summary>
        protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior)
        {
            return new EntityClassMethodMapping(this, behavior);
        }

        /// <summary>
        /// Checks only other root classes, those without a base type, using a case-sensitive
        /// current-culture comparison; null or empty names are never reported as existing.
        /// </summary>
        public override bool IsEntitySetExists(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (EntityClass eClass in Model.Classes)
                {
                    if (eClass != this && eClass.BaseType == null &&
                        string.Equals(name, eClass.EntitySet, StringComparison.CurrentCulture))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mapping cleanup runs only after the base removal succeeds; a false result leaves all
        /// mappings untouched.
        /// </summary>
        public override bool RemoveProperty(Property property)
        {
            if (!base.RemoveProperty(property))
                return false;
            foreach (EntityClass @class in DerivedClasses)
                RemovePropertyMappings(@class, (EntityProperty)property);
            RemovePropertyMappings(this, (EntityProperty)property);
            return true;
        }

        /// <summary>
        /// Takes a snapshot with ToList before removing, because removing from the collection while
        /// enumerating it would fail.
        /// </summary>
        internal void RemoveTableMappingsFor(StorageEntity storageEntity)
        {
            foreach (TableMapping tableMapping in ClassMapping.TableMappings.Where(tmp => ((EntityTableMapping)tmp).StorageEntity == storageEntity).ToList())
                ClassMapping.TableMappings.Remove(tableMapping);
        }

        /// <summary>
        /// Removes every reference to the property held through the given class, which the caller
        /// uses for this class and each derived class.
        /// </summary>
        internal void RemovePropertyMappings(EntityClass @class, EntityProperty property)
        {
            foreach (EntityTableMapping tableMapping in @class.ClassMapping.TableMappings)
            {
                // Walks backwards so that removing an entry does not shift the entries still to be
                // checked.
                for (int i = tableMapping.ColumnMappings.Count - 1; i >= 0; i--)
                {
                    if (tableMapping.ColumnMappings[i].Property == property)
                        tableMapping.ColumnMappings.Remove(tableMapping.ColumnMappings[i]);
                    else if (property.IsComplexType)
                    {
                        foreach (Property p in tableMapping.ColumnMappings[i].ParentProperties)
                        {
                            if (p == property)
                                tableMapping.ColumnMappings.Remove(tableMapping.ColumnMappings[i]);
                        }
                    }
                }
            }

            // Key properties of the two ends are paired by position, so the matching End 2
            // property is removed at the same index before the End 1 list shrinks; reversing the
            // order would compute the index on the shortened list.
            foreach (EntityAssociation association in @class.ChildAssociations)
            {
                if (association.Parent.Properties.Contains(property))
                {
                    association.Child.Properties.RemoveAt(association.Parent.Properties.IndexOf(property));
                    association.Parent.Properties.RemoveAt(association.Parent.Properties.IndexOf(property));
                }

                for (int i = association.AssociationMapping.Parent.ColumnMappings.Count - 1; i >= 0; i--)
                {
                    if (association.AssociationMapping.Parent.ColumnMappings[i].Property == property)
                        association.AssociationMapping.Parent.ColumnMappings.Remove(association.AssociationMapping.Parent.ColumnMappings[i]);
                }
            }

            // The mirror case: the property sits on End 2, and the paired End 1 entry goes first
            // for the same reason.
            foreach (EntityAssociation association in @class.ParentAssociations)
            {
                if (association.Child.Properties.Contains(property))
                {
                    association.Parent.Properties.RemoveAt(association.Child.Properties.IndexOf(property));
                    association.Child.Properties.RemoveAt(association.Child.Properties.IndexOf(property));
                }

                for (int i = association.AssociationMapping.Child.ColumnMappings.Count - 1; i >= 0; i--)
                {
                    if (association.AssociationMapping.Child.ColumnMappings[i].Property == property)
                        association.AssociationMapping.Child.ColumnMappings.Remove(association.AssociationMapping.Child.ColumnMappings[i]);
                }
            }
            foreach (EntityClassMethodMapping method_mapping in @class.MethodMappings)
            {
                if (method_mapping.Function != null)
                    method_mapping.RemovePropertyReferences(property);
            }
            // Clears the property from each related association's insert and delete function
            // mappings and from the related classes' stored-procedure mappings.
            foreach (EntityRelationProperty relation in @class.RelationProperties)
            {
                ((EntityAssociation)relation.Association).InsertFunctionMapping.ClearPropertyReferences(property);
                ((EntityAssociation)relation.Association).DeleteFunctionMapping.ClearPropertyReferences(property);
                foreach (EntityClassMethodMapping method_mapping in relation.RelationClass.MethodMappings)
                {
                    if (method_mapping.Function != null)
                        method_mapping.RemovePropertyReferences(property);
                }
            }
        }

        /// <summary>
        /// Uses the first table mapping for the column's storage entity and returns the first
        /// property mapped to that column, or null if either is missing.
        /// </summary>
        internal EntityProperty FindPropertyForColumn(StorageColumn column)
        {
            EntityTableMapping tableMapping = ClassMapping.TableMappings.OfType<EntityTableMapping>().FirstOrDefault(tmp => tmp.StorageEntity == column.Parent);
            if (tableMapping != null)
            {
                foreach (ColumnMapping columnMapping in tableMapping.ColumnMappings)
                {
                    if (columnMapping.Column == column && columnMapping.Property != null)
                        return (EntityProperty)columnMapping.Property;
                }
            }
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base member only to attach the designer's converter and editor; reads and
        /// writes go straight to the base value.
        /// </summary>
        [TypeConverter(typeof(InheritanceModifierConverter))]
        [Editor(typeof(InheritanceModifierEditor), typeof(UITypeEditor))]
        public new ClassInheritanceModifier InheritanceModifier
        {
            get { return base.InheritanceModifier; }
            set { base.InheritanceModifier = value; }
        }

        public override void ValidateName(string name)
        {
            if (name!=null && name.StartsWith("_"))
                throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));
            base.ValidateName(name);
        }

        [DisplayName("BaseType")]
        [TypeConverter(typeof(EntityClassNameConverter))]
        [DefaultValue((string)null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("General")]
        [Description("The base type for the entity.")]
        [MergableProperty(false)]
        [Editor(typeof(BaseClassSelectorEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        public new EntityClass BaseType
        {
            get { return BaseClass as EntityClass; }
            // Only raises the change notifications; the assigned value is not stored by this
            // setter.
            set
            {
                SendPropertyChanging("BaseType");
                SendPropertyChanged("BaseType");
            }
        }

        public override string EntitySet
        {
            get { return base.EntitySet; }
            set
            {
                // Entity set names with a leading underscore are rejected before the base setter
                // runs its own checks.
                if(value.StartsWith("_"))
                    throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Entity Set"));
                base.EntitySet = value;
            }
        }

        [DefaultValue(false)]
        [Category("WCF Data Services")]
        [Description("Specifies that the entity has a related media resource stream supported by the " + 
            " WCF Data Services client library, which enables you to " +
            " retrieve and update binary data through the Open Data Protocol (OData).")]
        [DisplayName("Has Stream")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool HasStream
        {
            get { return this.hasStream; }
            set
            {
                // Notifications are raised only when the value actually changes.
                if (this.hasStream != value)
                {
                    SendPropertyChanging("HasStream");
                    this.hasStream = value;
                    SendPropertyChanged("HasStream");
                }
            }
        }

        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DisplayName("Delete")]
        [Description("Stored procedure to use for deleting records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public new EntityClassMethodMapping DeleteMethodMapping
        {
            get { return (EntityClassMethodMapping)base.DeleteMethodMapping; }
        }

        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DisplayName("Update")]
        [Description("Stored procedure to use for updating records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public new EntityClassMethodMapping UpdateMethodMapping
        {
            get { return (EntityClassMethodMapping)base.UpdateMethodMapping; }
        }

        [Category("Stored Procedure Mapping")]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DisplayName("Insert")]
        [Description("Stored procedure to use for inserting records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public new EntityClassMethodMapping InsertMethodMapping
        {
            get { return (EntityClassMethodMapping)base.InsertMethodMapping; }
        }

        [Browsable(false)]
        internal List<EntityClass> BaseClasses
        {
            // Lists base classes from the nearest to the root; for C deriving from B deriving from
            // A it returns B then A, and an empty list for a root class.
            get
            {
                var result = new List<EntityClass>();
                EntityClass current = this;
                while (current.BaseType != null)
                {
                    result.Add(current.BaseType);
                    current = current.BaseType;
                }
                return result;
            }
        }

        [Browsable(false)]
        public EntityClassMapping ClassMapping
        {
            get { return classMapping; }
        }

        [Browsable(false)]
        public Collection<Property> EntityKey
        {
            // Builds a new collection on each call from this class's own properties that are
            // marked primary key, in their stored order; changes to it do not affect the class.
            get
            {
                var result = new Collection<Property>();
                foreach (var property in properties)
                {
                    if (property.PrimaryKey)
                        result.Add(property);   
                }
                return result;
            }
        }

        [Browsable(false)]
        public new EntityContextModel Model
        {
            get { return (EntityContextModel)base.Model; }
        }

        #endregion
    }

    #endregion
}
