/*
 * Describes one entity class of a data-access model: its source table and schema, inheritance
 * discriminator, behavior flags, concurrency and key-generator properties, and extra join tables.
 * Each settable property first compares the new value with the stored one. Only on a change does
 * it raise SendPropertyChanging, store the value, then raise SendPropertyChanged, so listeners
 * always see a before/after pair. The column queries walk Properties and have each
 * DataAccessProperty append its columns to one shared list, then add inheritance columns chosen by
 * the root class's inheritance type. The table-name and discriminator helpers build names through
 * NamesValidator with rules read from Model settings, so they need Model to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;
using EntityDeveloper.Serialization;
using EntityDeveloper.Drawing;
using EntityDeveloper.IO;
using EntityDeveloper.Collections;

namespace EntityDeveloper.DataAccess
{
	[KnownType(typeof(VerifyGenerator))]
	[KnownType(typeof(GuidGenerator))]
	[KnownType(typeof(Devart.ObjectModel.ObservableCollection<DataAccessJoinTable>))]
	[KnownType(typeof(AutoIncrementGenerator))]
	[DataContract(IsReference = true)]
	[KnownType(typeof(DataAccessType))]
	[KnownType(typeof(IncrementalGuidGenerator))]
	[KnownType(typeof(DefaultGenerator))]
	[KnownType(typeof(HighLowGenerator))]
	public class DataAccessClass : Class
	{
		//<DataContractGenerator>
		[DataMember]
		private Devart.ObjectModel.ObservableCollection<DataAccessJoinTable> gl;
		[DataMember]
		private string b;
		[DataMember]
		private string c;
		[DataMember]
		private string d;
		[DataMember]
		private DataAccessDiscriminator e;
		[DataMember]
		private DataAccessConcurrencyMode f;
		[DataMember]
		private DataAccessProperty g;
		[DataMember]
		private DataAccessProperty h;
		[DataMember]
		private bool i;
		[DataMember]
		private bool j;
		[DataMember]
		private bool? k;
		[DataMember]
		private DataAccessCacheStrategy l;
		[DataMember]
		private DataAccessKind m;
		//</DataContractGenerator>
		
		public DataAccessClass()
		{
			// The discriminator is created with this class as its owner; GetAllColumns later reads
			// its Column for table-per-hierarchy roots.
			e = new DataAccessDiscriminator(this);
			c = "";
			b = "";
			f = DataAccessConcurrencyMode.Default;
			gl = new Devart.ObjectModel.ObservableCollection<DataAccessJoinTable>();
			// Subscribing here lets removals from JoinTables clear JoinTable references on
			// properties; JoinTables has no setter, so callers edit this same collection rather
			// than replace it.
			gl.CollectionChanged += new Devart.ObjectModel.NotifyCollectionChangedEventHandler(this.OnJoinTablesCollectionChanged);
		}
		
		#region Properties

		public override string Name
		{
			get { return base.Name; }
			set
			{
				// Assigning the current name does nothing; otherwise the value is split by
				// ParseClassName and only its name part becomes base.Name.
				if (value != Name)
				{
					string name, ns, table;
					EntityDeveloper.BaseClass.ParseClassName(value, out name, out ns, out table);
					base.Name = name;
					// The namespace is overwritten only when the parsed value carried one, so a
					// bare name keeps the existing Namespace.
					if (!string.IsNullOrEmpty(ns))
					{
						base.Namespace = ns;
					}
				}
			}
		}

		[CategoryAttribute("Code Generation")]
		[DescriptionAttribute("Specifies the visibility level of the class.")]
		[DisplayName("Modifier")]
		[DefaultValue(ClassAccess.Public)]
        public ClassAccess Modifier
		{
			get { return base.Access; }
			set { base.Access = value; }
		}
		
		[CategoryAttribute("Source")]
		[DescriptionAttribute("Name of the database table.")]
		[DisplayName("Table")]
		public string Table
		{
			get { return c; }
			set
			{
				// Null is stored as an empty string, which GetUsedTableName treats as not set and
				// replaces with a name derived from the class name.
				if (value == null)
				{
					value = "";
				}
				if (c != value)
				{
					SendPropertyChanging("Table");
					c = value;
					SendPropertyChanged("Table");
				}
			}
		}
		
		[CategoryAttribute("Inheritance")]
		[DescriptionAttribute("A value that distiguishes individual subclasses")]
		[DisplayName("Discriminator Value")]
		[TypeConverter(typeof(InheritanceStringConverter))]
		[DefaultValue(null)]
		public string DiscriminatorValue
		{
			get { return d; }
			set
			{
				// Unlike Table and Schema, null is kept as is here, matching DefaultValue(null).
				if (value != d)
				{
					SendPropertyChanging("DiscriminatorValue");
					d = value;
					SendPropertyChanged("DiscriminatorValue");
				}
			}
		}
		
		[DescriptionAttribute("A column or formula used to distiguish individual subclasses")]
        [CategoryAttribute("Inheritance")]
		[DisplayName("Discriminator")]
		[TypeConverter(typeof(DiscriminatorConverter))]
		[MergableProperty(false)]
		public DataAccessDiscriminator Discriminator
		{
			get { return e; }
			private set { e = value; }
		}
		
		[CategoryAttribute("Source")]
		[DescriptionAttribute("Schema of the database table.")]
		[DisplayName("Schema")]
		public string Schema
		{
			get { return b; }
			set
			{
				// Same null-to-empty rule as Table, so a cleared schema is stored as an empty
				// string.
				if (value == null)
				{
					value = "";
				}
				if (value != b)
				{
					SendPropertyChanging("Schema");
					b = value;
					SendPropertyChanged("Schema");
				}
			}
		}
		
		[DescriptionAttribute("Specifies that the orphaned records of the current entity type should be deleted.")]
		[CategoryAttribute("Behavior")]
		[DisplayName("Delete Orphans")]
		[DefaultValue(false)]
		public bool DeleteOrphans
		{
			get { return i; }
			set
			{
				if (value != i)
				{
					SendPropertyChanging("DeleteOrphans");
					i = value;
					SendPropertyChanged("DeleteOrphans");
				}
			}
		}
		
		[CategoryAttribute("Behavior")]
		[DescriptionAttribute("Specifies whether the CreateUpdateDDLScript(null) and CreateDDLScript() methods should look for changes in the current entities defenition. This property does not influence the behaviour of Update Database From Model or Generate Database Script From Model wizards.")]
        [DisplayName("Update Schema")]
		[DefaultValue(false)]
		public bool UpdateSchema
		{
			get { return j; }
			set
			{
				if (value != j)
				{
					SendPropertyChanging("UpdateSchema");
					j = value;
					SendPropertyChanged("UpdateSchema");
				}
			}
		}
		
		[DescriptionAttribute("Specifies that the entity will use cascade delete for relations created because of TPT inheritance or multi-table entity.")]
		[CategoryAttribute("Behavior")]
		[DisplayName("Cascade Delete")]
		[TypeConverter(typeof(NullableBoolConverter))]
		[DefaultValue(null)]
		public bool? CascadeDelete
		{
			get { return k; }
			set
			{
				// Lifted comparison on bool?: null, true and false are three distinct states, so
				// switching from null to false still raises change notifications.
				if (value != k)
				{
					SendPropertyChanging("CascadeDelete");
					k = value;
					SendPropertyChanged("CascadeDelete");
				}
			}
		}
		
		[DescriptionAttribute("Sets the cache strategy of the class.")]
		[CategoryAttribute("Behavior")]
		[DisplayName("Cache Strategy")]
		[DefaultValue(DataAccessCacheStrategy.Default)]
		public DataAccessCacheStrategy CacheStrategy
		{
			get { return l; }
			set
			{
				if (value != l)
				{
					SendPropertyChanging("CacheStrategy");
					l = value;
					SendPropertyChanged("CacheStrategy");
				}
			}
		}
		
		[DescriptionAttribute("Sets the data access kind of the class-.")]
		[CategoryAttribute("Behavior")]
		[DisplayName("Access Kind")]
		[DefaultValue(DataAccessKind.Default)]
		public DataAccessKind AccessKind
		{
			get { return m; }
			set
			{
				if (value != m)
				{
					SendPropertyChanging("AccessKind");
					m = value;
					SendPropertyChanged("AccessKind");
				}
			}
		}

		[DescriptionAttribute("Specifies the concurrency control mode.")]
		[CategoryAttribute("Behavior")]
		[DisplayName("Concurrency Mode")]
		[DefaultValue(DataAccessConcurrencyMode.Default)]
		public DataAccessConcurrencyMode ConcurrencyMode
		{
			get { return f; }
			set
			{
				if (value != f)
				{
					SendPropertyChanging("ConcurrencyMode");
					f = value;
					SendPropertyChanged("ConcurrencyMode");
				}
			}
		}
		
		[DescriptionAttribute("Additional tables joined to the main table of the class.")]
		[DisplayName("Join Tables")]
		[EditorAttribute(typeof(JoinTablesEditor), typeof(UITypeEditor))]
        [CategoryAttribute("Source")]
        [MergableProperty(false)]
		public Collection<DataAccessJoinTable> JoinTables
		{
			get { return gl; }
		}
		/// <summary>
		/// Follows the ComponentModel ShouldSerialize naming pattern: an empty JoinTables list is
		/// reported as not needing to be persisted.
		/// </summary>
		public bool ShouldSerializeJoinTables()
		{
			return JoinTables.Count > 0;
		}
		
		[Browsable(false)]
		public DataAccessProperty ConcurrencyProperty
		{
			get { return g; }
			set
			{
				if (value != g)
				{
					SendPropertyChanging("ConcurrencyProperty");
					g = value;
					SendPropertyChanged("ConcurrencyProperty");
				}
			}
		}
		
		[Browsable(false)]
		public DataAccessProperty KeyGeneratorProperty
		{
			get
			{
				// With no explicit key-generator property, this falls back to the first property
				// marked PrimaryKey, or null when there is none; the fallback is computed on each
				// read and not stored.
				if (h == null)
				{
					return (DataAccessProperty)Properties.FirstOrDefault(p => p.PrimaryKey);
				}
				return h;
			}
			set
			{
				if (value != h)
				{
					SendPropertyChanging("KeyGeneratorProperty");
					h = value;
					SendPropertyChanged("KeyGeneratorProperty");
				}
			}
		}

		#endregion

        [Browsable(false)]
        public ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                // A class without its own namespace takes the model's DefaultNamespace; the cast
                // assumes the owning model is a DataAccessContextModel. With no Model, the empty
                // Namespace is returned as is.
                if (string.IsNullOrEmpty(Namespace) && Model != null)
                {
                    return ((DataAccessContextModel)Model).DefaultNamespace;
                }
                return Namespace;
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            // Uses NamespaceUsed rather than Namespace, so the full name includes the model's
            // default namespace when the class has none.
            get { return EntityDeveloper.BaseClass.GetFullName(Name, NamespaceUsed, null); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassMethodMapping InsertMethodMapping
        {
            get { return insertMethodMapping; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassMethodMapping UpdateMethodMapping
        {
            get { return updateMethodMapping; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassMethodMapping DeleteMethodMapping
        {
            get { return deleteMethodMapping; }
        }
		
		public string GetDefaultTableName()
		{
			return GetDefaultTableName(Name);
		}
		
		public string GetDefaultTableName(string className)
		{
			// Dereferences Model.Settings, so it fails on a class that is not attached to a model.
			return NamesValidator.GetValidName(className, Model.Settings.ModelFirstSettings.DbObjectRules);
		}
		
		public string GetUsedTableName()
		{
			// Example: with Table empty on class Customer, the result is whatever NamesValidator
			// builds from "Customer" under DbObjectRules; with Table set to "CUST", "CUST" is
			// returned unchanged.
			if (string.IsNullOrEmpty(c))
			{
				return GetDefaultTableName();
			}
			return c;
		}

		public IList<DataAccessColumn> GetKeyColumns()
		{
			List<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns =
				new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
			GetKeyColumns(columns);
			
			// The mapping keys are dropped; only the columns are returned, in the order the key
			// properties appended them.
			return columns.ConvertAll(p => p.Value);
		}
		
		public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns)
		{
			// Every primary-key property receives the same key, built from a null sequence, as the
			// starting key for the columns it appends to the caller's list.
			PropertyMappingKey key = new PropertyMappingKey((IEnumerable<object>)null);
			foreach (DataAccessProperty p in Properties)
			{
				if (p.PrimaryKey)
				{
					p.GetColumns(key, columns);
				}
			}
		}
		
		public IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> GetAllColumns(bool onlyProperties)
		{
			List<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns =
				new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
			
			PropertyMappingKey key = new PropertyMappingKey((IEnumerable<object>)null);
			foreach (DataAccessProperty p in Properties)
			{
				p.GetColumns(key, columns);
			}
			
			// When onlyProperties is false, inheritance columns are added according to the root
			// class's inheritance type; any type other than the two handled below adds nothing.
			if (!onlyProperties)
			{
				switch (RootClass.InheritanceType)
				{
				case InheritanceType.TablePerHierarchy:
					// Only a hierarchy root that has subclasses contributes the discriminator
					// column, under the synthetic "[discriminator]" key. A subclass, or a root
					// with no subclasses, adds none.
					if (DerivedInheritances.Count > 0 && BaseInheritance == null)
					{
						PropertyMappingKey discriminatorKey = new PropertyMappingKey(null, "[discriminator]");
						columns.Add(new KeyValuePair<PropertyMappingKey, DataAccessColumn>(discriminatorKey, e.Column));
					}
					break;
				case InheritanceType.TablePerType:
					// In table-per-type, a derived class also gets the key columns that its base
					// inheritance supplies; the root has no base inheritance and adds nothing
					// here.
					DataAccessInheritance inheritance = (DataAccessInheritance)BaseInheritance;
					if (inheritance != null)
					{
						inheritance.GetKeyColumns(columns);
					}
					break;
				}
			}
			
			return columns;
		}

		internal string GetDiscriminatorColumnName()
		{
			// The discriminator column name is produced by model settings from this class's Name,
			// then normalized with DbObjectMemberRules, whereas table names use DbObjectRules.
			return NamesValidator.GetValidName(
					Model.Settings.ModelFirstSettings.GetTPHDiscriminatorColumnName(this.Name),
					Model.Settings.ModelFirstSettings.DbObjectMemberRules);
		}
		
		//Instance methods
		protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior)
		{
			return new DataAccessClassMethodMapping(this, behavior);
		}
		
		protected override Validator CreateValidator()
		{
			return new DataAccessEnumTypeValidator(this);
		}
		
		public Boolean AllowsJoin()
		{
			Inheritance inheritance = base.BaseInheritance;
			if (inheritance == null)
			{
				// For a root class, joins are allowed under table-per-hierarchy or when nothing
				// derives from it. Example: a table-per-type root with one derived class returns
				// false; the same root with no derived classes returns true.
				return base.InheritanceType == InheritanceType.TablePerHierarchy || base.DerivedInheritances.Count == 0;
			}
			// A derived class allows joins only when its own base inheritance is
			// table-per-hierarchy.
			return inheritance.Type == InheritanceType.TablePerHierarchy;
		}
		
		private void OnJoinTablesCollectionChanged(Object sender, Devart.ObjectModel.NotifyCollectionChangedEventArgs args)
		{
			// Only Remove notifications are acted on. Any property whose JoinTable was among the
			// removed items has it reset to null, so no property keeps pointing at a table that is
			// no longer in JoinTables.
			if (args.Action == Devart.ObjectModel.NotifyCollectionChangedAction.Remove)
			{
				foreach (DataAccessProperty property in Properties)
				{
					if (args.OldItems.Contains(property.JoinTable))
						property.JoinTable = null;
				}
			}

		}
	}
}
