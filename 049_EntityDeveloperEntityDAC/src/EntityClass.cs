/*
 * Defines the EntityDAC entity class of the model. It adds a database source name and a base type
 * name, and it installs the EntityDAC validator and method-mapping types. Several inherited
 * members are re-declared, either to hide them from the property grid or to narrow their type.
 * Inheritance lookups walk the model's Inheritances or DerivedInheritances on every read, so each
 * call builds a fresh result from the current model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using EntityDeveloper.Common;
using System.Collections.ObjectModel;
using Devart.ObjectModel;
using System.Reflection;

namespace EntityDeveloper.EntityDAC
{
    /// <summary>
    /// Serialized as a data contract with reference tracking; only source and baseType are data
    /// members here.
    /// </summary>
    [DataContract(IsReference = true)]
    public class EntityClass : Class
    {
        [DataMember]
        private string source;
        [DataMember]
        private string baseType;
        /// <summary>
        /// Not a data member, so the data contract serializer does not write it and it starts out
        /// empty.
        /// </summary>
        private string xmlID = string.Empty;

        #region Constructors

        /// <summary>
        /// Both strings start empty, matching the DefaultValue("") on Source and BaseType.
        /// </summary>
        public EntityClass()
            : base()
        {
            this.source = "";
            this.baseType = string.Empty;
        }

        #endregion

        #region Class methods
        /// <summary>
        /// Gives the class the same EntityDAC validator type that associations use.
        /// </summary>
        protected override Validator CreateValidator()
        {
            return new EntityDacValidator(this);
        }

        /// <summary>
        /// The base class uses this factory, and the Insert, Update and Delete getters below cast
        /// its results to EntityClassMethodMapping.
        /// </summary>
        protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior)
        {
            return new EntityClassMethodMapping(this, behavior);
        }

        /// <summary>
        /// When the base removal fails, it returns false and leaves the mappings untouched.
        /// Otherwise, if the class belongs to a model, the property is also removed from each
        /// mapping that has a method, cast to EntityProperty.
        /// </summary>
        public override bool RemoveProperty(Property property)
        {
            if (!base.RemoveProperty(property))
            {
                return false;
            }
            if (this.contextModel != null)
            {
                foreach (EntityClassMethodMapping classMethodMapping in this.MethodMappings)
                {
                    if (classMethodMapping.Method != null)
                    {
                        classMethodMapping.RemoveProperty((EntityProperty)property);
                    }
                }
            }

            return true;
        }
        #endregion

        #region Class properties

        /// <summary>
        /// This pass-through and the next two only hide the inherited values from the property
        /// grid.
        /// </summary>
        [Browsable(false)]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        [Browsable(false)]
        public new string Namespace
        {
            get { return base.Namespace; }
            set { base.Namespace = value; }
        }

        [Browsable(false)]
        public new ClassInheritanceModifier InheritanceModifier
        {
            get { return base.InheritanceModifier; }
            set { base.InheritanceModifier = value; }
        }

        /// <summary>Gets the value for the Source attribute.</summary>
        /// <value>Name of the database object.</value>
        [Browsable(true)]
        [DisplayName("Source")]
        [Description("Name of the database object.")]
        [Category("General")]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string Source
        {
            get { return this.source; }
            set
            {
                if (this.source != value)
                {
                    SendPropertyChanging("Source");
                    this.source = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        [Description("Base class for the entity class.")]
        [DisplayName("Base Type")]
        [Browsable(true)]
        [Category("Code Generation")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string BaseType
        {
            get { return this.baseType; }
            set
            {
                if (this.baseType != value)
                {
                    SendPropertyChanging("BaseType");
                    this.baseType = value;
                    SendPropertyChanged("BaseType");
                }
            }
        }

        /// <summary>
        /// Narrows the inherited mapping to the EntityDAC type and edits it with
        /// ClassBehaviorEditor.
        /// </summary>
        [DisplayName("Insert")]
        [Category("Stored Procedure Mapping")]
        [Description("Method to use for inserting records.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        public new EntityClassMethodMapping InsertMethodMapping
        {
            get
            {
                return (EntityClassMethodMapping)(base.InsertMethodMapping);
            }
        }

        [Category("Stored Procedure Mapping")]
        [DisplayName("Update")]
        [Description("Method to use for updating records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        public new EntityClassMethodMapping UpdateMethodMapping
        {
            get
            {
                return (EntityClassMethodMapping)(base.UpdateMethodMapping);
            }
        }

        [MergableProperty(false)]
        [DisplayName("Delete")]
        [Browsable(true)]
        [Category("Stored Procedure Mapping")]
        [Description("Method to use for deleting records.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        public new EntityClassMethodMapping DeleteMethodMapping
        {
            get
            {
                return (EntityClassMethodMapping)(base.DeleteMethodMapping);
            }
        }

        /// <summary>
        /// Returns null when there are no derived inheritances; otherwise the first one, or null if
        /// that one is not an EntityInheritance.
        /// </summary>
        [Browsable(false)]
        public EntityInheritance FirstDerivedInheritance
        {
            get
            {
                if (DerivedInheritances.Count == 0)
                {
                    return null;
                }
                else
                {
                    return DerivedInheritances[0] as EntityInheritance;
                }
            }
        }

        /// <summary>
        /// Scans every model inheritance for a discriminator property declared on this class.
        /// Without a model the result is an empty collection.
        /// </summary>
        [Browsable(false)]
        new internal Collection<EntityProperty> InheritancesDiscriminatorProperties
        {
            get
            {
                var result = new Devart.ObjectModel.ObservableCollection<EntityProperty>();
                if (Model != null)
                {
                    foreach (EntityInheritance inheritance in Model.Inheritances)
                    {
                        if (inheritance.DiscriminatorProperty.ParentClass == this)
                            result.Add(inheritance.DiscriminatorProperty);
                    }
                }
                return result;
            }
        }

        [Browsable(false)]
        [Obfuscation]
        internal bool IsView { get; set; }

        [Browsable(false)]
        internal string XmlID
        {
            get { return this.xmlID; }
            set { this.xmlID = value; }
        }

        /// <summary>
        /// Returns the first model inheritance whose derived class is this class. It gives null
        /// when the class has no model, no match exists, or the match is not an EntityInheritance.
        /// </summary>
        [Browsable(false)]
        public new EntityInheritance BaseInheritance
        {
            get
            {
                if (Model != null)
                {
                    foreach (var inheritance in Model.Inheritances)
                    {
                        if (inheritance.DerivedClass == this)
                            return inheritance as EntityInheritance;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Lists the direct derived inheritances first, then each one's own ChildInheritances
        /// recursively. For A deriving into B and C, and B into D, the result is A-B, A-C, B-D.
        /// </summary>
        [Browsable(false)]
        public List<EntityInheritance> ChildInheritances
        {
            get
            {
                var result = new List<EntityInheritance>();
                foreach (EntityInheritance derivedInheritance in DerivedInheritances)
                {
                    result.Add(derivedInheritance);
                }
                foreach (EntityInheritance derivedInheritance in DerivedInheritances)
                {
                    result.AddRange(((EntityClass)derivedInheritance.DerivedClass).ChildInheritances);
                }
                return result;
            }
        }

        /// <summary>
        /// Re-declares the inherited attribute collection and returns the base instance unchanged.
        /// </summary>
        [Browsable(false)]
        new public Collection<AttributeValue> Attributes
        {
            get { return base.Attributes; }
        }
        #endregion
    }
}
