/*
 * Models an inheritance link between a base class and a derived class, together with the
 * discriminator property and the two discriminator values that tell their rows apart.
 * CheckAddInheritance guards adding a link to the model, and CheckInheritance validates an
 * existing link by throwing or by collecting messages. GetWarnings adds further checks on the
 * discriminator settings and on name hiding. The discriminator value setters validate each new
 * value against the other value and against the discriminator property's type before raising
 * change notifications, while the Internal properties write the same fields without any of that.
 * SyncInheritance and GetAllClassesInChain walk up to the topmost link of a hierarchy, then down
 * through GetChildInheritances to reach the links below it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;


namespace EntityDeveloper
{
    /// <summary>
    /// Represents a database inheritance for class
    /// </summary>
    public class Inheritance: ModelObjectBase
    {
        /// <summary>
        /// Backs BaseClassDiscriminatorValue and BaseClassDiscriminatorValueInternal.
        /// </summary>
        private object discriminatorDefault;
        /// <summary>
        /// Backs DerivedClassDiscriminatorValue and DerivedClassDiscriminatorValueInternal.
        /// </summary>
        private object discriminatorCode;
        private Class derivedType;
        private Class baseClass;
        private Property discriminatorProperty;
        private Class inheritanceDefault;
        /// <summary>
        /// Read directly by CheckInheritance, so it must be set before that check runs.
        /// </summary>
        private ContextModel contextModel;

        public Inheritance()
        {
            discriminatorDefault = null;
            discriminatorCode = null;
        }

        /// <summary>
        /// Always throws rather than collecting messages. The loop rejects the same instance when
        /// it is already in the model, so this must run before the inheritance is added. It also
        /// rejects any other link with the same derived class, which keeps each class to one base
        /// class.
        /// </summary>
        public static void CheckAddInheritance(ContextModel model, Inheritance inheritance)
        {
            if (inheritance.BaseClass == null)
            {
                throw new InvalidOperationException("Invalid inheritance '" + inheritance.Name + "'. A base class must be specified.");
            }
            if (inheritance.DerivedClass == null)
            {
                throw new InvalidOperationException("Invalid inheritance '" + inheritance.Name + "'. A derived class must be specified.");
            }
            
            foreach (Inheritance item in model.Inheritances)
            {
                if (item == inheritance)
                {
                    throw new InvalidOperationException("Invalid inheritance '" + inheritance.Name + "'. The inheritance already exists.");
                }
                if (item.DerivedClass == inheritance.DerivedClass)
                {
                    throw new InvalidOperationException("Invalid inheritance '" + inheritance.Name + "'. The class can have only one base class.");
                }
            }
            
        }
        
        /// <summary>
        /// Each failing check either throws InvalidOperationException at once or appends its
        /// message, depending on throwException.
        /// </summary>
        public List<string> CheckInheritance(bool throwException)
        {
            List<string> warnings = new List<string>();
            if (this.BaseClass == null)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid inheritance '" + this.Name + "'. A base class must be specified.");
                }
                else
                {
                    warnings.Add("Invalid inheritance '" + this.Name + "'. A base class must be specified.");
                }
            }
            if (this.DerivedClass == null)
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid inheritance '" + this.Name + "'. A derived class must be specified.");
                }
                else
                {
                    warnings.Add("Invalid inheritance '" + this.Name + "'. A derived class must be specified.");
                }
            }

            // Every later check dereferences both classes, so with either one missing only the
            // messages above are returned.
            if (this.BaseClass == null || this.DerivedClass == null)
            {
                return warnings;
            }

            // A sealed base is reported, and when messages are being collected the remaining
            // checks still run.
            if (this.BaseClass.InheritanceModifier == ClassInheritanceModifier.Sealed)
            {
                if (throwException)
                {
                    throw new InvalidOperationException(string.Format("'{0}': cannot derive from sealed type '{1}'.", DerivedClass.Name, BaseClass.Name));
                }
                else
                {
                    warnings.Add(string.Format("'{0}': cannot derive from sealed type '{1}'.", DerivedClass.Name, BaseClass.Name));
                }
            }

            // Only the pairing of an internal base with a public derived class is reported; every
            // other access pairing passes.
            if (BaseClass.Access == ClassAccess.Internal && DerivedClass.Access == ClassAccess.Public)
            {
                if (throwException)
                {
                    throw new InvalidOperationException(string.Format("Inconsistent accessibility: base class '{0}' is less accessible than class '{1}'.", BaseClass.Name, DerivedClass.Name));
                }
                else
                {
                    warnings.Add(string.Format("Inconsistent accessibility: base class '{0}' is less accessible than class '{1}'.", BaseClass.Name, DerivedClass.Name));
                }
            }
            
            // A derived class may not declare its own primary key. Each primary key property found
            // adds a separate message.
            foreach (Property property in DerivedClass.Properties)
            {
                if (property.PrimaryKey)
                {
                    if (throwException)
                    {
                        throw new InvalidOperationException(string.Format("Invalid inheritance '{0}'. The type element '{1}' is a subtype and cannot contain the primary key column '{2}'.", Name, DerivedClass.Name, property.Name));
                    }
                    else
                    {
                        warnings.Add(string.Format("Invalid inheritance '{0}'. The type element '{1}' is a subtype and cannot contain the primary key column '{2}'.", Name, DerivedClass.Name, property.Name));
                    }
                }
            }
            
            // Skips this instance, which is expected to be in the model already, unlike in
            // CheckAddInheritance. contextModel must be set, or this loop fails with a null
            // reference.
            foreach (Inheritance item in contextModel.Inheritances)
            {
                if (item != this && item.DerivedClass == this.DerivedClass)
                {
                    if (throwException)
                    {
                        throw new InvalidOperationException("Invalid inheritance '" + this.Name + "'. The class can have only one base class.");
                    }
                    else
                    {
                        warnings.Add("Invalid inheritance '" + this.Name + "'. The class can have only one base class.");
                    }
                }
            }

            // Values are compared with Equals, so values of different runtime types, such as the
            // string "1" and the integer 1, are not treated as equal here.
            if (BaseClassDiscriminatorValue != null && DerivedClassDiscriminatorValue != null && DerivedClassDiscriminatorValue.Equals(BaseClassDiscriminatorValue))
            {
                if (throwException)
                {
                    throw new InvalidOperationException("Invalid inheritance '" + Name + "'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");
                }
                else
                {
                    warnings.Add("Invalid inheritance '" + Name + "'. Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");
                }
            }

            // The conversion check runs only when the discriminator property has a non-empty type
            // name that Type.GetType resolves; otherwise the values are accepted without it.
            if (this.BaseClassDiscriminatorValue != null || this.DerivedClassDiscriminatorValue != null)
            {
                if (this.discriminatorProperty != null)
                {
                    if (this.discriminatorProperty.Type != null && this.discriminatorProperty.Type != string.Empty)
                    {
                        // Type.GetType without an assembly name searches only the calling assembly
                        // and the core library, so a name it cannot find leaves type null and
                        // skips the check.
                        Type type = Type.GetType(this.discriminatorProperty.Type);
                        if (type != null)
                        {
                            if (this.BaseClassDiscriminatorValue != null && !TryConvertObject(this.BaseClassDiscriminatorValue, type))
                            {
                                if (throwException)
                                {
                                    throw new InvalidOperationException(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, this.BaseClassDiscriminatorValue, discriminatorProperty.Name));
                                }
                                else
                                {
                                    warnings.Add(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, this.BaseClassDiscriminatorValue, discriminatorProperty.Name));
                                }
                            }
                            if (this.DerivedClassDiscriminatorValue != null && !TryConvertObject(this.DerivedClassDiscriminatorValue, type))
                            {
                                if (throwException)
                                {
                                    throw new InvalidOperationException(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, this.DerivedClassDiscriminatorValue, discriminatorProperty.Name));
                                }
                                else
                                {
                                    warnings.Add(string.Format("Invalid inheritance '{0}'. Value '{1}' is not valid for property '{2}' in inheritance relation.", Name, this.DerivedClassDiscriminatorValue, discriminatorProperty.Name));
                                }
                            }
                        }
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// Never throws. It reads the baseClass and derivedType fields directly in the name-hiding
        /// loop, so both classes must be set before it is called.
        /// </summary>
        public List<string> GetWarnings()
        {
            List<string> warnings = new List<string>();

            if (InheritanceDefault == null)
            {
                warnings.Add(string.Format("Invalid inheritance '{0}'. Value for property Inheritance Default cannot be empty.", Name));
            }

            if (DiscriminatorProperty == null)
            {
                warnings.Add(string.Format("Invalid inheritance '{0}'. Value for property Discriminator Property cannot be empty.", Name));
            }
            else
            {
                // Only the twelve listed type names are accepted as discriminator types. Any other
                // name, such as System.Double, adds a message naming the property, its class and
                // its type.
                if ((DiscriminatorProperty.Type !=  "System.Boolean") &&
                    (DiscriminatorProperty.Type !=  "System.Byte") && 
                    (DiscriminatorProperty.Type !=  "System.Char") && 
                    (DiscriminatorProperty.Type !=  "System.Int16") && 
                    (DiscriminatorProperty.Type !=  "System.Int32") && 
                    (DiscriminatorProperty.Type !=  "System.Int64") && 
                    (DiscriminatorProperty.Type !=  "System.SByte") && 
                    (DiscriminatorProperty.Type !=  "System.String") &&
                    (DiscriminatorProperty.Type !=  "System.Data.Linq.Binary") && 
                    (DiscriminatorProperty.Type !=  "System.UInt16") && 
                    (DiscriminatorProperty.Type !=  "System.UInt32") && 
                    (DiscriminatorProperty.Type !=  "System.UInt64"))
                {
                    warnings.Add(string.Format("Invalid inheritance '{0}'. The Column element '{1}' of the Type element '{2}' cannot be used as a discriminator because its Type is '{3}'.", 
                        Name, DiscriminatorProperty.Name, DiscriminatorProperty.ParentClass.Name, DiscriminatorProperty.Type));
                }
            }
            
            // Each base and derived property pair with the same name adds one message, so a
            // derived class that repeats two base property names yields two messages.
            foreach (Property baseProperty in baseClass.Properties)
            {
                foreach (Property derivedProperty in derivedType.Properties)
                {
                    if (baseProperty.Name == derivedProperty.Name)
                    {
                        warnings.Add(string.Format("'{0}.{1}' hides inherited member '{2}.{3}'. Use another name.", derivedType.Name, derivedProperty.Name, baseClass.Name, baseProperty.Name)); 
                    }
                }
            }

            return warnings;
        }

        /// <summary>
        /// Reports whether Convert.ChangeType accepts the value for the target type and discards
        /// the converted result. Any exception means false, so for Int32 the string "42" passes and
        /// "abc" does not.
        /// </summary>
        private bool TryConvertObject(object val ,Type destinationType)
        {
            try
            {
                Convert.ChangeType(val, destinationType);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Changes discriminator characteristics.
        /// </summary>
        /// <param name="inheritance"></param>
        public static void SyncInheritance(Inheritance inheritance)
        {
            // Walks up through BaseInheritance links to the topmost inheritance, whose base class
            // has no base of its own, and copies the given link's discriminator property, base
            // class value and default onto it. The walk stops only at such a class, so the chain
            // must not loop.
            Inheritance rootInheritance = inheritance.BaseClass.BaseInheritance;
            if (rootInheritance != null)
            {
                while (true)
                {
                    if (rootInheritance.BaseClass.BaseInheritance == null)
                    {
                        // The discriminator property is set before the base value, so the value
                        // setter checks convertibility against the new property type. A value that
                        // fails there, or that equals the root's derived value, throws out of the
                        // sync.
                        rootInheritance.DiscriminatorProperty = inheritance.DiscriminatorProperty;
                        rootInheritance.BaseClassDiscriminatorValue = inheritance.BaseClassDiscriminatorValue;
                        rootInheritance.InheritanceDefault = inheritance.InheritanceDefault;
                        break;
                    }
                    else
                        rootInheritance = rootInheritance.BaseClass.BaseInheritance;

                }
            }
            else
                rootInheritance = inheritance; //inheritance.BaseClass.BaseInheritance == null

            // Pushes the root's three shared settings down to every inheritance found below the
            // root's base class. For A, with B derived from A and C derived from B, syncing the
            // B_C link first updates A_B, then each link found below A. Derived class values stay
            // per link and are not copied.
            List<Inheritance> list = GetChildInheritances(rootInheritance.BaseClass);
            foreach (Inheritance inh in list)
            {
                inh.DiscriminatorProperty = rootInheritance.DiscriminatorProperty;
                inh.BaseClassDiscriminatorValue = rootInheritance.BaseClassDiscriminatorValue;
                inh.InheritanceDefault = rootInheritance.InheritanceDefault;
            }
        }

        /// <summary>
        /// Gets all classes participating in this and related inheritances.
        /// </summary>
        /// <returns></returns>
        public List<Class> GetAllClassesInChain()
        {
            List<Class> list = new List<Class>();
            // Uses the same upward walk as SyncInheritance to find the topmost inheritance, but
            // changes nothing.
            Inheritance rootInheritance = BaseClass.BaseInheritance;
            if (rootInheritance != null)
            {
                while (true)
                {
                    if (rootInheritance.BaseClass.BaseInheritance == null)
                    {
                        break;
                    }
                    else
                        rootInheritance = rootInheritance.BaseClass.BaseInheritance;

                }
            }
            else
                rootInheritance = this; //inheritance.BaseClass.BaseInheritance == null

            // The list starts with the root's base and derived classes, then adds the classes of
            // each descendant link in GetChildInheritances order. The Contains checks keep a class
            // that is already listed from being added again.
            if (rootInheritance.BaseClass != null)
            {
                list.Add(rootInheritance.BaseClass);
            }
            if (rootInheritance.DerivedClass != null)
            {
                list.Add(rootInheritance.DerivedClass);
            }
            List<Inheritance> childInheritances = GetChildInheritances(rootInheritance.BaseClass);
            foreach (Inheritance child in childInheritances)
            {
                if (child.BaseClass != null && !list.Contains(child.BaseClass))
                {
                    list.Add(child.BaseClass);
                }
                if (rootInheritance.DerivedClass != null && !list.Contains(child.DerivedClass))
                {
                    list.Add(child.DerivedClass);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets all inheritance tabs for child classes.
        /// </summary>
        /// <param name="baseClass">Base class to find its inheritances.</param>
        /// <returns></returns>
        public static List<Inheritance> GetChildInheritances(Class baseClass)
        {
            // Collects the direct links of the class first, then recurses into each derived class
            // in turn. For A with links to B and C, and B with a link to D, the result is A_B,
            // A_C, B_D. A class hierarchy that loops would recurse without end.
            List<Inheritance> list = new List<Inheritance>();
            list.AddRange(baseClass.DerivedInheritances);

            foreach (Inheritance inheritance in baseClass.DerivedInheritances)
            {
                list.AddRange(GetChildInheritances(inheritance.DerivedClass));
            }

            return list;
        }

        /// <summary>
        /// Gets or sets the discriminator value for BaseClass.
        /// </summary>
        /// <value>The base class discriminator value.</value>
        [DisplayName("Base Class Discriminator Value")]
        [TypeConverter(typeof(TypeConverter))]
        [Description("Discriminator property value that specifies the base class type.")]
        [Category("Inheritance Discriminator")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public object BaseClassDiscriminatorValue
        {
            get { return discriminatorDefault; }
            set
            {
                // An empty string is stored as null, so clearing the text clears the value.
                if (string.Empty.Equals(value))
                {
                    value = null;
                }

                // != on object compares references, so assigning an equal but separately boxed
                // value still counts as a change and runs the checks and notifications again.
                if (discriminatorDefault != value)
                {
                    // Null skips validation entirely. A non-null value must differ from the
                    // derived value and convert to the discriminator property's type. Because the
                    // assignment comes after these checks, a failing value leaves the field
                    // unchanged.
                    if (value != null)
                    {
                        if (DerivedClassDiscriminatorValue != null && value.Equals(DerivedClassDiscriminatorValue))
                        {
                            throw new InvalidOperationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value."); 
                        }
                        if (this.discriminatorProperty != null)
                        {
                            if (this.discriminatorProperty.Type != null && this.discriminatorProperty.Type != string.Empty)
                            {
                                Type type = Type.GetType(this.discriminatorProperty.Type);
                                if (type != null && value != null)
                                {
                                    try
                                    {
                                        Convert.ChangeType(value, type); 
                                    }
                                    catch
                                    {
                                        throw new InvalidOperationException(string.Format("Value '{0}' is not valid for property '{1}' in inheritance relation.", value, discriminatorProperty.Name));
                                    }
                                }
                            }
                        }
                    }
                    SendPropertyChanging("BaseClassDiscriminatorValue");
                    discriminatorDefault = value;
                    SendPropertyChanged("BaseClassDiscriminatorValue");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the discriminator value for DerivedClass.
        /// </summary>
        /// <value>The derived class discriminator value.</value>
        [TypeConverter(typeof(TypeConverter))]
        [DisplayName("Derived Class Discriminator Value")]
        [Description("Discriminator property value used to specify the derived class type.")]
        [Category("Inheritance Default")]
        [Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
        public object DerivedClassDiscriminatorValue
        {
            get { return discriminatorCode; }
            set 
            {
                // Mirrors the base value setter: an empty string becomes null, and the same
                // reference comparison decides whether anything happens.
                if (string.Empty.Equals(value))
                {
                    value = null;
                }

                if (discriminatorCode != value)
                {
                    // A non-null value must differ from the base value and convert to the
                    // discriminator type before the field changes and notifications fire; null is
                    // stored without checks.
                    if (value != null)
                    {
                        if (BaseClassDiscriminatorValue != null && value.Equals(BaseClassDiscriminatorValue))
                        {
                            throw new InvalidOperationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value."); 
                        }
                        if (this.discriminatorProperty != null)
                        {
                            if (this.discriminatorProperty.Type != null && this.discriminatorProperty.Type != string.Empty)
                            {
                                Type type = Type.GetType(this.discriminatorProperty.Type);
                                if (type != null)
                                {
                                    try
                                    {
                                        Convert.ChangeType(value, type); 
                                    }
                                    catch
                                    {
                                        throw new InvalidOperationException(string.Format("Value '{0}' is not valid for property '{1}' in inheritance relation.", value, discriminatorProperty.Name));
                                    }
                                }
                            }
                        }
                    }
                    SendPropertyChanging("DerivedClassDiscriminatorValue");
                    discriminatorCode = value;
                    SendPropertyChanged("DerivedClassDiscriminatorValue");
                }
            }
        }
        
        /// <summary>
        /// Writes the same field as DerivedClassDiscriminatorValue, with no empty-string
        /// conversion, no checks and no change notification.
        /// </summary>
        [Browsable(false)]
        public object DerivedClassDiscriminatorValueInternal
        {
            get { return discriminatorCode; }
            set 
            {
                discriminatorCode = value;
            }
        }

        /// <summary>
        /// Writes the same field as BaseClassDiscriminatorValue, with no empty-string conversion,
        /// no checks and no change notification.
        /// </summary>
        [Browsable(false)]
        public object BaseClassDiscriminatorValueInternal
        {
            get { return discriminatorDefault; }
            set
            {
                discriminatorDefault = value;
            }
        }

        /// <summary>
        /// Gets or sets the derived class.
        /// </summary>
        /// <value>The Derived type element.</value>
        [Category("Inheritance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [DisplayName("Derived Class Property")]
        [ReadOnly(true)]
        [Description("Derived class.")]
        [TypeConverter(typeof(StringConverter))]
        public Class DerivedClass
        {
            get { return derivedType; }
            set
            {
                // Notifications fire only when a different class reference is assigned; the same
                // holds for BaseClass, DiscriminatorProperty and InheritanceDefault.
                if (derivedType != value)
                {
                    SendPropertyChanging("DerivedClass");
                    derivedType = value;
                    SendPropertyChanged("DerivedClass");
                }
            }
        }

        /// <summary>
        /// Gets or sets the base class.
        /// </summary>
        /// <value>The base type element.</value>
        [DisplayName("Base Class Property")]
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("Inheritance")]
        [Description( "Base class.")]
		[RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(StringConverter))]
        public Class BaseClass
        {
            get { return baseClass; }
            set
            {
                if (baseClass != value)
                {
                    SendPropertyChanging("BaseClass");
                    baseClass = value;
                    SendPropertyChanged("BaseClass");
                }
            }
        }

        /// <summary>
        /// Gets or sets the discriminator property.
        /// </summary>
        /// <value>The column element.</value>
        [DisplayName("Discriminator Property")]
        [Description("Member Property that represents the column in the database that is used to discriminate between entities.")]
        [Category("Inheritance Default")]
		[RefreshProperties(RefreshProperties.Repaint)]
        [ReadOnly(true)]
        [Browsable(true)]
        [TypeConverter(typeof(StringConverter))]
        public Property DiscriminatorProperty
        {
            get
            {
                return discriminatorProperty;
            }
            set
            {
                if (discriminatorProperty != value)
                {
                    SendPropertyChanging("DiscriminatorProperty");
                    discriminatorProperty = value;
                    SendPropertyChanged("DiscriminatorProperty");
                }
            }
        }

        /// <summary>
        /// Gets or sets the inheritance default.
        /// </summary>
        /// <value>The inheritance default element.</value>
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(StringConverter))]
        [DisplayName("Inheritance Default")]
        [Description("A type in an inheritance hierarchy that is used when loading rows that do not match on any defined inheritance codes.")]
        [Category("Inheritance Default")]
		[RefreshProperties(RefreshProperties.Repaint)]
        public Class InheritanceDefault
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

        /// <summary>
        /// The Name property indentifies the inheritance. 
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get 
            {
                // Built on each read from the two class names, so Animal and Dog give Animal_Dog.
                // With either class missing it is the empty string, which is why the messages for
                // a missing class show an empty name.
                if ((BaseClass != null) && (DerivedClass != null))
                {
                    return BaseClass.Name + "_" + DerivedClass.Name;
                }

                return "";
            }

            // Any assigned value is discarded, so an inheritance cannot be renamed apart from its
            // classes.
            set
            {
            }
        }

        /// <summary>
        /// Must be set before CheckInheritance runs, because that method iterates its Inheritances.
        /// </summary>
        [Browsable(false)]
        internal ContextModel ContextModel
        {
            get { return contextModel; }
            set { contextModel = value; }
        }
    }
}
