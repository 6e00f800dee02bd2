/*
 * Models an entity class in a designer model: its entity-set name, inheritance modifier and type,
 * ID generators and three stored-procedure mappings. The mappings come from a factory that
 * subclasses supply, called from the constructor and again after deserialization. The entity set
 * is either an explicit value or an automatic one, which is rebuilt from the class name whenever
 * the name changes; a derived class always reports its base's set. Base, derived and association
 * links are not held by the class but found by scanning the owning Model's Inheritances and
 * Associations on each read. Two property-grid converters close the file: one gives display text
 * for the modifier, the other stops text editing of a derived class's entity set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using Devart.Common;

namespace EntityDeveloper
{
    using Devart.ObjectModel;

    #region Class

	[DataContract(IsReference = true)]
    public abstract class Class : BaseClass
    {
        /// <summary>
        /// GetDefaultShapeColor returns this; DefaultShapeColor below is the same RGB in the text
        /// form that DefaultValueAttribute turns into a Color.
        /// </summary>
        public static Color DefaultFillColor = Color.FromArgb(216, 228, 248);
        private const string DefaultShapeColor = "216, 228, 248";

        /// <summary>
        /// The three mappings are not data members; they are rebuilt in the constructor and in
        /// OnDeserialized rather than being read from the stream.
        /// </summary>
        protected ClassMethodMapping insertMethodMapping;

        protected ClassMethodMapping updateMethodMapping;

        protected ClassMethodMapping deleteMethodMapping;

        /// <summary>
        /// Fallback entity-set name derived from the class name, used whenever entitySet is empty;
        /// only the Name setter and ResetEntityEntitySetAuto assign it.
        /// </summary>
        string entitySetAuto;
        
        /// <summary>
        /// Entity set name to which the class is mapped.
        /// </summary>
        protected string entitySet;

        [DataMember]
        protected ClassInheritanceModifier inheritanceModifier;

        [DataMember]
        protected InheritanceType inheritanceType;

        [DataMember]
        protected ObservableCollection<IdGenerator> idGenerator;

        /// <summary>
        /// Runs from the base constructor, before a subclass constructor body, so implementations
        /// cannot rely on fields that a subclass constructor sets.
        /// </summary>
        protected abstract ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior);

        /// <summary>
        /// Initializes a new instance of the <see cref="Class"/> class.
        /// </summary>
		public Class()
        {
            // Empty rather than null, so the EntitySet getter's IsNullOrEmpty test falls through
            // to the automatic name.
            entitySet = string.Empty;
            entitySetAuto = string.Empty;

            inheritanceModifier = ClassInheritanceModifier.None;

            insertMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Insert);
            updateMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Update);
            deleteMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Delete);

            // New classes start as table-per-hierarchy.
            inheritanceType = InheritanceType.TPH;
            
            idGenerator = new ObservableCollection<IdGenerator>();
        }

        /// <summary>
        /// DataContract deserialization does not run the constructor, so the non-serialized mapping
        /// fields would stay null without this; fresh default mappings are created.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            insertMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Insert);
            updateMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Update);
            deleteMethodMapping = CreateClassMethodMapping(ClassMethodMappingBehavior.Delete);
        }

        #region Properties

        /// <summary>
        /// The shape color of item.
        /// </summary>
        [DefaultValue(typeof(Color), DefaultShapeColor)]
        public new Color ShapeColor
        {
            get { return base.ShapeColor; }
            set { base.ShapeColor = value; }
        }

        /// <summary>
        /// The item's inheritance modifier.
        /// </summary>
        [Category("Code Generation")]
        [DisplayName("Inheritance Modifier")]
        [Description("The item's inheritance modifier.")]
        [TypeConverter(typeof(ClassInheritanceModifierConverter))]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(ClassInheritanceModifier.None)]
        [Editor(typeof(ClassInheritanceModifierEditor), typeof(UITypeEditor))]
        public ClassInheritanceModifier InheritanceModifier
        {
            get { return inheritanceModifier; }
            set
            {
                // Assigning the same value raises no changing or changed notifications.
                if (inheritanceModifier != value)
                {
                    SendPropertyChanging("InheritanceModifier");
                    inheritanceModifier = value;
                    SendPropertyChanged("InheritanceModifier");
                }
            }
        }

        /// <summary>
        /// Name of the entity class.
        /// </summary>
        [Category("General")]
        [Description("Name of the entity class.")]
        [RefreshProperties(RefreshProperties.All)]
        public override string Name
        {
            get
			{
				return base.Name;
			}

			set
			{
                if (Name != value)
                {
                	// Only the parsed name part feeds the automatic entity set; schema and
                	// trimPrefix are discarded.
                	string schema;
                    string name;
                    string trimPrefix;
                    ParseClassName(value, out name, out schema, out trimPrefix);
					
					// Recomputed before base.Name changes; GetValidEntitySetName reads cls.Model,
					// so the class must already belong to a model. If the converted name is taken
					// by another class, numbered candidates such as "Orders1" and then "Orders2"
					// are tried.
					entitySetAuto = GetValidEntitySetName(this, name);
					
                    base.Name = value;
                }
            }
        }

        /// <summary>
        /// The EntitySet that contains instances of the class.
        /// </summary>
        [MergableProperty(false)]
        [DisplayName("Entity Set")]
        [Browsable(true)]
        [Category("General")]
        [Description("The EntitySet that contains instances of the class.")]
        [TypeConverter(typeof(EntitySetStringConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual string EntitySet
        {
            get
            {
                // Recursive, so any class in an inheritance chain returns the root's entity set;
                // an explicit value on a derived class is ignored.
                if (BaseClass != null)
                    return BaseClass.EntitySet;

                return string.IsNullOrEmpty(entitySet) ? entitySetAuto : entitySet;
            }
            set
            {
                // Does nothing on a derived class or when the value matches the current effective
                // name.
                if (EntitySet != value && BaseClass == null)
                {
                    // A name is accepted only if no other class uses it, it passes the identifier
                    // check and it is at most 120 characters. The error is picked in order: empty,
                    // then already used, otherwise the generic invalid message, which also covers
                    // a name that is too long.
                    if (!IsValidEntitySetName(this, value) || value.Length > 120)
                    {
                        if (string.IsNullOrEmpty(value))
                            throw new EDApplicationException(string.Format(EmptyPropertyValueException, "Entity Set"));
                        else if (IsEntitySetExists(value))
                            throw new EDApplicationException(string.Format(ItemExistsException, value));
                        else
                            throw new EDApplicationException(string.Format(InvalidPropertyValueException, "Entity Set"));
                    }

                    // Storing a value equal to the automatic name still makes it explicit, so
                    // later renames no longer change it.
                    SendPropertyChanging("EntitySet");
                    entitySet = value;
                    SendPropertyChanged("EntitySet");
                }
            }
        }

        /// <summary>
        /// Recomputes the automatic name from the current Name without raising notifications, for
        /// when other classes' names or the naming rules have changed.
        /// </summary>
        internal void ResetEntityEntitySetAuto()
        {
            string schema;
            string name;
            string trimPrefix;
            ParseClassName(Name, out name, out schema, out trimPrefix);
            entitySetAuto = GetValidEntitySetName(this, name);
        }

	    /// <summary>
	    /// Compares against every other class's effective EntitySet, which for a derived class is
	    /// its base's. A null or empty name is never reported as existing.
	    /// </summary>
	    public virtual bool IsEntitySetExists(string name)
        {
            if (!string.IsNullOrEmpty(name))
                foreach (Class item in Model.Classes)
                    if (item != this && name == item.EntitySet)
                        return true;
                        
            return false;
        }
	    
		public static string GetValidEntitySetName(Class cls, string entitySetName)
        {
		    // The naming rules from the model's database-first settings are applied once; the
		    // numeric suffix is appended to this converted base, not to the previous candidate.
		    entitySetName = NamesValidator.ConvertEntitySetName(entitySetName,
                                cls.Model.Settings.DatabaseFirstSettings.EntitySetRules);
            string name = entitySetName;
            
            if (cls != null)
            {
                int count = 1;
                while (!IsValidEntitySetName(cls, name))
                {
                    name = entitySetName + count;
                    count++;
                }    
            }
                     
			return name;
        }
        
	    internal static bool IsValidEntitySetName(Class targetClass, string name)
        {
            // A name used by another class is rejected before any identifier-syntax check.
            if (targetClass.IsEntitySetExists(name))
                return false;

            return NamesValidator.IsValidIdentifier(name);
        }

        [Browsable(false)]
        public string EntitySetInternal
        {
            // Only the explicitly set value; empty while the automatic name is in effect.
            get { return entitySet; }
        }

        [Browsable(false)]
        public InheritanceType InheritanceType
        {
            get { return inheritanceType; }
            // Unlike the other setters, this raises no change notifications.
            set
            {
                if (inheritanceType != value)
                {
                    inheritanceType = value;
                }
            }
        }

        /// <summary>
        /// An <see cref="IdGenerator">IdGenerator</see>.
        /// </summary>
        [Browsable(false)]
        public IdGenerator IdGenerator
        {
            // A single-generator view over the collection: the first element, or null when it is
            // empty.
            get { return idGenerator.FirstOrDefault(); }
            set
            {
                // Replaces the entire contents with exactly one entry; assigning null leaves one
                // null entry, which the getter reads back as null.
                if (IdGenerator != value)
                {
                    idGenerator.Clear();
                    idGenerator.Add(value);
                }
            }
        }

        [Browsable(false)]
        public Collection<IdGenerator> IdGeneratorCollection { get { return idGenerator; } }

        /// <summary>
        /// Properties of the class.
        /// </summary>
        [Description("Properties of the class.")]
        public Collection<Property> Properties
        {
            get { return properties; }
        }

        [Browsable(false)]
        public Collection<Association> ParentAssociations
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from it does
                // not change the model; with no Model it is empty.
                var result = new ObservableCollection<Association>();
                if (Model != null)
                    foreach (Association at in Model.Associations)
                        if (at.Child.RelationClass == this)
                            result.Add(at);
                return result;
            }
        }

        [Browsable(false)]
        public Collection<Association> ChildAssociations
        {
            get
            {
                // Associations in which this class is the parent end, the mirror of
                // ParentAssociations.
                var result = new ObservableCollection<Association>();
                if (Model != null)
                    foreach (Association at in Model.Associations)
                        if (at.Parent.RelationClass == this)
                            result.Add(at);
                return result;
            }
        }

        [Browsable(false)]
        public Class RootClass
        {
            get
            {
                // Climbs BaseInheritance links until none remains; a class with no base is its own
                // root. Each step rescans Model.Inheritances.
                Class cl = this;
                while (true)
                {
                    Inheritance ih = cl.BaseInheritance;
                    if (ih == null)
                        break;

                    cl = ih.BaseClass;
                }
                return cl;
            }
        }

        [Browsable(false)]
        public Inheritance BaseInheritance
        {
            get
            {
                // Returns the first inheritance whose derived class is this one, so at most one
                // base is reported.
                if (Model != null)
                    foreach (Inheritance at in Model.Inheritances)
                        if (at.DerivedClass == this)
                            return at;
                return null;
            }
        }

        [Browsable(false)]
        public Collection<Inheritance> DerivedInheritances
        {
            get
            {
                // Direct children only; DerivedClasses gives the full depth.
                var inheritances = new ObservableCollection<Inheritance>();
                if (Model != null)
                    foreach (Inheritance at in Model.Inheritances)
                        if (at.BaseClass == this)
                            inheritances.Add(at);
                return inheritances;
            }
        }

        [Browsable(false)]
        public Collection<Class> DerivedClasses
        {
            get
            {
                // Collects all descendants depth-first: for A with children B and C, where B has
                // child D, the list is B, D, C if the inheritances are stored in that order.
                var list = new ObservableCollection<Class>();
                if (Model != null)
                    FindDerivedClasses(this, list);
                return list;
            }
        }

        [Browsable(false)]
        public virtual bool IsAbstract
        {
            get { return InheritanceModifier == ClassInheritanceModifier.Abstract; }
        }

        private void FindDerivedClasses(Class baseClass, ObservableCollection<Class> list)
        {
            foreach (Inheritance at in Model.Inheritances)
            {
                // An inheritance from a class to itself is skipped so the recursion cannot loop on
                // it.
                if (at.BaseClass == baseClass && at.BaseClass != at.DerivedClass)
                {
                    list.Add(at.DerivedClass);
                    FindDerivedClasses(at.DerivedClass, list);
                }
            }
        }

        /// <summary>
        /// Each level inserts its properties at positions 0..n-1, ahead of what is already in the
        /// list, then recurses to its base. For C : B : A, calling with B gives [B1, B2]; A then
        /// inserts at 0 and 1, giving [A1, A2, B1, B2].
        /// </summary>
        private List<Property> GetBaseProperties(Class cls, List<Property> list)
        {
            if (list == null)
                list = new List<Property>();

            if (cls != null)
            {
                int i = 0;
                foreach (Property prop in cls.Properties)
                {
                    list.Insert(i, prop);
                    i++;
                }

                list = GetBaseProperties(cls.BaseClass, list);
                return list;
            }
            return list;
        }

        protected override Color GetDefaultShapeColor()
        {
            return DefaultFillColor;
        }

        [Browsable(false)]
        public List<Property> AllProperties
        {
            get
            {
                // The farthest base's properties come first and this class's own come last; for
                // C : B : A, the order is A, B, C.
                List<Property> props = GetBaseProperties(BaseClass, null);
                if(props == null)
                    props = new List<Property>();


                // Own properties are appended last, after everything inherited.
                foreach (Property prop in Properties)
                    props.Add(prop);
                return props;
            }
        }

        /// <summary>
        /// Stored procedure to use for inserting records.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Stored Procedure Mapping")]
        [Browsable(true)]
        [DisplayName("Insert")]
        [Description("Stored procedure to use for inserting records.")]
        [MergableProperty(false)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        public ClassMethodMapping InsertMethodMapping
        {
            get { return insertMethodMapping; }
        }

        /// <summary>
        /// Stored procedure to use for updating records.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Stored Procedure Mapping")]
        [Browsable(true)]
        [DisplayName("Update")]
        [Description("Stored procedure to use for updating records.")]
        [MergableProperty(false)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        public ClassMethodMapping UpdateMethodMapping
        {
            get { return updateMethodMapping; }
        }

        /// <summary>
        /// Stored procedure to use for deleting records.
        /// </summary>
        [Category("Stored Procedure Mapping")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Delete")]
        [Description("Stored procedure to use for deleting records.")]
        [MergableProperty(false)]
        [Editor(typeof(ClassBehaviorEditor), typeof(UITypeEditor))]
        public ClassMethodMapping DeleteMethodMapping
        {
            get { return deleteMethodMapping; }
        }
        
        [Browsable(false)]
        public IEnumerable<ClassMethodMapping> MethodMappings
        {
            // Always in Insert, Update, Delete order; a new array is made on each read.
            get { return new[] { InsertMethodMapping, UpdateMethodMapping, DeleteMethodMapping }; }
        }

        /// <summary>
        /// List of inherited properties.
        /// </summary>
        [Browsable(false)]
        public List<Property> BaseProperties
        {
            // As in AllProperties, the farthest base's properties come first.
            get { return GetBaseProperties(BaseClass, null); }
        }

        /// <summary>
        /// Inherited item.
        /// </summary>
        [Browsable(false)]
        public Class BaseClass
        {
            get
            {
                // The BaseInheritance getter, and so its scan of Model.Inheritances, runs twice
                // when a base exists.
                if (BaseInheritance != null)
                    return BaseInheritance.BaseClass;
                return null;
            }
        }

        #endregion Properties

        #region Methods

        internal override Property AddNewProperty()
        {
            // The model's factory creates the property and AddProperty attaches it to this class.
            Property prop = contextModel.CreateNewProperty();
            AddProperty(prop);
            return prop;
        }

        #endregion Methods
    }

    #region ClassInheritanceModifierConverter

    /// <summary>
    /// Gives the property grid display text for the modifier, showing None as "(None)".
    /// </summary>
    internal class ClassInheritanceModifierConverter : EnumConverter
    {
        public ClassInheritanceModifierConverter()
            : base(typeof(ClassInheritanceModifier))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value is cast straight to the enum; values outside the three named cases fall
            // back to EnumConverter's own text.
            switch ((ClassInheritanceModifier)value)
            {
                case ClassInheritanceModifier.None:
                    return "(None)";
                case ClassInheritanceModifier.Abstract:
                    return "Abstract";
                case ClassInheritanceModifier.Sealed:
                    return "Sealed";
                default:
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    #endregion

    #region EntitySetStringConverter

    internal class EntitySetStringConverter : StringConverter
    {
        public EntitySetStringConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // When the edited object is a derived class, converting from text is refused so the
            // grid shows its entity set as read-only, matching the setter, which ignores derived
            // classes. The instance is assumed to be a Class.
            if (context != null && context.Instance != null && ((Class)context.Instance).BaseClass != null)
                return false;

            return base.CanConvertFrom(context, sourceType);
        }
    }

    #endregion

    #endregion

}
