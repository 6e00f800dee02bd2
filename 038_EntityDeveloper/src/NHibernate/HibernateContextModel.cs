/*
 * Holds model-wide NHibernate defaults and acts as the factory for the model's classes,
 * properties, associations, inheritances, methods, parameters, complex types and enum types, each
 * created as its Hibernate-specific subtype. Some defaults live in private fields and raise change
 * notifications; others read and write the HibernateModelSettings object that CreateModelSettings
 * produces. The Remove overrides clear mapping references, filter links and many-to-many
 * components that would otherwise point at removed items. For complex types and classes this
 * cleanup runs before the base removal; for associations and inheritances it runs only after a
 * successful base removal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.Orm.Common;
using Devart.ObjectModel;

using System.Windows.Forms.Design;

namespace EntityDeveloper.NHibernate
{
	/// <summary>
	/// Represents a Hibernate context model.
	/// </summary>
	public class HibernateContextModel : ContextModel
	{
		
		#region Private Fields
		
		/// <summary>
		/// These fields hold defaults stored directly on the model. The string fields start as null
		/// because the constructor sets only the remaining ones.
		/// </summary>
		private string defaultSchema;
        private HibernateRelationCascade defaultCascade;
        private string defaultAssembly;
        private string defaultNamespace;            
        private HibernateAccessMode defaultAccess;
        private bool defaultLazy;
        private bool autoImport;
		private System.Collections.ObjectModel.Collection<HibernateFilterDef> filters;
		private System.Collections.ObjectModel.Collection<HibernateTypeDef> typeDefs;

		#endregion

		#region Constructors
		
		/// <summary>
		/// Creates a new instance of HibernateContextModel object in the default context.
		/// </summary>
		public HibernateContextModel()
		{          
			// Starting defaults are: auto-import and lazy loading on, Property access, no cascade,
			// the Hibernate model validator, and empty filter and type-def lists.
			autoImport = true;
            defaultLazy = true;
            Validator = new HibernateModelValidator(this);
            defaultAccess = HibernateAccessMode.Property;
		    defaultCascade = HibernateRelationCascade.None;
            filters = new ObservableCollection<HibernateFilterDef>();
			typeDefs = new ObservableCollection<HibernateTypeDef>();
		}
		
		#endregion

		#region Class overrides
		/// <summary>
		/// Both Add overrides refuse to add when Services.ExpressConditionValid rejects this model.
		/// They throw EDApplicationException before the base add runs, so nothing is added on
		/// failure.
		/// </summary>
		public override void AddClass(Class cls)
		{
			if (!Services.ExpressConditionValid(this))
			{
				throw new EDApplicationException(EntityDeveloperConstants.CantAddClassExpress);
			}

			base.AddClass(cls);
		}

		public override void AddMethod(Method method)
		{
			if (!Services.ExpressConditionValid(this))
			{
				throw new EDApplicationException(EntityDeveloperConstants.CantAddMethodExpress);
			}

			base.AddMethod(method);
		}
		
		#endregion
		
        /// <summary>
        /// Follows the System.ComponentModel ShouldSerialize&lt;PropertyName&gt; convention: the
        /// collection is serialized only when it holds at least one entry.
        /// </summary>
        public bool ShouldSerializeFilters()
        {
            return filters.Count > 0;
        }

		public bool ShouldSerializeTypeDefs()
		{
			return typeDefs.Count > 0;
		}
		
		[Category("General")]
		[DisplayName("Filters")]
		[Description("Filters of the model."), 
		MergableProperty(false), 
		Browsable(true), 
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		Editor(typeof(HibernateFilterDefCollectionEditor), typeof(UITypeEditor))]
		public System.Collections.ObjectModel.Collection<HibernateFilterDef> Filters
		{
			// The stored collection itself is returned, so callers add and remove entries
			// directly. RemoveFilterDef is the path that also clears references to a removed
			// definition.
			get { return filters; }
		}

        [Category("General")]		
        [DisplayName("Type Defs")]		
		[Description("TypeDefs of the model."), 
		MergableProperty(false), 
		Browsable(true), 
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		Editor(typeof(TypeDefsEditor), typeof(UITypeEditor))]
		public System.Collections.ObjectModel.Collection<HibernateTypeDef> TypeDefs
		{
			get { return typeDefs; }
		}
		

		#region LINQ to NHibernate DataContext properties
				
		/// <summary>
		/// Default schema for database tables.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Schema")]
		[Description("Default schema for database tables.")]
		public string DefaultSchema
		{
			get
			{
				return defaultSchema;
			}
			set
			{
				if (value != defaultSchema)
				{
					// Here and in the other field-backed setters, the notifications bracket the
					// assignment and are skipped entirely when the value is unchanged.
					this.SendPropertyChanging("DefaultSchema");
						defaultSchema = value;
					this.SendPropertyChanged("DefaultSchema");
				}
			}
		}

        /// <summary>
        /// Default cascade for associations.
        /// </summary>        
        [Category("Defaults")]
        [DisplayName("Default Cascade")]
        [Description("Default cascade for associations."),
        DefaultValue(HibernateRelationCascade.None),
	    TypeConverter(typeof(DefaultCascadeConverter))]
        public HibernateRelationCascade DefaultCascade
        {
            get
            {
                return defaultCascade;
            }
            set
            {
                if (value != defaultCascade)
                {
                    SendPropertyChanging("DefaultCascade");
                    defaultCascade = value;
                    SendPropertyChanged("DefaultCascade");
                }
            }
        }

         /// <summary>
        /// Specifies whether unqualified class names can be used in the query language.
        /// </summary>        
        [Category("General")]
        [DisplayName("Auto-Import")]
        [Description("Specifies whether unqualified class names can be used in the query language."),
		DefaultValue(true)]
        public bool AutoImport
        {
            get
            {
                return autoImport;
            }
            set
            {
                if (value != autoImport)
                {
                    SendPropertyChanging("AutoImport");
                        autoImport = value;
                    SendPropertyChanged("AutoImport");
                }
            }
        }

		/// <summary>
		/// Default assembly to assume for unqualified class names.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Assembly")]
		[Description("Default assembly to assume for unqualified class names.")]
		public string DefaultAssembly
		{
			get
			{
				return defaultAssembly;
			}
			set
			{
				if (value != defaultAssembly)
				{
					this.SendPropertyChanging("DefaultAssembly");
						defaultAssembly = value;
					this.SendPropertyChanged("DefaultAssembly");
				}
			}
		}

		/// <summary>
		/// Default namespace to assume for unqualified class names.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Namespace")]
		[Browsable(true)]
		[Description("Default namespace to assume for unqualified class names.")]
		public string DefaultNamespace
		{
			get
			{
				return defaultNamespace;
			}
			set
			{
				if (value != defaultNamespace)
				{
					// Null or empty clears the namespace. Any other value must pass
					// NamesValidator.IsValidIdentifier; otherwise EDApplicationException is thrown
					// before any notification, so the old value stays.
					if ((!NamesValidator.IsValidIdentifier(value, true)) &&
						(!string.IsNullOrEmpty(value)))
					{
                        throw new EDApplicationException(String.Format("The value for the property '{0}' is not valid.", "DefaultNamespace"));
					}

					this.SendPropertyChanging("DefaultNamespace");
						defaultNamespace = value;
					this.SendPropertyChanged("DefaultNamespace");
				}
			}
		}
		
		/// <summary>
		/// Default strategy used for accessing a property value.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Access")]
		[Description("Default strategy used for accessing a property value.")]
		[DefaultValue(HibernateAccessMode.Property)]
		[TypeConverter(typeof(AccessModeConverter))]
		public HibernateAccessMode DefaultAccess
		{
			get
			{
				return defaultAccess;
			}
			set
			{
				// Backfield is never kept as the model-wide default; it is stored as Property. If
				// Property is already the current value, no notification fires.
				if (value == HibernateAccessMode.Backfield)
				{
					value = HibernateAccessMode.Property;
				}

				if (value != defaultAccess)
				{
					this.SendPropertyChanging("DefaultAccess");
						defaultAccess = value;
					this.SendPropertyChanged("DefaultAccess");
				}
			}
		}
		
		/// <summary>
		/// Default strategy used for storing enum values in a database.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Enum Storage Mode")]
		[Description("Default strategy used for storing enum values in a database.")]
		[DefaultValue(HibernateEnumStorageMode.Integer)]
		public HibernateEnumStorageMode DefaultEnumStorageMode
		{
			// These setting-backed properties keep no state on the model; they read and write
			// HibernateModelSettings through Settings. The cast throws InvalidCastException if
			// Settings is another ModelSettings type; CreateModelSettings supplies this type.
			get
			{
				return ((HibernateModelSettings)Settings).DefaultEnumStorageMode;
			}
			set
			{
				((HibernateModelSettings)Settings).DefaultEnumStorageMode = value;
			}
		}
		
		/// <summary>
		/// Enables or disables lazy fetching.
		/// </summary>        
		[Category("Defaults")]
		[DisplayName("Default Lazy")]
		[Description("Enables or disables lazy fetching.")]
		[DefaultValue(true)]
		public bool DefaultLazy
		{
			get
			{
				return defaultLazy;
			}
			set
			{
				if (value != defaultLazy)
				{
					this.SendPropertyChanging("DefaultLazy");
						defaultLazy = value;
					this.SendPropertyChanged("DefaultLazy");
				}
			}
		}

        [Category("Defaults")]
        [DisplayName("Default Identity Generator")]
        [Description("The identity generation method to be used for identity properties that do not specify their own generator."),
        TypeConverter(typeof(GeneratorTypeConverter))
        ]
        public IdGenerator DefaultIdentityGenerator
        {
            get
            {                
                // Unlike the other setting-backed defaults, this one uses the base ModelSettings
                // member without a cast.
                return Settings.DefaultIdentityGenerator;
            }
            set
            {                
                Settings.DefaultIdentityGenerator = value;
            }
        }

        /// <summary>
        /// The generator is left out of serialization while it is an AssignedGenerator, so only
        /// other generators are written.
        /// </summary>
        public bool ShouldSerializeDefaultIdentityGenerator()
        {
            return !(Settings.DefaultIdentityGenerator is AssignedGenerator);
        }

        /// <summary>
        /// Default collection type used for the Many end of associations.
        /// </summary>        
        [Category("Defaults")]
        [DisplayName("Default Collection Type")]
        [Description("Default collection type used for the Many end of associations."),
        DefaultValue(HibernateCollectionType.Set),        
        TypeConverter(typeof(CollectionTypeConverter))]
        public HibernateCollectionType DefaultCollectionType
        {
            get
            {
                return ((HibernateModelSettings)Settings).DefaultCollectionType;
            }
            set
            {
                ((HibernateModelSettings)Settings).DefaultCollectionType = value;
            }
        }

        /// <summary>
        /// Default value of the generic property used for the Many end of associations.
        /// </summary>        
        [Category("Defaults")]
        [DisplayName("Default Collection Generic")]
        [Description("Default value of the generic property used for the Many end of associations."),
        DefaultValue(true)]
        public bool DefaultCollectionGeneric
        {
            get
            {
                return ((HibernateModelSettings)Settings).DefaultCollectionGeneric;
            }
            set
            {
                ((HibernateModelSettings)Settings).DefaultCollectionGeneric = value;
            }
        }

		/// <summary>
		/// Default length for generated string and binary database columns (Model First).
		/// </summary>
		[Category("Defaults")]
		[DisplayName("Default Length")]
		[Description("Default length for generated string and binary database columns (Model First).")]
		[DefaultValue(null)]
		public int? DefaultLength
		{
			get
			{
				return ((HibernateModelSettings)Settings).DefaultLength;
			}
			set
			{
				((HibernateModelSettings)Settings).DefaultLength = value;
			}
		}

		/// <summary>
		/// Default unicode used for database columns.
		/// </summary>
		[Category("Defaults")]
		[DisplayName("Default Unicode")]
		[Description("Default unicode used for database columns.")]
		[DefaultValue(false)]
		public bool DefaultUnicode
		{
			get
			{
				return ((HibernateModelSettings)Settings).DefaultUnicode;
			}
			set
			{
				((HibernateModelSettings)Settings).DefaultUnicode = value;
			}
		}

		/// <summary>
		/// Default precision used for database columns.
		/// </summary>
		[Category("Defaults")]
		[DisplayName("Default Precision")]
		[Description("Default precision used for database columns.")]
		[DefaultValue(null)]
		public int? DefaultPrecision
		{
			get
			{
				return ((HibernateModelSettings)Settings).DefaultPrecision;
			}
			set
			{
				((HibernateModelSettings)Settings).DefaultPrecision = value;
			}
		}

		/// <summary>
		/// Default scale used for database columns.
		/// </summary>
		[Category("Defaults")]
		[DisplayName("Default Scale")]
		[Description("Default scale used for database columns.")]
		[DefaultValue(null)]
		public int? DefaultScale
		{
			get
			{
				return ((HibernateModelSettings)Settings).DefaultScale;
			}
			set
			{
				((HibernateModelSettings)Settings).DefaultScale = value;
			}
		}

		#endregion

		#region ContextModel members

		[Description("Name of the model.")]
		public override string Name
		{
			get
			{
				// An empty stored name yields a derived one. Database "Sales" gives
				// GetValidIdentifier("Sales") + "Model", such as SalesModel when Sales is already
				// a valid identifier, while Database "Data" gives just "Model". A non-empty stored
				// name is returned as it was set.
				if(string.IsNullOrEmpty(base.Name))
				{
					if(Database != "Data")
					{
						return NamesValidator.GetValidIdentifier(Database) + "Model";
					}
					else
					{
						return "Model";
					}
				}
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		[Browsable(false)]
		public bool IsDefaultName
		{
			get
			{
				// True while the stored base name is null or empty, even though Name then returns
				// a derived, non-empty value.
				return string.IsNullOrEmpty(base.Name);
			}
		}

		/// <summary>
		/// Modifier is the browsable alias for Access, and both read and write the same base value.
		/// Access itself is hidden from property grids and editors.
		/// </summary>
		[Category("Code Generation")]
		[DefaultValue(ClassAccess.Public)]
		[DisplayName("Modifier")]
		[Description("Specifies the visibility level of the class.")]
		public new ClassAccess Modifier
		{
			get
			{
				return Access;
			}
			set
			{
				Access = value;
			}
		}

		public override bool UseMapableProperties
		{
			get
			{
				return true;
			}
		}

		//
		//Hide Access properties
		//
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		new public ClassAccess Access
		{
			get { return base.Access; }
			set { base.Access = value; }
		}

		public override Class CreateNewClass()
		{
		    // The factory methods build the Hibernate subtype, and most call IntitializeModel to
		    // attach this model. CreateNewProperty, CreateNewMethodParameter and
		    // CreateNewRelationProperty return objects without that call.
		    HibernateClass cls = new HibernateClass();
            cls.IntitializeModel(this);
            return cls;
		}

		public override Property CreateNewProperty()
		{
			return new HibernateProperty();
		}

		public override Association CreateNewAssociation()
		{
            // The default constructor already makes Parent a constrained One end. Both ends then
            // take the model's default collection type and generic flag, and Child is marked
            // inverse.
            HibernateAssociation association = new HibernateAssociation();
            association.IntitializeModel(this);
            ((HibernateRelationProperty)association.Parent).CollectionType = DefaultCollectionType;
            ((HibernateRelationProperty)association.Parent).Generic = DefaultCollectionGeneric;

            ((HibernateRelationProperty)association.Child).CollectionType = DefaultCollectionType;
            ((HibernateRelationProperty)association.Child).Generic = DefaultCollectionGeneric;
            ((HibernateRelationProperty)association.Child).Inverse = true;

            return association;
		}

		public HibernateRelationProperty CreateNewRelationProperty()
		{
            // Built with a null association and the same defaults as the Parent end of a new
            // association: One, Constrained, and the model's collection type and generic flag.
            return new HibernateRelationProperty(null)
            {
                Multiplicity = Multiplicity.One,
                Constrained = true,
                CollectionType = DefaultCollectionType,
                Generic = DefaultCollectionGeneric
            };
		}

		public override Inheritance CreateNewInheritance()
		{
            Inheritance inheritance = new HibernateInheritance();
            inheritance.IntitializeModel(this);
            return inheritance;
		}

		public override Method CreateNewMethod()
		{
			HibernateMethod newMethod = new HibernateMethod();

            newMethod.IntitializeModel(this);
					
			return newMethod;
		}

		public override MethodParameter CreateNewMethodParameter()
		{
			return new HibernateParameter();
		}

		public override ComplexType CreateNewComplexType()
		{
		    HibernateComplexType ct = new HibernateComplexType();
            ct.IntitializeModel(this);
            return ct;
		}

        public override EnumType CreateNewEnumType()
        {
			HibernateEnumType et = new HibernateEnumType();
            et.IntitializeModel(this);
            return et;
        }

        /// <summary>
        /// This is the settings object that the setting-backed default properties cast Settings to.
        /// </summary>
        public override ModelSettings CreateModelSettings()
        {
            return new HibernateModelSettings();
        }

		/// <summary>
		/// Removes the definition, then clears every class filter and relation-property filter that
		/// refers to it by reference. Returns true whether or not the definition was in the list.
		/// Each class is cast to HibernateClass, so every class in the model must be one.
		/// </summary>
		public bool RemoveFilterDef(HibernateFilterDef filterDef)
		{
			Filters.Remove(filterDef);

			foreach (HibernateClass cls in Classes)
			{
				if (cls.Filter != null && cls.Filter.FilterDef == filterDef)
				{
					cls.Filter = null;
				}

				// ToList takes a snapshot, so clearing a filter does not happen while iterating
				// the live relation-property collection.
				foreach (HibernateRelationProperty prop in cls.RelationProperties.ToList())
				{
					if (prop.Filter != null && prop.Filter.FilterDef == filterDef)
					{
						prop.Filter = null;
					}
				}
			}

			return true;
		}

		public bool RemoveTypeDef(HibernateTypeDef typeDef)
		{
			// Only removes the definition from the list and always returns true. Unlike
			// RemoveFilterDef, it clears no references elsewhere.
			TypeDefs.Remove(typeDef);
			return true;
		}

        public override bool RemoveComplexType(ComplexType complexType, bool splitProperties, bool removeMethods)
        {            
            // First unlinks any association that uses this complex type as its many-to-many
            // component. Then, for each property of the type that is itself a complex type, the
            // nested type's relation properties drop mapping references keyed by that property.
            // Only after this does the base removal run.
            foreach (HibernateAssociation assoc in Associations)
            {
                if (assoc.ManyToManyComponent == complexType)
                {
                    assoc.ManyToManyComponent = null;
                }
            }

            foreach (MapableProperty prop in complexType.Properties)
            {
                if (prop.IsComplexType)
                {
                    foreach (RelationProperty relProp in ((ComplexType)prop.Type).RelationProperties)
                    {
                        ((HibernateRelationProperty)(relProp)).RelationPropertyMapping.ClearRefs(prop);
                    }
                }
            }

            return base.RemoveComplexType(complexType, splitProperties, removeMethods);
        }

        public override bool RemoveClass(Class cls)
        {            
            // Applies the same nested-complex-type cleanup as RemoveComplexType to the class's
            // complex-type properties, before the base removal.
            foreach (MapableProperty prop in cls.Properties)
            {
                if (prop.IsComplexType)
                {
                    foreach (RelationProperty relProp in ((ComplexType)prop.Type).RelationProperties)
                    {
                        ((HibernateRelationProperty)(relProp)).RelationPropertyMapping.ClearRefs(prop);
                    }
                }
            }

            return base.RemoveClass(cls);
        }

        public override bool RemoveAssociation(Association association)
        {
            // Cleanup runs only if the base removal succeeded. It clears the columns and mapping
            // references of both ends, then this association's column references in the
            // many-to-many component.
            bool result = base.RemoveAssociation(association);

            if (result)
            {
                ((HibernateRelationProperty)association.Parent).ClearColumns();
                ((HibernateRelationProperty)association.Child).ClearColumns();
                ((HibernateRelationProperty)association.Parent).RelationPropertyMapping.ClearRefs();
                ((HibernateRelationProperty)association.Child).RelationPropertyMapping.ClearRefs();

                ((HibernateAssociation)association).ClearManuToManyComponentColumns();
            }

            return result;
        }

        public override bool RemoveInheritance(Inheritance inheritance)
        {
            // Inheritance columns are cleared only after the base removal succeeds, and the base
            // result is passed back unchanged.
            bool result = base.RemoveInheritance(inheritance);

            if (result)
            {
                ((HibernateInheritance)inheritance).ClearColumns();
            }

            return result;
        }

		public override string GetDefaultNamespace()
		{
			// Falls back to Name when no namespace is set, and Name is itself derived from
			// Database when no name is stored. For example, with no namespace or name and Database
			// "Sales", the result is the Sales-based model name.
			if(!string.IsNullOrEmpty(defaultNamespace))
			{
				return defaultNamespace;
			}

            return Name;
		}

		public override void SetDefaultNamespace(string newNamespace)
		{
			// Goes through the DefaultNamespace setter, so identifier validation and change
			// notifications apply, and an invalid value throws.
			DefaultNamespace = newNamespace;
		}

		public override void SetContextNamespace(string newNamespace)
		{
		}

		#endregion
	}
}
