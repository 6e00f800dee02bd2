/*
 * Defines the EntityDAC kind of association and three kinds of property-grid converters for it.
 * The association stores cardinality, delete and update rules, delete-on-null and a join table.
 * CheckAssociation checks the two ends in one of two modes: it throws on the first problem, or, in
 * validator mode, it collects every message. GetWarnings collects advisory notes about keys and
 * nullability. Each setter wraps its change in SendPropertyChanging and SendPropertyChanged and
 * raises nothing when the value is unchanged. The converters turn conversion and standard values
 * on or off depending on whether the selected associations are many-to-many.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Devart.ObjectModel;
using EntityDeveloper.Common;

namespace EntityDeveloper.EntityDAC
{
    /// <summary>
    /// Serialized as a data contract with IsReference set, so an object reached twice keeps one
    /// identity; the KnownType entries name the enum types held in the private data members.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(AssociationCardinality))]
    [KnownType(typeof(AssociationUpdateAction))]
    [KnownType(typeof(AssociationDeleteAction))]
    public sealed class EntityAssociation : Association
    {
        [DataMember()]
        private AssociationCardinality cardinality;
        [DataMember()]
        private bool unique;
        [DataMember()]
        private bool deleteOnNull;
        [DataMember()]
        private string joinTable;
        [DataMember()]
        private AssociationDeleteAction deleteRule;
        /// <summary>
        /// Kept in step with deleteRule by the Cascade setter, while CascadeInternal writes this
        /// field alone.
        /// </summary>
        [DataMember()]
        private bool cascade;

        /// <summary>
        /// Both ends are created as EntityRelationProperty objects bound to this association; the
        /// Parent and Child getters cast the inherited fields back to that type, so the cast fails
        /// if either end is ever another type.
        /// </summary>
        public EntityAssociation() : base()
        {
            this.cardinality = AssociationCardinality.OneToMany;
            this.unique = false;
            this.parent = new EntityRelationProperty(this);
            this.child = new EntityRelationProperty(this);
            this.deleteRule = AssociationDeleteAction.None;
            this.cascade = false;
            this.deleteOnNull = false;
            this.joinTable = string.Empty;
        }

        /// <summary>
        /// Supplies the EntityDAC validator in place of the base one; EntityClass does the same, so
        /// both model parts share one validator type.
        /// </summary>
        protected override Validator CreateValidator()
        {
            return new EntityDacValidator(this);
        }

        /// <summary>
        /// When validator is false, the first failing check throws EDApplicationException, and on
        /// success an empty list comes back; when it is true, every failure is added to the list
        /// and nothing is thrown by these checks. checkProperties turns on the empty-list and
        /// type-matching checks.
        /// </summary>
        public override List<string> CheckAssociation(bool validator, bool checkProperties)
        {
            List<string> result = new List<string>();

            if (this.Parent.RelationClass == null)
            {
                if(!validator)
                    throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 1 must be specified.", this.Name));
                else
                    result.Add(string.Format("Invalid association '{0}'. A End 1 class must be specified.", this.Name));
            }

            if (this.Child.RelationClass == null)
            {
                if(!validator)
                    throw new EDApplicationException(string.Format("Invalid association '{0}'. A End 2 must be specified.", this.Name));
                else
                    result.Add(string.Format("Invalid association '{0}'. A End 2 class must be specified.", this.Name));
            }

            // In throw mode a many-to-many association may have no parent properties, but in
            // validator mode this message is added whatever the cardinality.
            if (checkProperties && this.Parent.Properties.Count == 0)
            {
                if (!validator)
                {
                    if (this.Cardinality != AssociationCardinality.ManyToMany)
                        throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one Parent property must be specified.", this.Name));
                }
                else
                    result.Add(string.Format("Invalid association '{0}'. At least one Parent property must be specified.", this.Name));
            }

            // Same rule for the child end: throw mode lets many-to-many pass, validator mode
            // reports regardless.
            if (checkProperties && this.Child.Properties.Count == 0)
            {
                if(!validator)
                {
                    if (this.Cardinality != AssociationCardinality.ManyToMany)
                        throw new EDApplicationException(string.Format("Invalid association '{0}'. At least one Child property must be specified.", this.Name));
                }
                else
                    result.Add(string.Format("Invalid association '{0}'. At least one Child property must be specified.", this.Name));
            }
            
            // Outside many-to-many, parent and child properties are paired by position, so the
            // counts must agree; two parent keys against one child key fails here.
            if (this.Cardinality != AssociationCardinality.ManyToMany)
            {
                if(this.Parent.Properties.Count != this.Child.Properties.Count)
                {
                    if(!validator)
                        throw new EDApplicationException(string.Format("Invalid association '{0}'. The number of Child properties must be same as number of Parent properties.", this.Name));
                    else
                        result.Add(string.Format("Invalid association '{0}'. The number of Child properties must be same as number of Parent properties.", this.Name));
                }
            }

            // The association name must pass NamesValidator.IsValidIdentifier.
            if (!NamesValidator.IsValidIdentifier(this.Name))
            {
                if(!validator)
                    throw new EDApplicationException(string.Format("Invalid association name '{0}'.", this.Name));
                else
                    result.Add(string.Format("Invalid association name '{0}'.", this.Name));
            }

            // At least one of the two ends must have Generate set.
            if (!this.Child.Generate && !this.Parent.Generate)
            {
                if(!validator)
                    throw new EDApplicationException(string.Format("Invalid association '{0}'. The Generate property not specified.", this.Name));
                else
                    result.Add(string.Format("Invalid association '{0}'. The Generate property not specified.", this.Name));
            }

            // Every pair of positions is compared by reference; in validator mode a property
            // listed three times yields three messages, one for each of the pairs (0,1), (0,2) and
            // (1,2).
            for (int i = 0; i < Parent.Properties.Count; i++)
                for (int j = i + 1; j < Parent.Properties.Count; j++)
                    if(Parent.Properties[j] == Parent.Properties[i])
                    {
                        if(!validator)
                            throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", this.Name, Parent.Properties[i].Name));
                        else
                            result.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", this.Name, Parent.Properties[i].Name));
                    }

            for (int i = 0; i < Child.Properties.Count; i++)
                for (int j = i + 1; j < Child.Properties.Count; j++)
                    if (Child.Properties[j] == Child.Properties[i])
                    {
                        if(!validator)
                            throw new EDApplicationException(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", this.Name, Child.Properties[i].Name));
                        else
                            result.Add(string.Format("Invalid association '{0}'. The some property is listed more than once: '{1}'", this.Name, Child.Properties[i].Name));
                    }

            // Types are compared position by position with object.Equals; the i < Parent count
            // guard keeps the index in range when the child list is longer. For example, three
            // child properties against two parent ones compare only the first two.
            if (checkProperties && this.Cardinality != AssociationCardinality.ManyToMany)
            {
                for (int i = 0; i < this.Child.Properties.Count; i++)
                    if ((i < Parent.Properties.Count) && !object.Equals(this.Child.Properties[i].Type, Parent.Properties[i].Type))
                    {
                        if(!validator)
                            throw new EDApplicationException(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", this.Name, Parent.Properties[i].Name, Child.Properties[i].Name));
                        else
                            result.Add(string.Format("Invalid association '{0}'. Properties do not have matching types: '{1}', '{2}'", this.Name, Parent.Properties[i].Name, Child.Properties[i].Name));
                    }
            }

            // Validator mode only: adds a message when DeleteOnNull is set and any child property
            // has Nullable true.
            if (validator)
            {
                if (this.DeleteOnNull)
                {
                    if (this.Child.Properties.Any(p => p.Nullable))
                    {
                        result.Add(string.Format("Association '{0}' is based on a non-nullable property(ies) and its 'Delete On Null' property is set to True. Such combination is forbidden by the runtime, because it may lead to incorrect behaviour. It is recommended to set the 'Delete On Null' association property to False for this association.", Name));
                    }
                }
            }

            // Validator mode only: a many-to-many association needs a non-empty join table, and
            // each end needs at least one link column with no null or empty entry.
            if (validator)
            {
                if (this.Cardinality == AssociationCardinality.ManyToMany)
                {
                    if (string.IsNullOrEmpty(this.JoinTable))
                        result.Add(string.Format("Invalid association '{0}'. A join table must be specified for many-to-many association.", this.Name));
                    if ((Parent.LinkColumns.Count == 0 || Parent.LinkColumns.Exists(c => string.IsNullOrEmpty(c))) ||
                        (Child.LinkColumns.Count == 0 || Child.LinkColumns.Exists(c => string.IsNullOrEmpty(c))))
                        result.Add(string.Format("Invalid association '{0}'. A referential constraint columns must be specified for many-to-many association.", Name));
                }
            }

            return result;
        }

        /// <summary>
        /// Collects advisory messages in a new list, separately from the errors of
        /// CheckAssociation.
        /// </summary>
        public override List<string> GetWarnings()
        {
            List<string> result = new List<string>();

            if (this.Parent.RelationClass != null)
            {
                // An end class with no primary key in AllProperties gets a warning that no code is
                // generated; IsGenerate returns false in the same case.
                if (!this.Parent.RelationClass.AllProperties.Exists(delegate(Property p) { return p.PrimaryKey; }))
                {
                    result.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Parent.RelationClass.Name, Name));
                }
            }

            if (this.Child.RelationClass != null)
            {
                if (!this.Child.RelationClass.AllProperties.Exists(delegate(Property p) { return p.PrimaryKey; }))
                {
                    result.Add(string.Format("The Type element '{0}' contains the Association element '{1}' but does not have a primary key.  No code will be generated for the association.", Child.RelationClass.Name, Name));
                }
            }

            // For a non-many-to-many association with DeleteOnNull off, any non-nullable child
            // property adds advice to turn DeleteOnNull on.
            if (!this.DeleteOnNull && this.Cardinality != AssociationCardinality.ManyToMany)
            {
                if (this.Child.Properties.Any(p => !p.Nullable))
                {
                    result.Add(string.Format("Association '{0}' is based on a non-nullable property(ies). In case any '{1}' object is removed from '{2}'.'{3}', an exception will be thrown." +
                    "It is recommended to set the 'Delete On Null' association property to True for this association.",
                    Name, Child.RelationClass.Name, Child.ParentClass.Name, Child.Name));
                }
            }

            // Warns only when the parent properties miss at least one primary-key property and
            // also miss at least one property flagged Unicode. Because All is true on an empty
            // sequence, a parent class with no Unicode-flagged properties never triggers this
            // warning.
            if (this.Cardinality != AssociationCardinality.ManyToMany)
            {
                if (!Parent.RelationClass.AllProperties.Where(p => p.PrimaryKey).All(p => Parent.Properties.Contains(p)) &&
                   !Parent.RelationClass.AllProperties.Where(p => p.Unicode).All(p => Parent.Properties.Contains(p)))
                    result.Add(string.Format("Association '{0}' points to the columns, which do not contain the primary or unique key of the parent side '{1}'. This may result in a runtime error because of trying to load multiple entities to a singleton navigation property.", Name, Parent.Name));
            }

            return result;
        }

        /// <summary>
        /// Beyond the base rules, neither end class may already have a base inheritance. The
        /// primary-key counts of Child.ParentClass and Parent.ParentClass, taken from their own
        /// Properties only, must be equal and non-zero: 2 and 2 gives true, 0 and 0 gives false.
        /// </summary>
        public override bool CanBeConvertedToInheritance()
        {
            if (!base.CanBeConvertedToInheritance())
                return false;
            if (this.Child.ParentClass.BaseInheritance != null ||
                this.Parent.ParentClass.BaseInheritance != null)
                return false;

            int pksCountParent = (from prop in Child.ParentClass.Properties where prop.PrimaryKey select prop).Count();
            int pksCountChild = (from prop in Parent.ParentClass.Properties where prop.PrimaryKey select prop).Count();
            return (pksCountParent != 0 && pksCountParent == pksCountChild);
        }

        /// <summary>
        /// Re-declared read-only and marked non-browsable so the inherited documentation is not
        /// shown in the grid.
        /// </summary>
        [Browsable(false)]
        new public Documentation Documentation
        {
            get
            {
                return base.Documentation;
            }
        }


        /// <summary>
        /// RefreshProperties.Repaint makes the grid redraw after a change, so the converters below
        /// re-check the many-to-many state of the selection.
        /// </summary>
        [Category("General"), Description("Controls whether an association is One or Many."),
        DisplayName("Cardinality"), DefaultValue(AssociationCardinality.OneToMany), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public AssociationCardinality Cardinality
        {
            get { return this.cardinality; }
            set
            {
                if (this.cardinality != value)
                {
                    this.SendPropertyChanging("Cardinality");
                    this.cardinality = value;
                    this.SendPropertyChanged("Cardinality");
                }
            }
        }

        /// <summary>
        /// Hidden from the grid, and no check in this file reads it.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool Unique
        {
            get { return this.unique; }
            set
            {
                if (this.unique != value)
                {
                    this.SendPropertyChanging("Unique");
                    this.unique = value;
                    this.SendPropertyChanged("Unique");
                }
            }
        }

        /// <summary>
        /// Casts the inherited parent field; shown in the grid as End 1.
        /// </summary>
        [Browsable(true)]
        [MergableProperty(false)]
        [Category("Ends")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("End 1"),
        Description("The property on the End 2 class that is a collection or reference to End 1 class records.")]
        public EntityRelationProperty Parent
        {
            get { return (EntityRelationProperty)this.parent; }
        }

        /// <summary>
        /// Casts the inherited child field; shown in the grid as End 2.
        /// </summary>
        [Browsable(true)]
        [Category("Ends")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [DisplayName("End 2"),
        Description("The property on the End 1 class that is a collection or reference to End 2 class records.")]
        public EntityRelationProperty Child
        {
            get { return (EntityRelationProperty)this.child; }
        }

        /// <summary>
        /// Uses a converter that offers the enum values only while the association is not
        /// many-to-many.
        /// </summary>
        [DisplayName("Delete Rule")]
        [DefaultValue(AssociationDeleteAction.None), Category("General")]
        [TypeConverter(typeof(EntityDACAssociationDeleteActionConverter))]
        [Description("Gets the behavior when the child is deleted.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public AssociationDeleteAction DeleteRule
        {
            get
            {
                return this.deleteRule;
            }

            set
            {
                if (this.deleteRule != value)
                {
                    this.SendPropertyChanging("DeleteRule");
                    this.deleteRule = value;
                    this.SendPropertyChanged("DeleteRule");
                }
            }
        }

        /// <summary>
        /// Shown through a converter that is off for many-to-many selections.
        /// </summary>
        [DisplayName("Cascade")]
        [Description("Gets the behavior when the child is updated.")]
        [Category("General"), RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(false)]
        [TypeConverter(typeof(EntityDACAssociationCascadeConverter))]
        [Browsable(true)]
        public bool Cascade
        {
            get
            {
                return this.cascade;
            }

            set
            {
                if (this.cascade != value)
                {
                    this.SendPropertyChanging("Cascade");
                    this.cascade = value;
                    // Switching Cascade on turns a None delete rule into Cascade; other delete
                    // rules are left as they are.
                    if (this.cascade && this.deleteRule == AssociationDeleteAction.None)
                    {
                        this.deleteRule = AssociationDeleteAction.Cascade;
                    }

                    // Switching Cascade off turns a Cascade delete rule back into None. Only
                    // Cascade events are raised, so DeleteRule listeners get no change notice for
                    // either adjustment.
                    if (!this.cascade && this.deleteRule == AssociationDeleteAction.Cascade)
                    {
                        this.deleteRule = AssociationDeleteAction.None;
                    }

                    this.SendPropertyChanged("Cascade");
                }
            }
        }

        /// <summary>
        /// Writes the field directly, with no change events and no delete-rule adjustment, unlike
        /// Cascade.
        /// </summary>
        [Browsable(false)]
        internal bool CascadeInternal
        {
            get
            {
                return this.cascade;
            }

            set
            {
                this.cascade = value;
            }
        }

        /// <summary>
        /// Its converter is off for many-to-many selections, like those of Cascade and DeleteRule.
        /// </summary>
        [Category("General")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(false)]
        [TypeConverter(typeof(EntityDacAssociationDeleteOnNullConverter))]
        [DisplayName("Delete On Null")]
        [Description("Gets whether the object should be deleted when the association is set to null.")]
        public bool DeleteOnNull
        {
            get
            {
                return this.deleteOnNull;
            }

            set
            {
                if (this.deleteOnNull != value)
                {
                    this.SendPropertyChanging("DeleteOnNull");
                    this.deleteOnNull = value;
                    this.SendPropertyChanged("DeleteOnNull");
                }
            }
        }

        /// <summary>Gets name of a join table for the many-to-many association.</summary>
        /// <value>Name of the database object.</value>
        [DisplayName("Join Table")]
        [DefaultValue("")]
        [Description("Name of a join table for the many-to-many association.")]
        [Category("Many-to-many")]
        [TypeConverter(typeof(EntityDacAssociationJoinTableConverter))]
        [MergableProperty(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string JoinTable
        {
            get { return this.joinTable; }
            set
            {
                // Ordinal string comparison; null and the empty string count as different, so
                // switching between them raises events.
                if (this.joinTable != value)
                {
                    SendPropertyChanging("JoinTable");
                    this.joinTable = value;
                    SendPropertyChanged("JoinTable");
                }
            }
        }

        /// <summary>
        /// Return true if the parent and child of this association are have primary keys,
        /// otherwise false.
        /// </summary>
        [Browsable(false)]
        public bool IsGenerate
        {
            // Both relation classes must be set, and each one, cast to EntityClass, must have a
            // primary key in AllProperties; any missing piece gives false.
            get
            {
                if (this.Parent.RelationClass != null && this.Child.RelationClass != null)
                {
                    if (((EntityClass)this.Parent.RelationClass).AllProperties.Any(p => p.PrimaryKey))
                    {
                        if (((EntityClass)this.Child.RelationClass).AllProperties.Any(p => p.PrimaryKey))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Casts the inherited model to the EntityDAC context model.
        /// </summary>
        [Browsable(false)]
        public EntityContextModel Model
        {
            get { return (EntityContextModel)base.Model; }
        }
    }

    /// <summary>
    /// Offers the AssociationDeleteAction values only when the selection is not many-to-many.
    /// </summary>
    class EntityDACAssociationDeleteActionConverter : EnumConverter
    {
        public EntityDACAssociationDeleteActionConverter()
            : base(typeof(AssociationDeleteAction))
        {

        }

        /// <summary>
        /// A single association passes if it is not many-to-many. A multi-selection comes as an
        /// IEnumerable and passes only if every item is an association that passes, so an empty
        /// collection passes. Any other instance fails.
        /// </summary>
        bool NeedConvert(object instance)
        {
            if (instance is EntityAssociation)
                return CanConvert((EntityAssociation)instance);
            if (instance is IEnumerable)
            {
                foreach (object item in (IEnumerable)instance)
                {
                    if (!(item is EntityAssociation) || !CanConvert((EntityAssociation)item))
                        return false;
                }
                return true;
            }
            return false;
        }

        bool CanConvert(EntityAssociation association)
        {
            if (association.Cardinality != AssociationCardinality.ManyToMany)
                return true;
            return false;
        }

        /// <summary>
        /// Refuses conversion from every source type when there is no context or the selection
        /// fails NeedConvert.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null) && NeedConvert(context.Instance);
        }

        /// <summary>
        /// Standard values are offered under the same rule, read straight from context.Instance.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance);
        }
    }

    /// <summary>
    /// Applies the same selection rule as the delete-rule converter to the Boolean Cascade value.
    /// </summary>
    class EntityDACAssociationCascadeConverter : BooleanConverter
    {
        public EntityDACAssociationCascadeConverter()
            : base()
        {

        }

        /// <summary>
        /// Same rule as the delete-rule converter: a single association, or all items of a
        /// collection, must be non-many-to-many.
        /// </summary>
        bool NeedConvert(object instance)
        {
            if (instance is EntityAssociation)
                return CanConvert((EntityAssociation)instance);
            if (instance is IEnumerable)
            {
                foreach (object item in (IEnumerable)instance)
                {
                    if (!(item is EntityAssociation) || !CanConvert((EntityAssociation)item))
                        return false;
                }
                return true;
            }
            return false;
        }

        bool CanConvert(EntityAssociation association)
        {
            if (association.Cardinality != AssociationCardinality.ManyToMany)
                return true;
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null) && NeedConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance);
        }
    }

    /// <summary>
    /// Applies the same selection rule to the Boolean DeleteOnNull value.
    /// </summary>
    class EntityDacAssociationDeleteOnNullConverter : BooleanConverter
    {
        public EntityDacAssociationDeleteOnNullConverter()
            : base()
        {

        }

        /// <summary>
        /// A single non-many-to-many association passes; a collection passes only if all its items
        /// are non-many-to-many associations.
        /// </summary>
        bool NeedConvert(object instance)
        {
            if (instance is EntityAssociation)
                return CanConvert((EntityAssociation)instance);
            if (instance is IEnumerable)
            {
                foreach (object item in (IEnumerable)instance)
                {
                    if (!(item is EntityAssociation) || !CanConvert((EntityAssociation)item))
                        return false;
                }
                return true;
            }
            return false;
        }

        bool CanConvert(EntityAssociation association)
        {
            if (association.Cardinality != AssociationCardinality.ManyToMany)
                return true;
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (context != null) && NeedConvert(context.Instance);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return NeedConvert(context.Instance);
        }
    }

    /// <summary>
    /// Reverses the rule of the other converters: the join table accepts conversion only for
    /// many-to-many.
    /// </summary>
    class EntityDacAssociationJoinTableConverter : StringConverter
    {
        public EntityDacAssociationJoinTableConverter()
            : base()
        {
        }

        /// <summary>
        /// Without a context, conversion is allowed.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (context != null)
            {
                // The instance is cast straight to EntityAssociation, so this path expects a
                // single selected association.
                if (((EntityAssociation)context.Instance).Cardinality != AssociationCardinality.ManyToMany)
                    return false;
            }

            return true;
        }
    }
}
