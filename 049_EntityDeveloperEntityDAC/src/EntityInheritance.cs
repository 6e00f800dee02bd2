/*
 * Models one inheritance link between two entity classes, mapped either as table-per-hierarchy
 * (TPH) or table-per-type (TPT), and validates it. CheckInheritance dispatches on Type to
 * CheckTPHInheritance or CheckTPTInheritance. Each of these throws at the first problem, or
 * collects every message when called in validator mode. TPH data is shared across a hierarchy:
 * several members climb BaseClass.BaseInheritance to the root link and then read or update the
 * ChildInheritances of the root's base class. This keeps discriminator values unique and lets
 * SyncTPHInheritance copy the discriminator settings to every sibling link.
 * EntityInheritanceColumnMapping holds the TPT join pairs, and EntityInheritanceTypeEditor offers
 * the two types in a property grid.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.ObjectModel;

namespace EntityDeveloper.EntityDAC
{
    /// <summary>
    /// IsReference keeps object identity during data contract serialization, so a class or property
    /// referenced from several links round-trips as one instance. The KnownType entry is needed
    /// because tPTColumnMappings is declared as Collection but actually holds an
    /// ObservableCollection.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<EntityInheritanceColumnMapping>))]
    public class EntityInheritance : Inheritance
    {
        /// <summary>
        /// Discriminator values are object-typed; the public setters store an empty string as null.
        /// </summary>
        [DataMember]
        private object baseClassDiscriminatorValue;
        [DataMember]
        private object derivedClassDiscriminatorValue;
        [DataMember]
        private EntityProperty discriminatorProperty;
        [DataMember]
        private EntityClass inheritanceDefault;
        /// <summary>
        /// Join pairs used only by the TPT checks; the list is exposed read-only through
        /// TPTColumnMappings and is changed in place.
        /// </summary>
        [DataMember]
        private Collection<EntityInheritanceColumnMapping> tPTColumnMappings;

        public EntityInheritance()
        {
            baseClassDiscriminatorValue = null;
            derivedClassDiscriminatorValue = null;
            // The concrete type matches the KnownType attribute above. The data contract
            // serializer does not run constructors, so for deserialized instances this field comes
            // from the serialized data instead.
            tPTColumnMappings = new Devart.ObjectModel.ObservableCollection<EntityInheritanceColumnMapping>();
        }

        protected override Validator CreateValidator()
        {
            return new EntityDacValidator(this);
        }

        /// <summary>
        /// Starts from the base class's messages and appends the type-specific ones. Types other
        /// than TPH and TPT add nothing. With validator false, the helpers throw
        /// EDApplicationException instead of returning the message.
        /// </summary>
        public override List<string> CheckInheritance(bool validator)
        {
            List<string> result = base.CheckInheritance(validator);
            switch (Type)
            {
                case InheritanceType.TablePerHierarchy:
                    result.AddRange(CheckTPHInheritance(validator));
                    break;
                case InheritanceType.TablePerType:
                    result.AddRange(CheckTPTInheritance(validator));
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// TPT rules: at least one join pair, a non-empty Source on the derived class, and for
        /// every pair a base property with a Source and a non-empty join column. No property and no
        /// column may appear twice. The derived class must be an EntityClass, or the cast below
        /// throws InvalidCastException.
        /// </summary>
        protected List<string> CheckTPTInheritance(bool validator)
        {
            List<string> result = new List<string>();
            if (tPTColumnMappings.Count == 0)
            {
                if (!validator)
                    throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. At least one pair of join columns must be specified.", Name));

                result.Add(string.Format("Invalid inheritance '{0}'. At least one pair of join columns must be specified.", Name));
            }

            if (string.IsNullOrEmpty(((EntityClass)DerivedClass).Source))
            {
                if (!validator)
                    throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. The class Source property value cannot be empty: '{1}'", Name, DerivedClass.Name));

                result.Add(string.Format("Invalid inheritance '{0}'. The class Source property value cannot be empty: '{1}'", Name, DerivedClass.Name));
            }

            for (int i = 0; i < tPTColumnMappings.Count; i++)
            {
                if (tPTColumnMappings[i].BaseJoinProperty == null || string.IsNullOrEmpty(tPTColumnMappings[i].BaseJoinProperty.Source))
                {
                    // The name falls back to empty so the message can still be formatted when no
                    // property is chosen.
                    string baseJoinPropertyName = tPTColumnMappings[i].BaseJoinProperty != null ? tPTColumnMappings[i].BaseJoinProperty.Name : string.Empty;
                    if (!validator)
                        throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. The Source property value cannot be empty: '{1}'", Name, baseJoinPropertyName));

                    result.Add(string.Format("Invalid inheritance '{0}'. The Source property value cannot be empty: '{1}'", Name, baseJoinPropertyName));
                }

                if (string.IsNullOrEmpty(tPTColumnMappings[i].ThisJoinColumn))
                {
                    if (!validator)
                        throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. The join сolumn cannot be empty.", Name));

                    result.Add(string.Format("Invalid inheritance '{0}'. The join сolumn cannot be empty.", Name));
                }

                // Each unordered pair is compared once by starting j after i. With pairs [P, Q, P]
                // only (0,2) matches, giving one message; with [P, P, P] the pairs (0,1), (0,2)
                // and (1,2) give three.
                for (int j = i + 1; j < tPTColumnMappings.Count; j++)
                {
                    // Properties are compared by reference. Pairs with no property are skipped
                    // here, since the loop above already reported them.
                    if (tPTColumnMappings[i].BaseJoinProperty != null && tPTColumnMappings[j].BaseJoinProperty == tPTColumnMappings[i].BaseJoinProperty)
                    {
                        if (!validator)
                            throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. The some join property is listed more than once: '{1}'", Name, tPTColumnMappings[i].BaseJoinProperty.Name));

                        result.Add(string.Format("Invalid inheritance '{0}'. The some join property is listed more than once: '{1}'", Name, tPTColumnMappings[i].BaseJoinProperty.Name));
                    }

                    // Empty columns are left out of the duplicate test. String == is ordinal, so
                    // "ID" and "id" count as different columns.
                    if (!string.IsNullOrEmpty(tPTColumnMappings[i].ThisJoinColumn))
                        if (tPTColumnMappings[j].ThisJoinColumn == tPTColumnMappings[i].ThisJoinColumn)
                        {
                            if (!validator)
                                throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. The some join column is listed more than once: '{1}'", Name, tPTColumnMappings[i].ThisJoinColumn));

                            result.Add(string.Format("Invalid inheritance '{0}'. The some join column is listed more than once: '{1}'", Name, tPTColumnMappings[i].ThisJoinColumn));
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// A missing default class or discriminator property is only a warning, and only for TPH;
        /// it is never thrown.
        /// </summary>
        public override List<string> GetWarnings()
        {
            List<string> result = base.GetWarnings();
            if (Type == InheritanceType.TablePerHierarchy)
            {
                if (InheritanceDefault == null)
                    result.Add(string.Format("Invalid inheritance '{0}'. Value for property Inheritance Default cannot be empty.", Name));

                if (DiscriminatorProperty == null)
                    result.Add(string.Format("Invalid inheritance '{0}'. Value for property Discriminator Property cannot be empty.", Name));
            }

            return result;
        }

        /// <summary>
        /// TPH rules: the base and derived discriminator values must differ, and the derived value
        /// must not be used by another child link of the hierarchy's root base class. Values are
        /// compared with Equals, so a boxed 1 and the string "1" differ.
        /// </summary>
        protected List<string> CheckTPHInheritance(bool validator)
        {
            List<string> result = new List<string>();
            if (BaseClassDiscriminatorValue != null && DerivedClassDiscriminatorValue != null
                && DerivedClassDiscriminatorValue.Equals(BaseClassDiscriminatorValue))
            {
                if (!validator)
                    throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", Name));

                result.Add(string.Format("Invalid inheritance '{0}'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.", Name));
            }

            if (DerivedClassDiscriminatorValue != null)
            {
                // Walks up until the link whose base class has no base inheritance. For A<-B<-C,
                // checking link B->C, B's base inheritance is A->B and A has none, so A->B is the
                // root and A's ChildInheritances are searched. If this link's base has no base
                // inheritance, it is itself the root.
                EntityInheritance inheritance = base.BaseClass.BaseInheritance as EntityInheritance;

                if (inheritance != null)
                {
                    while (true)
                    {
                        if (inheritance.BaseClass.BaseInheritance == null)
                            break;

                        inheritance = inheritance.BaseClass.BaseInheritance as EntityInheritance;
                    }
                }
                else
                    inheritance = this;

                var search = ((EntityClass)inheritance.BaseClass).ChildInheritances;
                foreach (EntityInheritance childInheritance in search)
                {
                    // Skipping this link stops it from clashing with its own value; children
                    // without a value never clash.
                    if (childInheritance != this && childInheritance.DerivedClassDiscriminatorValue != null
                        && DerivedClassDiscriminatorValue.Equals(childInheritance.DerivedClassDiscriminatorValue))
                    {
                        if (!validator)
                            throw new EDApplicationException(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", Name, DerivedClassDiscriminatorValue));

                        result.Add(string.Format("Invalid inheritance '{0}'. Discriminator Value \"{1}\" is already being used.", Name, DerivedClassDiscriminatorValue));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes the discriminator property, the base discriminator value and the inheritance
        /// default agree across a hierarchy. The root link first takes them from the given link,
        /// then every child link of the root's base class copies them from the root. Assignments go
        /// through the public setters, so notifications fire and the BaseClassDiscriminatorValue
        /// setter throws if a child's derived value equals the new base value.
        /// </summary>
        internal static void SyncTPHInheritance(EntityInheritance inheritance)
        {
            EntityInheritance topInheritance = inheritance.BaseClass.BaseInheritance as EntityInheritance;
            if (topInheritance != null)
            {
                while (true)
                {
                    if (topInheritance.BaseClass.BaseInheritance == null)
                    {
                        topInheritance.DiscriminatorProperty = inheritance.DiscriminatorProperty;
                        topInheritance.BaseClassDiscriminatorValue = inheritance.BaseClassDiscriminatorValue;
                        topInheritance.InheritanceDefault = inheritance.InheritanceDefault;
                        break;
                    }

                    topInheritance = topInheritance.BaseClass.BaseInheritance as EntityInheritance;
                }
            }
            else
                topInheritance = inheritance;

            // When the given link is itself the root, its own values are the ones spread to its
            // siblings.
            var search = ((EntityClass)topInheritance.BaseClass).ChildInheritances;
            foreach (EntityInheritance child in search)
            {
                child.DiscriminatorProperty = topInheritance.DiscriminatorProperty;
                child.BaseClassDiscriminatorValue = topInheritance.BaseClassDiscriminatorValue;
                child.InheritanceDefault = topInheritance.InheritanceDefault;
            }
        }

        /// <summary>
        /// Collects the root base class, the root derived class, then the base and derived class of
        /// each child link of the root's base class, skipping duplicates with Contains. For a root
        /// base A with child links A-&gt;B and A-&gt;C, the result is [A, B, C]. Deeper classes
        /// appear only if they are listed in those ChildInheritances.
        /// </summary>
        internal List<EntityClass> GetAllClassesInChain()
        {
            List<EntityClass> result = new List<EntityClass>();
            EntityInheritance inheritance = base.BaseClass.BaseInheritance as EntityInheritance;
            if (inheritance != null)
            {
                while (true)
                {
                    if (inheritance.BaseClass.BaseInheritance == null)
                        break;

                    inheritance = inheritance.BaseClass.BaseInheritance as EntityInheritance;
                }
            }
            else
                inheritance = this;

            if (inheritance.BaseClass != null)
                result.Add(inheritance.BaseClass as EntityClass);
            if (inheritance.DerivedClass != null)
                result.Add(inheritance.DerivedClass as EntityClass);
            var search = ((EntityClass)inheritance.BaseClass).ChildInheritances;
            foreach (EntityInheritance child in search)
            {
                if (child.BaseClass != null && !result.Contains(child.BaseClass as EntityClass))
                    result.Add(child.BaseClass as EntityClass);
                if (inheritance.DerivedClass != null && !result.Contains(child.DerivedClass as EntityClass))
                    result.Add(child.DerivedClass as EntityClass);
            }

            return result;
        }

        /// <summary>
        /// Redeclared with new only to attach the type editor and make the property browsable;
        /// storage stays in the base class.
        /// </summary>
        [Editor(typeof(EntityInheritanceTypeEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        public new InheritanceType Type
        {
            get { return base.Type; }
            set { base.Type = value; }
        }

        [Browsable(false)]
        public object BaseClassDiscriminatorValue
        {
            get
            {
                return baseClassDiscriminatorValue;
            }
            set
            {
                // Clearing the value in an editor yields an empty string, which is stored as "no
                // value".
                if (string.Empty.Equals(value))
                    value = null;

                // != on object compares references, so setting a separately boxed equal value,
                // such as a second boxed 1, still raises change notifications.
                if (baseClassDiscriminatorValue != value)
                {
                    // The check runs before SendPropertyChanging, so a rejected value leaves both
                    // the field and listeners untouched.
                    if (value != null && DerivedClassDiscriminatorValue != null && value.Equals(DerivedClassDiscriminatorValue))
                        throw new EDApplicationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");

                    SendPropertyChanging("BaseClassDiscriminatorValue");
                    baseClassDiscriminatorValue = value;
                    SendPropertyChanged("BaseClassDiscriminatorValue");
                }
            }
        }

        [Browsable(false)]
        public object DerivedClassDiscriminatorValue
        {
            get
            {
                return derivedClassDiscriminatorValue;
            }
            set
            {
                if (string.Empty.Equals(value))
                    value = null;

                if (derivedClassDiscriminatorValue != value)
                {
                    if (value != null)
                    {
                        if (BaseClassDiscriminatorValue != null && value.Equals(BaseClassDiscriminatorValue))
                            throw new EDApplicationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");

                        // Uses the same root walk and uniqueness test as CheckTPHInheritance, but
                        // rejects a duplicate at assignment time.
                        EntityInheritance inheritance = base.BaseClass.BaseInheritance as EntityInheritance;

                        if (inheritance != null)
                        {
                            while (true)
                            {
                                if (inheritance.BaseClass.BaseInheritance == null)
                                    break;

                                inheritance = inheritance.BaseClass.BaseInheritance as EntityInheritance;
                            }
                        }
                        else
                            inheritance = this;

                        var search = ((EntityClass)inheritance.BaseClass).ChildInheritances;
                        foreach (EntityInheritance childInheritance in search)
                        {
                            if (childInheritance != this && childInheritance.DerivedClassDiscriminatorValue != null
                                && value.Equals(childInheritance.DerivedClassDiscriminatorValue))
                                throw new EDApplicationException(string.Format("Discriminator Value \"{0}\" is already being used.", value));
                        }
                    }

                    SendPropertyChanging("DerivedClassDiscriminatorValue");
                    derivedClassDiscriminatorValue = value;
                    SendPropertyChanged("DerivedClassDiscriminatorValue");
                }
            }
        }

        /// <summary>
        /// Writes the field directly, skipping empty-string normalisation, the uniqueness checks
        /// and change notifications.
        /// </summary>
        [Browsable(false)]
        internal object DerivedClassDiscriminatorValueInternal
        {
            get
            {
                return derivedClassDiscriminatorValue;
            }
            set
            {
                derivedClassDiscriminatorValue = value;
            }
        }

        [Browsable(false)]
        internal object BaseClassDiscriminatorValueInternal
        {
            get
            {
                return baseClassDiscriminatorValue;
            }
            set
            {
                baseClassDiscriminatorValue = value;
            }
        }

        [Browsable(false)]
        public EntityProperty DiscriminatorProperty
        {
            get
            {
                return discriminatorProperty;
            }
            set
            {
                // Reference comparison; notifications are raised only when a different property
                // object is assigned.
                if (discriminatorProperty != value)
                {
                    SendPropertyChanging("DiscriminatorProperty");
                    discriminatorProperty = value;
                    SendPropertyChanged("DiscriminatorProperty");
                }
            }
        }

        [Browsable(false)]
        public EntityClass InheritanceDefault
        {
            get
            {
                return inheritanceDefault;
            }
            set
            {
                if (inheritanceDefault != value)
                {
                    SendPropertyChanging("InheritanceDefault");
                    inheritanceDefault = value;
                    SendPropertyChanged("InheritanceDefault");
                }
            }
        }

        [Browsable(false)]
        public Collection<EntityInheritanceColumnMapping> TPTColumnMappings
        {
            get
            {
                return tPTColumnMappings;
            }
        }
    }

    /// <summary>
    /// One TPT join pair, linking a base-class property to a join column name. CheckTPTInheritance
    /// requires both parts to be set and each to be unique within a link.
    /// </summary>
    [DataContract]
    public class EntityInheritanceColumnMapping : NotifiedPropertyObjectBase
    {
        [DataMember]
        private EntityProperty baseJoinProperty;
        [DataMember]
        private string thisJoinColumn;

        /// <summary>
        /// The default pair has no property and an empty column, so it fails the TPT checks until
        /// both are filled.
        /// </summary>
        public EntityInheritanceColumnMapping()
            : this(null, string.Empty)
        {
        }

        public EntityInheritanceColumnMapping(EntityProperty baseJoinProperty, string thisJoinColumn)
        {
            this.baseJoinProperty = baseJoinProperty;
            this.thisJoinColumn = thisJoinColumn;
        }

        public EntityProperty BaseJoinProperty
        {
            get
            {
                return baseJoinProperty;
            }
            set
            {
                if (baseJoinProperty != value)
                {
                    SendPropertyChanging("BaseJoinProperty");
                    baseJoinProperty = value;
                    SendPropertyChanged("BaseJoinProperty");
                }
            }
        }

        public string ThisJoinColumn
        {
            get
            {
                return thisJoinColumn;
            }
            set
            {
                if (thisJoinColumn != value)
                {
                    SendPropertyChanging("ThisJoinColumn");
                    thisJoinColumn = value;
                    SendPropertyChanged("ThisJoinColumn");
                }
            }
        }
    }

    /// <summary>
    /// Restricts the Type drop-down to TPH and TPT, always listed in that order, and preselects the
    /// current type.
    /// </summary>
    class EntityInheritanceTypeEditor : ObjectSelectorEditor
    {
        public EntityInheritanceTypeEditor()
        {
        }

        protected override void FillTreeWithData(Selector selector, ITypeDescriptorContext context, IServiceProvider provider)
        {
            // The base fill runs first, but the Clear below discards its entries, so only the two
            // nodes added here remain.
            base.FillTreeWithData(selector, context, provider);

            SelectorNode selectedNode = null;
            // context.Instance must be an Inheritance, or the cast throws.
            InheritanceType type = ((Inheritance)context.Instance).Type;
            selector.Clear();
            if (type == InheritanceType.TablePerHierarchy)
            {
                // Labels come from Inheritance.TypeDescriptions, indexed by the enum's integer
                // value.
                selectedNode = selector.AddNode(Inheritance.TypeDescriptions[(int)InheritanceType.TablePerHierarchy], 
                    InheritanceType.TablePerHierarchy, null);
            }
            else
                selector.AddNode(Inheritance.TypeDescriptions[(int)InheritanceType.TablePerHierarchy], InheritanceType.TablePerHierarchy, null);

            if (type == InheritanceType.TablePerType)
            {
                selectedNode = selector.AddNode(Inheritance.TypeDescriptions[(int)InheritanceType.TablePerType], InheritanceType.TablePerType, null);
            }
            else
                selector.AddNode(Inheritance.TypeDescriptions[(int)InheritanceType.TablePerType], InheritanceType.TablePerType, null);

            // Stays null when the current type is neither TPH nor TPT, so nothing is preselected.
            selector.SelectedNode = selectedNode;
        }

        public override bool IsDropDownResizable
        {
            get { return false; }
        }
    }
}
