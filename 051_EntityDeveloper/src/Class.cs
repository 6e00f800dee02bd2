/*
 * Models one entity class: its access level, inheritance modifier, database source name and its
 * own list of properties. Each setter raises SendPropertyChanging before the field changes and
 * SendPropertyChanged after, and only when the value really differs. The relationship views
 * (associations, inheritances, relation properties, use as a method result) are rebuilt on every
 * read by scanning the collections of the attached ContextModel. So they return empty collections,
 * null or false until ContextModel is set. The Name setter checks identifier form and length, and
 * checks uniqueness only while a context model is attached.
 */
using System;

using System.Collections.ObjectModel;
using Devart.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using Devart.ObjectModel.UI;

namespace EntityDeveloper
{
    public class Class : ModelObjectBase
    {
        #region ctor

        /// <summary>
        /// These starting values match the DefaultValue attributes below, so a new instance shows
        /// as unmodified in a property grid.
        /// </summary>
        public Class()
        {
            access = ClassAccess.Public;
            inheritanceModifier = ClassInheritanceModifier.None;
            properties = new ObservableCollection<Property>();
            source = "";
        }

        #endregion

        /// <summary>
        /// ParentClass is set before the add, so collection listeners receive an already linked
        /// property; duplicates are not rejected, and a null argument throws on the first line.
        /// </summary>
        public void AddProperty(Property property)
        {
            property.ParentClass = this;
            Properties.Add(property);
        }

        #region Access

        ClassAccess access;

        [DefaultValue(ClassAccess.Public)]
        [Category("Code Generation")]
        [Description("Specifies the access level of the type.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Access")]
        public ClassAccess Access
        {
            get { return access; }
            set
            {
                // Assigning the current value raises no notifications.
                if (access != value)
                {
                    // Changing goes out while the old value is still in place and Changed after
                    // the write, so listeners can see both values.
                    SendPropertyChanging("Access");
                    access = value;
                    SendPropertyChanged("Access");
                }
            }
        }

        #endregion

        #region InheritanceModifier

        ClassInheritanceModifier inheritanceModifier;

        [DefaultValue(ClassInheritanceModifier.None)]
        [Category("Code Generation")]
        [Description("The item's inheritance modifier.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Inheritance Modifier")]
        public ClassInheritanceModifier InheritanceModifier
        {
            get { return inheritanceModifier; }
            set
            {
                if (inheritanceModifier != value)
                {
                    SendPropertyChanging("InheritanceModifier");
                    inheritanceModifier = value;
                    SendPropertyChanged("InheritanceModifier");
                }
            }
        }

        #endregion

        #region Name

        [Description("Name of the entity class.")]
        public override string Name
        {
            get { return base.Name; }
            set
            {
                // Re-assigning the current name skips validation, so it cannot fail the uniqueness
                // checks against itself.
                if (Name != value)
                {
                    // Both the identifier check and a 120-character limit apply, so a valid
                    // 121-character identifier is rejected. Null or empty input gets the
                    // empty-value message, and any other failure gets the invalid-value message.
                    if (!NamesValidator.IsValidIdentifier(value) || value.Length > 120)
                    {
                        if (string.IsNullOrEmpty(value))
                            throw new InvalidOperationException(string.Format(EmptyPropertyValueException, "Name"));
                        else
                            throw new InvalidOperationException(string.Format(InvalidPropertyValueException, "Name"));
                    }
                    // A detached class accepts any well-formed name; clashes are only caught once
                    // ContextModel is set.
                    if (contextModel != null)
                    {
                        if (NamesValidator.IsClassExists(contextModel, value))
                            throw new InvalidOperationException(string.Format(ItemExistsException, value));

                        // The class may not share a name with one of its own properties, because
                        // C# forbids a member named like its enclosing type.
                        foreach (Property property in Properties)
                        {
                            if (property.Name == value)
                                throw new InvalidOperationException(string.Format(ItemExistsException, value));
                        }
                    }
                    base.Name = value;
                }
            }
        }

        [Browsable(false)]
        public string FullName
        {
            get
            {
                if (contextModel == null)
                {
                    return string.Empty;
                }
                // With ContextNamespace "A", EntityNamespace "B" and Name "Order", the result is
                // "B.Order". If the two namespaces are equal or EntityNamespace is empty, it is
                // just "Order".
                return (contextModel.ContextNamespace != contextModel.EntityNamespace) && !string.IsNullOrEmpty(contextModel.EntityNamespace)
                    ? contextModel.EntityNamespace + "." + Name : Name;
            }
        }

        #endregion

        #region Source

        string source;

        [DefaultValue("")]
        [Category("Data")]
        [Description("Name of the database object.")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Source")]
        public string Source
        {
            get { return source; }
            set
            {
                if (source != value)
                {
                    SendPropertyChanging("Source");
                    source = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The field is assigned only in the constructor and the property has no setter, so callers
        /// always share this one collection.
        /// </summary>
        private Collection<Property> properties;

        [Category("Code Generation")]
        [Description("Properties of the class.")]
        [DisplayName("Properties")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [Browsable(true)]
        [Editor(typeof(PropertyCollectionEditor), typeof(UITypeEditor))]
        public Collection<Property> Properties
        {
            get { return properties; }
        }

        #endregion

        #region ContextModel

        /// <summary>
        /// Every lookup below depends on this reference; the setter raises no change notification.
        /// </summary>
        ContextModel contextModel;

        [Browsable(false)]
        internal ContextModel ContextModel
        {
            get { return contextModel; }
            set { contextModel= value; }
        }

        #endregion

        #region ParentAssociations

        [Browsable(false)]
        public Collection<Association> ParentAssociations
        {
            get
            {
                // Parent associations are those where this class is the Child end. A new
                // collection is built on each read, so adding to it does not change the model.
                Collection<Association> associationCollection = new ObservableCollection<Association>();
                if (ContextModel != null)
                    foreach (Association association in ContextModel.Associations)
                        if (association.Child.RelationClass == this)
                            associationCollection.Add(association);
                return associationCollection;
            }
        }

        #endregion

        #region ChildAssociations

        [Browsable(false)]
        public Collection<Association> ChildAssociations
        {
            get
            {
                // Mirror of ParentAssociations: collects associations where this class is the
                // Parent end.
                Collection<Association> associationCollection = new ObservableCollection<Association>();
                if (ContextModel != null)
                    foreach (Association association in ContextModel.Associations)
                        if (association.Parent.RelationClass == this)
                            associationCollection.Add(association);
                return associationCollection;
            }
        }

        #endregion

        #region BaseInheritance

        [Browsable(false)]
        public Inheritance BaseInheritance
        {
            get
            {
                // Returns the first inheritance, in model order, whose DerivedClass is this class;
                // null when there is none or the class is detached.
                if (ContextModel != null)
                    foreach (Inheritance inheritance in ContextModel.Inheritances)
                        if (inheritance.DerivedClass == this)
                            return inheritance;
                return null;
            }
        }

        #endregion

        #region DerivedInheritances

        [Browsable(false)]
        public Collection<Inheritance> DerivedInheritances
        {
            get
            {
                // Collects every inheritance that uses this class as its base, in model order.
                Collection<Inheritance> inheritanceCollection = new ObservableCollection<Inheritance>();
                if (ContextModel != null)
                    foreach (Inheritance inheritance in ContextModel.Inheritances)
                        if (inheritance.BaseClass == this)
                            inheritanceCollection.Add(inheritance);
                return inheritanceCollection;
            }
        }

        #endregion

        #region FirstDerivedInheritance

        [Browsable(false)]
        public Inheritance FirstDerivedInheritance
        {
            get
            {
                // Each read of DerivedInheritances rescans the model, so this getter scans twice;
                // with no derived classes it returns null.
                if (DerivedInheritances.Count != 0)
                    return DerivedInheritances[0];
                return null;
            }
        }

        #endregion

        #region RelationProperties

        [Browsable(false)]
        public Collection<RelationProperty> RelationProperties
        {
            get
            {
                // A self-referencing association has this class on both ends and adds both ends,
                // so the result can hold more items than there are associations.
                ObservableCollection<RelationProperty> relationPropertyCollection = new ObservableCollection<RelationProperty>();
                if (ContextModel != null)
                    foreach (Association association in ContextModel.Associations)
                    {
                        if (association.Child.RelationClass == this)
                            relationPropertyCollection.Add(association.Child);
                        if (association.Parent.RelationClass == this)
                            relationPropertyCollection.Add(association.Parent);
                    }
                return relationPropertyCollection;
            }
        }

        #endregion

        #region InheritancesDiscriminatorProperties

        [Browsable(false)]
        internal Collection<Property> InheritancesDiscriminatorProperties
        {
            get
            {
                // Collects the discriminator properties owned by this class across all
                // inheritances. A property used by several inheritances appears once per
                // inheritance.
                ObservableCollection<Property> inheritancesDiscriminatorCollection = new ObservableCollection<Property>();
                if (ContextModel != null)
                    foreach (Inheritance inheritance in ContextModel.Inheritances)
                        if (inheritance.DiscriminatorProperty.ParentClass == this)
                            inheritancesDiscriminatorCollection.Add(inheritance.DiscriminatorProperty);
                return inheritancesDiscriminatorCollection;
            }
        }

        #endregion

        #region IsContainPrimaryKey

        [Browsable(false)]
        internal bool IsContainPrimaryKey
        {
            get
            {
                // Uses only the class's own properties, so it works without a context model. It
                // stops at the first primary key and returns false for an empty list.
                foreach (Property property in Properties)
                    if (property.PrimaryKey)
                        return true;
                return false;
            }
        }

        #endregion

        #region IsMethodReturnType

        [Browsable(false)]
        internal bool IsMethodReturnType
        {
            get
            {
                // True when any context method names this class as its ReferencedClass.
                if (contextModel != null)
                    foreach (Method method in contextModel.Methods)
                        if (method.ReferencedClass == this)
                            return true;
                return false;
            }
        }

        #endregion

        #region XmlID

        /// <summary>
        /// Starts as an empty string rather than null, so readers get a non-null value before any
        /// assignment.
        /// </summary>
        string xmlID = string.Empty;

        [Browsable(false)]
        internal string XmlID
        {
            get { return xmlID; }
            set { xmlID = value; }
        }

        #endregion
    } // class Class
}
