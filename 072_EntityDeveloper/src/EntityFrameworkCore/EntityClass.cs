/*
 * Models one EF Core entity class in the designer: its table or raw SQL source, schema,
 * discriminator for table-per-hierarchy, join tables, triggers, concurrency property and SQL
 * Server temporal settings, all serialized through DataContract. Most setters compare before
 * writing and wrap the change in SendPropertyChanging and SendPropertyChanged, so assigning an
 * equal value raises no notification, and most string setters turn null into empty. A non-empty
 * Table hides RawSQLQuery, and an empty Table falls back to a name built from the class name. The
 * column helpers gather (mapping key, column) pairs from the properties and, for inheritance, add
 * the discriminator column or the base inheritance's key columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.Mapping;
using Devart.Common;
using Devart.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace EntityDeveloper.EntityFrameworkCore
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(ObservableCollection<EntityJoinTable>))]
	[KnownType(typeof(EntityDataType))]
    public partial class EntityClass : Class, IRawSQLQuery
    {
		/// <summary>
		/// Removing a join table from this collection clears it from every property that pointed at
		/// it; see _collectionChanged.
		/// </summary>
		[DataMember]
		private ObservableCollection<EntityJoinTable> _joinTables;
		[DataMember]
		private string _schema;
		[DataMember]
		private string _table;
		/// <summary>
		/// The query stays stored even while Table is set; the RawSQLQuery getter hides it instead
		/// of clearing it.
		/// </summary>
		[DataMember]
		private string rawSQLQuery;
		[DataMember]
		private EntityDiscriminator _discriminator;
		/// <summary>
		/// Backing field of ConcurrencyProperty.
		/// </summary>
		[DataMember]
		private EntityProperty _property;
		[DataMember]
		private string _discriminatorValue;
		[DataMember]
		private bool _queryType;
        [DataMember]
        private System.Collections.ObjectModel.Collection<EntityTrigger> _triggers;
        [DataMember]
        private bool _temporal;
        [DataMember]
        private string _temporalPeriodStart;
        [DataMember]
        private string _temporalPeriodEnd;
        [DataMember]
        private string _temporalHistoryTable;

        /// <summary>
        /// Strings start empty rather than null, so the IsNullOrEmpty checks in this class and in
        /// the inheritance checks see a new class as having no table, schema or discriminator
        /// value.
        /// </summary>
        public EntityClass() 
			: base()
		{
            this._discriminator = new EntityDiscriminator(this);

            this._table = string.Empty;
            this._schema = string.Empty;
            this._discriminatorValue = string.Empty;
            this._queryType = false;

            this._joinTables = new ObservableCollection<EntityJoinTable>();
			// JoinTables has no setter, so the list created here is the one this handler watches.
			this._joinTables.CollectionChanged += _collectionChanged;

            this._triggers = new System.Collections.ObjectModel.Collection<EntityTrigger>();

            this._temporal = false;
            this._temporalPeriodStart = string.Empty;
            this._temporalPeriodEnd = string.Empty;
            this._temporalHistoryTable = string.Empty;
        }

        public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// The new value is parsed into a class name, a namespace and a description. Only
				// the class name becomes Name, the namespace replaces the current one only when it
				// is non-empty, and the description is not used.
				if (value != this.Name)
				{
					string className;
					string classNamespace;
					string description;
					EntityDeveloper.BaseClass.ParseClassName(value, out className, out classNamespace, out description);

                    base.Name = className;
					if (!string.IsNullOrEmpty(classNamespace))
					{
						this.Namespace = classNamespace;
					}
				}
			}
		}

		/// <summary>
		/// Specifies the visibility level of the class.
		/// </summary>
		[DefaultValue(ClassAccess.Public)]
		[DisplayName("Modifier")]
		[Category("Code Generation")]
		[Description("Specifies the visibility level of the class.")]
		public ClassAccess Modifier
		{
			// Reads and writes the same base Access as the Access property, which is hidden from
			// the grid; this property is the one the grid shows, as Modifier.
			get
			{
				return base.Access;
			}
			set
			{
				base.Access = value;
			}
		}

		/// <summary>
		/// A value that distiguishes individual subclasses.
		/// </summary>
		/// <remarks>
        /// Theis can be used to access to a particular derived class 
        /// in a class hierarchy that uses Table per Class Hierarchy 
        /// inheritance.
		/// </remarks>
		[DefaultValue(null)]
		[Description("A value that distiguishes individual subclasses")]
		[DisplayName("Discriminator Value")]
		[Category("Inheritance")]
		[TypeConverter(typeof(DiscriminatorValueConverter))]
		public string DiscriminatorValue
		{
			get
			{
				return this._discriminatorValue;
			}
			set
			{
				// Unlike Schema or Table, null is stored as given here. The inheritance checks
				// treat null and empty alike, because they test with IsNullOrEmpty.
				if (value != this._discriminatorValue)
				{
					this.SendPropertyChanging("DiscriminatorValue");
					this._discriminatorValue = value;
					this.SendPropertyChanged("DiscriminatorValue");
				}
			}
		}

		/// <summary>
		/// A column or formula used to distiguish individual subclasses.
		/// </summary>
		[Description("A column or formula used to distiguish individual subclasses")]
		[DisplayName("Discriminator")]
		[Category("Inheritance")]
		[TypeConverter(typeof(DiscriminatorTypeConverter))]
		[MergableProperty(false)]
		public EntityDiscriminator Discriminator
		{
			get
			{
				return this._discriminator;
			}
            // The setter is private; the constructor creates the discriminator bound to this
            // class.
            private set
			{
				this._discriminator = value;
            }
		}

		[global::System.ComponentModel.CategoryAttribute("Source")]
		[global::System.ComponentModel.DescriptionAttribute("Schema of the database table.")]
		[global::System.ComponentModel.DisplayNameAttribute("Schema")]
		public string Schema
		{
			get
			{
				return this._schema;
			}
			set
			{
				// Null becomes empty so that the schema equality test in the table-per-type
				// inheritance check sees unset and blank as the same.
				if (value == null)
				{
					value = string.Empty;
				}
				if (value != this._schema)
				{
					this.SendPropertyChanging("Schema");
					this._schema = value;
					this.SendPropertyChanged("Schema");
				}
			}
		}

		[Category("Source")]
		[Description("Name of the database table or view.")]
		[DisplayName("Object")]
		public string Table
		{
			get
			{
				return this._table;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				if (this._table != value)
				{
					this.SendPropertyChanging("Table");
					this._table = value;
					this.SendPropertyChanged("Table");
				}
			}
		}


		[DisplayName("Raw SQL Query")]
		[Description("Raw SQL Query for the class.")]
		[DefaultValue("")]
		[Category("Source")]
		[TypeConverter(typeof(RawSqlQueryConverter))]
        [Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor(typeof(RawSqlQueryEditor), typeof(UITypeEditor))]
		[MergableProperty(false)]
        public string RawSQLQuery
		{
			get
			{
				// A set table wins: with Table "Orders" and a stored query, this returns empty.
				// Clearing Table makes the stored query visible again.
				if (!string.IsNullOrEmpty(this._table))
				{
					return string.Empty;
				}
				return this.rawSQLQuery;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				// The comparison uses the stored field rather than the getter, so a query can
				// still be written while a table is set.
				if (rawSQLQuery != value)
				{
					this.SendPropertyChanging("RawSQLQuery");
					rawSQLQuery = value;
					this.SendPropertyChanged("RawSQLQuery");
				}
			}
		}

		public bool CanEditRawSQLQuery()
		{
			// Editable only while no table is set, matching the getter of RawSQLQuery.
			return string.IsNullOrEmpty(this._table);
		}

		[DisplayName("Join Tables")]
		[Category("Source")]
		[Description("Additional tables joined to the main table of the class.")]
		[Editor(typeof(JoinTablesEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [Browsable(false)]
		public System.Collections.ObjectModel.Collection<EntityJoinTable> JoinTables
		{
			get
			{
				return _joinTables;
			}
		}

		public bool ShouldSerializeJoinTables()
		{
			// Follows the ShouldSerialize naming pattern of System.ComponentModel: the collection
			// is written only when it holds at least one join table.
			return this.JoinTables.Count > 0;
		}

        [Browsable(false)]
		public EntityProperty ConcurrencyProperty
		{
			get
			{
				return this._property;
			}
			set
			{
				if (value != this._property)
				{
					this.SendPropertyChanging("ConcurrencyProperty");
					this._property = value;
					this.SendPropertyChanged("ConcurrencyProperty");
				}
			}
		}

		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DisplayName("QueryType")]
		[Description("Determines, whether the class is of a query type or of an entity type. Query types have their limitations caused by the ORM itself.")]
		[Category("General")]
        [Browsable(true)]
        public bool QueryType
		{
			get
			{
				return _queryType;
			}
			set
			{
				if (_queryType != value)
				{
					SendPropertyChanging("QueryType");
					_queryType = value;
					SendPropertyChanged("QueryType");
				}
			}
		}


        /// <summary>
        /// Hides the base Access from the property grid; the visible name is Modifier.
        /// </summary>
        [Browsable(false)]
        public new ClassAccess Access
        {
			get
			{
				return base.Access;
			}
			set
			{
				base.Access = value;
			}
        }

        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                // An empty namespace of the class falls back to the model's DefaultNamespace; with
                // no model, the empty namespace is returned. The model must be an
                // EntityContextModel, or the cast throws.
                if (string.IsNullOrEmpty(this.Namespace) && Model != null)
                {
                    return ((EntityContextModel)Model).DefaultNamespace;
                }
                return this.Namespace;
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // Built from NamespaceUsed, so a class without its own namespace is named under
                // the model's default namespace.
                return GetFullName(Name, NamespaceUsed, null);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ClassMethodMapping InsertMethodMapping
        {
            get
            {
                return this.insertMethodMapping;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassMethodMapping UpdateMethodMapping
        {
            get
            {
                return this.updateMethodMapping;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public ClassMethodMapping DeleteMethodMapping
        {
            get
            {
                return this.deleteMethodMapping;
            }
        }
        [global::System.ComponentModel.CategoryAttribute("Source")]
        [DisplayName("Triggers")]
        [Description("Database triggers.")]
        [Editor(typeof(TriggerCollectionEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(TriggersTypeConverter))]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public System.Collections.ObjectModel.Collection<EntityTrigger> Triggers
        {
            get
            {
                // The collection has no setter; the trigger editor changes its contents in place.
                return _triggers;
            }
        }

        [global::System.ComponentModel.CategoryAttribute("Temporal")]
        [global::System.ComponentModel.DisplayNameAttribute("Temporal")]
        [Description("Determines whether the table is temporal. It's supported by SQL Server.")]
        [DefaultValue(false)]
        [Browsable(true)]
        [MergableProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool Temporal
        {
            get
            {
                return this._temporal;
            }
            set
            {
                if (this._temporal != value)
                {
                    this.SendPropertyChanging("Temporal");
                    this._temporal = value;
                    this.SendPropertyChanged("Temporal");
                }
            }
        }

        [global::System.ComponentModel.CategoryAttribute("Temporal")]
        [global::System.ComponentModel.DisplayNameAttribute("Temporal Period Start")]
        [Description("Period start column name of temporal table. It's supported by SQL Server.")]
        [Browsable(true)]
        [MergableProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string TemporalPeriodStart
        {
            get
            {
                return this._temporalPeriodStart;
            }
            set
            {
                // Same null-to-empty rule as the other temporal name settings, so an unset value
                // is always the empty string.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (this._temporalPeriodStart != value)
                {
                    this.SendPropertyChanging("TemporalPeriodStart");
                    this._temporalPeriodStart = value;
                    this.SendPropertyChanged("TemporalPeriodStart");
                }
            }
        }

        [global::System.ComponentModel.CategoryAttribute("Temporal")]
        [global::System.ComponentModel.DisplayNameAttribute("Temporal Period End")]
        [Description("Period end column name of temporal table. It's supported by SQL Server.")]
        [Browsable(true)]
        [MergableProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string TemporalPeriodEnd
        {
            get
            {
                return this._temporalPeriodEnd;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (this._temporalPeriodEnd != value)
                {
                    this.SendPropertyChanging("TemporalPeriodEnd");
                    this._temporalPeriodEnd = value;
                    this.SendPropertyChanged("TemporalPeriodEnd");
                }
            }
        }

        [global::System.ComponentModel.CategoryAttribute("Temporal")]
        [global::System.ComponentModel.DisplayNameAttribute("Temporal History Table")]
        [Description("History table name for the temporal table. It's supported by SQL Server.")]
        [Browsable(true)]
        [MergableProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string TemporalHistoryTable
        {
            get
            {
                return this._temporalHistoryTable;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (this._temporalHistoryTable != value)
                {
                    this.SendPropertyChanging("TemporalHistoryTable");
                    this._temporalHistoryTable = value;
                    this.SendPropertyChanged("TemporalHistoryTable");
                }
            }
        }

        public string GetDefaultTableName()
        {
            return GetDefaultTableName(this.Name);
        }

        public string GetDefaultTableName(string className)
        {
            // Validates the class name against the model-first DbObjectRules; it needs Model to be
            // set.
            return NamesValidator.GetValidName(className, Model.Settings.ModelFirstSettings.DbObjectRules);
        }

        public string GetUsedTableName()
        {
            // An empty Table means the default name derived from the class name, not an empty
            // name.
            if (string.IsNullOrEmpty(this._table))
            {
                return GetDefaultTableName();
            }
            return this._table;
        }

        public IList<EntityColumn> GetKeyColumns()
        {
            List<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = new List<KeyValuePair<PropertyMappingKey, EntityColumn>>();
            GetKeyColumns(columns);
            // Drops the mapping keys and keeps only the columns, in the order the key properties
            // reported them.
            return columns.ConvertAll(p => p.Value);
        }

        public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns)
        {
            // A mapping key with no owner object makes each key property report its class-level
            // columns, not the ones held for an inheritance.
            PropertyMappingKey pmk = new PropertyMappingKey(null);
            foreach (EntityProperty p in Properties)
            {
                if (p.PrimaryKey)
                {
                    p.GetColumns(pmk, columns);
                }
            }
        }

        public IList<KeyValuePair<PropertyMappingKey, EntityColumn>> GetAllColumns(bool onlyProperties)
        {
            List<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = new List<KeyValuePair<PropertyMappingKey, EntityColumn>>();
            PropertyMappingKey pmk = new PropertyMappingKey(null);
            // Every property must be an EntityProperty, or the cast throws.
            foreach (Property p in Properties)
            {
                ((EntityProperty)p).GetColumns(pmk, columns);
            }

            if (!onlyProperties)
            {
                // The case is taken from the hierarchy's root class. For table-per-hierarchy, only
                // the root adds the discriminator column: that is, a class with derived
                // inheritances and no base inheritance, and its key is "[discriminator]". For
                // table-per-type, a derived class adds the key columns held by its base
                // inheritance. Any other type adds nothing.
                switch (RootClass.InheritanceType)
                {
                    case InheritanceType.TablePerHierarchy:
                        if(DerivedInheritances.Count > 0 && BaseInheritance == null)
                        {
                            PropertyMappingKey discriminatorKey = new PropertyMappingKey(null, 
                                "[discriminator]");
                            columns.Add(new KeyValuePair<PropertyMappingKey, EntityColumn>(discriminatorKey,
                                Discriminator.Column));
                        }
                        break;
                    case InheritanceType.TablePerType:
                        EntityInheritance baseInheritance = (EntityInheritance) this.BaseInheritance;
                        if (baseInheritance != null)
                        {
                            baseInheritance.GetKeyColumns(columns);
                        }
                        break;
                }
            }
            return columns;
        }

        internal string GetDiscriminatorColumnName()
        {
            // The column name comes from the model-first template for this class name, validated
            // against DbObjectMemberRules.
            return NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPHDiscriminatorColumnName(this.Name),
                Model.Settings.ModelFirstSettings.DbObjectMemberRules);
        }

        protected override ClassMethodMapping CreateClassMethodMapping(
            ClassMethodMappingBehavior behavior)
        {
            return new EntityClassMethodMapping(this, behavior);
        }

        protected override Validator CreateValidator()
        {
            return new EmptyValidator(this);
        }

        public bool AllowsJoin()
        {
            // Returns false no matter what the class holds.
            return false;
        }

        private void _collectionChanged(object sender, Devart.ObjectModel.NotifyCollectionChangedEventArgs e)
        {
            // Only removals are handled. Each property whose JoinTable is among the removed items
            // is reset to null, and all other collection actions are ignored.
            if (e.Action == Devart.ObjectModel.NotifyCollectionChangedAction.Remove)
            {
                foreach (EntityProperty ep in Properties)
                {
                    if (e.OldItems.Contains(ep.JoinTable))
                    {
                        ep.JoinTable = null;
                    }
                }
            }
        }
    }
}
