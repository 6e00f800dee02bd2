/*
 * Models one NHibernate-mapped entity class in the designer model. It keeps the class's mapping
 * settings: table and schema, discriminator, locking, caching and fetching options, join tables
 * and a subselect. Each setter raises SendPropertyChanging and SendPropertyChanged only when the
 * value actually differs. It also derives the database columns the class maps to, from its
 * properties, the foreign keys of its associations and its inheritance strategy. RemoveProperty
 * and the join-table collection handler keep cross references consistent when a property or join
 * table goes away. HibernateFilter, at the end, ties a filter definition to an optional per-class
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Represents a class.
    /// </summary>
    [KnownType(typeof(Devart.ObjectModel.ObservableCollection<HibernateJoinTable>))]
    [KnownType(typeof(IdentityGenerator))]
    [KnownType(typeof(HibernateType))]
    [KnownType(typeof(SelectGenerator))]
    [KnownType(typeof(AssignedGenerator))]
    [KnownType(typeof(GuidCombGenerator))]
    [KnownType(typeof(UuidStringGenerator))]
    [KnownType(typeof(GuidGenerator))]
    [KnownType(typeof(HibernateFilter))]
    [KnownType(typeof(HiLoGenerator))]
    [KnownType(typeof(CustomGenerator))]
    [KnownType(typeof(TriggerIdentityGenerator))]
    [KnownType(typeof(IncrementGenerator))]
    [KnownType(typeof(NativeGenerator))]
    [KnownType(typeof(SeqHiLoGenerator))]
    [KnownType(typeof(SequenceGenerator))]
    [KnownType(typeof(SequenceIdentityGenerator))]
    [KnownType(typeof(HibernateFilterDef))]
    [KnownType(typeof(ForeignGenerator))]
    [KnownType(typeof(UuidHexGenerator))]
    [KnownType(typeof(GuidNativeGenerator))]
    [DataContract(IsReference = true)]
    public partial class HibernateClass : Class, IHibernateClass, ICodeElement
    {
        #region Constructors

        /// <summary>
        /// Gives every mutable setting a starting value that matches its DefaultValue attribute
        /// where one is declared. The discriminator, cache and join-table collection are created
        /// here and are never replaced afterwards, because their setters are private or missing.
        /// </summary>
        public HibernateClass()
        {
            // The discriminator receives this class as its owner, so its column settings belong to
            // this entity.
            this.discriminator = new HibernateDiscriminator(this); 
            // Table and schema start as empty strings rather than null, matching the null-to-empty
            // coercion in their setters.
            this.table = "";
            this.schema = "";
            this.mutable = true;
            // One is the smallest value the BatchSize setter accepts.
            this.batchSize = 1;
            this.optimisticLock = HibernateLockMode.Version;
            this.cache = new HibernateCache();
            this.joinTables = new Devart.ObjectModel.ObservableCollection<HibernateJoinTable>();
            // With this subscription, removing a join table from JoinTables detaches every
            // property that pointed at it; see joinTables_CollectionChanged.
            this.joinTables.CollectionChanged += joinTables_CollectionChanged;
            this.synchronizeTables = "";
            this.subselect = "";
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Clears every reference to the property being removed before the base class drops it.
        /// These are property refs on both ends of each association in the model, refs held by
        /// relation properties inside a complex type, and the version property. The base removal
        /// runs only after all of these are cleared.
        /// </summary>
        public override bool RemoveProperty(Property property)
        {
            // Without a model there are no associations to scan, so only the complex-type and
            // version cleanup below take place.
            if (Model != null)
            {
                foreach (var assoc in Model.Associations)
                {
                    // When an association end relates to a complex type, its mapping can hold refs
                    // to individual members. ClearPropertyRefs removes those in addition to the
                    // direct PropertyRef check on the next line.
                    if (assoc.Parent.RelationClass is ComplexType)
                        ((HibernateRelationProperty)assoc.Parent).RelationPropertyMapping.ClearPropertyRefs(property);
                    // The casts require every association end in the model to be a
                    // HibernateRelationProperty; another end type would throw InvalidCastException
                    // here.
                    if (((HibernateRelationProperty)assoc.Parent).PropertyRef == property)
                        ((HibernateRelationProperty)assoc.Parent).PropertyRef = null;
                    if (assoc.Child.RelationClass is ComplexType)
                        ((HibernateRelationProperty)assoc.Child).RelationPropertyMapping.ClearPropertyRefs(property);
                    if (((HibernateRelationProperty)assoc.Child).PropertyRef == property)
                        ((HibernateRelationProperty)assoc.Child).PropertyRef = null;
                }
            }
            // For a complex-type property, relation properties declared inside that complex type
            // can keep refs keyed by this property, and ClearRefs removes them.
            if (property.IsComplexType)
            {
                foreach (HibernateRelationProperty rp in ((ComplexType)property.Type).RelationProperties)
                    rp.RelationPropertyMapping.ClearRefs(property);
            }
            // Going through the VersionProperty setter, rather than the field, makes the reset
            // raise change notifications.
            if (property == VersionProperty)
                VersionProperty = null;

            return base.RemoveProperty(property);
        }

        #endregion

        #region Class Members

        #region Properties

        /// <summary>
        /// Gets or sets name of the class.
        /// </summary>
        /// <remarks>
        /// This name can contain a namespace and (or) assembly information.
        /// </remarks>
        public override string Name
        {
            get { return base.Name; }
            // Splits the incoming value into a bare class name, a namespace and an assembly using
            // ParseClassName. Only the bare part is stored as Name. Namespace and Assembly are
            // overwritten only when parsing yields a non-empty value for them, so a value without
            // a namespace keeps the current Namespace.
            set
            {
                // The value is compared with the stored bare name. Any value that carries a
                // namespace or assembly therefore differs and is parsed again.
                if (value != Name)
                {
                    string remainderName;
                    string namespaceName;
                    string assembly;
                    EntityDeveloper.BaseClass.ParseClassName(value, out remainderName, out namespaceName, out assembly);

                    base.Name = remainderName;

                    if (!String.IsNullOrEmpty(namespaceName))
                        base.Namespace = namespaceName;

                    if (!String.IsNullOrEmpty(assembly))
                        Assembly = assembly;
                }
            }
        }
 
        /// <summary>
        /// Gets or sets the .Net Framework access modifier value.
        /// </summary>
        [DefaultValue(ClassAccess.Public)]
        [Category("Code Generation")]
        [Description("Specifies the visibility level of the class.")]
        [DisplayName("Modifier")]
        public ClassAccess Modifier
        {
            // A visible alias for Access, which this class hides from the property grid further
            // down.
            get { return Access; }
            set { Access = value; }
        }

        [DataMember]
        string assembly;
        /// <summary>
        /// Specifies a name of the assembly and namespace that contains persistent object class.
        /// </summary>
        /// <value>Name of .NET assembly the fully qualified class name of the persistent object class.</value>
        [Category("General")]
        [DisplayName("Assembly")]
        [Description("Assembly that contains the entity class.")]
        public string Assembly
        {
            get { return assembly; }
            set
            {
                // This is the same guard every setter here uses: no notifications are sent when
                // the value is unchanged.
                if (assembly != value)
                {
                    SendPropertyChanging("Assembly");
                    assembly = value;
                    SendPropertyChanged("Assembly");
                }
            }
        }

        [DataMember]
        string table;
        /// <summary>
        /// Gets or sets the table name mapped to this object. 
        /// </summary>
        /// <value>The table name mapped to this object.</value>
        [Category("Source")]
        [DisplayName("Table"), 
        Description("Name of the database table.")]
        public string Table
        {
            get { return table; }
            set 
            { 
                // A null value is coerced to an empty string, so Table never returns null through
                // this setter. GetUsedTableName treats an empty table as "use the default name".
                if (value == null)
                    value = "";

                if (table != value)
                {
                    SendPropertyChanging("Table");
                    table = value;
                    SendPropertyChanged("Table");
                }
            }
        }

        [DataMember]
        string discriminatorValue;
        /// <summary>
        /// Gets or sets an instance of Discriminator value.
        /// </summary>
        [Category("Inheritance")]
        [DisplayName("Discriminator Value"),
        Description("A value that distiguishes individual subclasses"), 
        TypeConverter(typeof(DiscriminatorValueConverter)), DefaultValue(null)]
        public string DiscriminatorValue
        {
            get { return discriminatorValue; }
            set 
            {
                // Null is a valid value here; the DefaultValue(null) attribute marks it as the
                // unset state.
                if (value != discriminatorValue)
                {
                    SendPropertyChanging("DiscriminatorValue");
                    discriminatorValue = value;
                    SendPropertyChanged("DiscriminatorValue");
                }
            }
        }

        [DataMember]
        HibernateDiscriminator discriminator;
        [Category("Inheritance")]
        [DisplayName("Discriminator"),
        Description("A column or formula used to distiguish individual subclasses"), 
        TypeConverter(typeof(HibernateDiscriminatorConverter)), MergableProperty(false)]
        public HibernateDiscriminator Discriminator
        {
            get { return discriminator; }
            // The setter is private, so the discriminator created in the constructor is edited in
            // place rather than replaced from outside.
            private set { discriminator = value; }
        }

        [DataMember]
        bool mutable;
        /// <summary>
        /// Gets or sets a flag indicating if the class can be modified.
        /// </summary>
        /// <value>Pass <b>true</b> if the class can be modified, otherwise pass <b>false</b>.</value>
        [Category("Updating")]
        [DefaultValue(true)]
        [DisplayName("Mutable")]
        [Description("Specifies whether instances of the class may be updated and deleted")]
        public bool Mutable
        {
            get { return mutable; }
            set
            {
                // Change notifications fire only on an actual change of the flag.
                if (value != mutable)
                {
                    SendPropertyChanging("Mutable");
                    mutable = value;
                    SendPropertyChanged("Mutable");
                }
            }
        }

        [DataMember]
        string schema;
        /// <summary>
        /// Gets or sets the schema name mapped to this object. 
        /// </summary>
        [Category("Source")]
        [DisplayName("Schema"),
        Description("Schema of the database table.")]
        public string Schema
        {
            get { return schema; }
            set 
            { 
                // This applies the same null-to-empty coercion as Table, so Schema never returns
                // null through this setter.
                if (value == null)
                    value = "";

                if (value != schema)
                {
                    SendPropertyChanging("Schema");
                    schema = value;
                    SendPropertyChanged("Schema");
                }
            }
        }

        [DataMember]
        string proxy;
        /// <summary>
        /// An interface (optional) to use for lazy initializing proxies. Can only refer to the actual persistent class or an interface that it implements
        /// </summary>
        [Category("Fetching")]
        [DisplayName("Proxy")]
        [Description("An interface to use for lazy initializing proxies.")]
        public string Proxy
        {
            get { return proxy; }
            set
            {
                // The proxy name is stored as typed, with no check against the class or its
                // interfaces.
                if (value != proxy)
                {
                    SendPropertyChanging("Proxy");
                    proxy = value;
                    SendPropertyChanged("Proxy");
                }
            }
        }

        [DataMember]
        bool dynamicInsert;
        /// <summary>
        /// Specifies that INSERT SQL should be generated at runtime and contain only the columns whose values are not null
        /// </summary>
        [Category("Updating")]
        [DefaultValue(false)]
        [DisplayName("Dynamic Insert")]
        [Description("Specifies that INSERT SQL should be generated at runtime and contain only the columns whose values are not null.")]
        public bool DynamicInsert
        {
            get { return dynamicInsert; }
            set 
            {
                if (value != dynamicInsert)
                {
                    SendPropertyChanging("DynamicInsert");
                    dynamicInsert = value;
                    SendPropertyChanged("DynamicInsert");
                }
            }
        }

        [DataMember]
        bool dynamicUpdate;
        /// <summary>
        /// Specifies that UPDATE SQL should be generated at runtime and contain only those columns whose values have changed     
        /// </summary>
        [Category("Updating")]        
        [DefaultValue(false)]
        [DisplayName("Dynamic Update")]
        [Description("Specifies that UPDATE SQL should be generated at runtime and contain only those columns whose values have changed.")]
        public bool DynamicUpdate
        {
            get { return dynamicUpdate; }
            set 
            {
                if (value != dynamicUpdate)
                {
                    SendPropertyChanging("DynamicUpdate");
                    dynamicUpdate = value;
                    SendPropertyChanged("DynamicUpdate");
                }
            }
        }

        [DataMember]
        bool selectBeforeUpdate;
        /// <summary>
        /// Specifies that NHibernate should never perform an SQL UPDATE unless it is certain that an object is actually modified.
        /// </summary>
        [Category("Updating")]
        [DefaultValue(false)]
        [DisplayName("Select Before Update")]
        [Description("Specifies that NHibernate should never perform an SQL UPDATE unless it is certain that an object is actually modified.")]
        public bool SelectBeforeUpdate
        {
            get { return selectBeforeUpdate; }
            set
            {
                if (value != selectBeforeUpdate)
                {
                    SendPropertyChanging("SelectBeforeUpdate");
                    selectBeforeUpdate = value;
                    SendPropertyChanged("SelectBeforeUpdate");
                }
            }
        }

        /// <summary>
        /// Determines whether an instance of the class can be created.
        /// </summary>
        [Category("Inheritance")]
        [DefaultValue(false)]
        [DisplayName("Abstract")]
        [Description("Determines whether an instance of the class can be created.")]
        public bool Abstract
        {
            // Abstract has no field of its own; it reads and writes InheritanceModifier. Setting
            // it to false always writes None, whatever non-abstract modifier was stored before.
            get { return InheritanceModifier == ClassInheritanceModifier.Abstract; }
            set { InheritanceModifier = value ? ClassInheritanceModifier.Abstract : ClassInheritanceModifier.None; }
        }

        [DataMember]
        HibernatePolymorphism polymorphism;
        /// <summary>
        /// Gets or sets the type of the polymorphism query.
        /// </summary>
        [Category("Inheritance")]
        [DefaultValue(HibernatePolymorphism.Implicit)]
        [DisplayName("Polymorphism")]
        [Description("Determines whether implicit or explicit query polymorphism is used.")]
        public HibernatePolymorphism Polymorphism
        {
            get { return polymorphism; }
            set
            {
                // Notifications fire only when the polymorphism mode actually changes.
                if (value != polymorphism)
                {
                    SendPropertyChanging("Polymorphism");
                    polymorphism = value;
                    SendPropertyChanged("Polymorphism");
                }
            }
        }

        [DataMember]
        string where;
        /// <summary>
        /// Gets or sets the Where attribute.
        /// </summary>
        [Category("Source")]
        [DisplayName("Where")]
        [Description("An arbitrary SQL WHERE condition to be used when retrieving objects of this class.")]
        public string Where
        {
            get { return where; }
            set
            {
                // The WHERE condition is kept as raw SQL text; no parsing or validation happens in
                // this setter.
                if (value != where)
                {
                    SendPropertyChanging("Where");
                    where = value;
                    SendPropertyChanged("Where");
                }
            }
        }

        [DataMember]
        HibernateFilter filter;
        /// <summary>
        /// Specifies a filter to be used when retrieving objects of this class.
        /// </summary>
        [Category("Source")]
        [DisplayName("Filter"),
        DefaultValue(null), MergableProperty(false), RefreshProperties(RefreshProperties.Repaint),
        Browsable(true),
        Editor(typeof(HibernateFilterEditor), typeof(UITypeEditor)),
        Description("Filter to be used when retrieving objects of this class.")]
        public HibernateFilter Filter
        {
            get { return filter; }
            set
            {
                // This is a reference comparison. Editing Condition on the filter object already
                // assigned raises notifications on that filter, not a Filter change on this class.
                if (value != filter)
                {
                    SendPropertyChanging("Filter");
                    filter = value;
                    SendPropertyChanged("Filter");
                }
            }
        }

        [DataMember]
        string persister;
        /// <summary>
        /// Optional, specify a custom IClassPersister.
        /// </summary>
        [Category("General")]
        [DisplayName("Persister"), 
        Description("Custom IClassPersister implementation.")]
        public string Persister
        {
            get { return persister; }
            set
            {
                // The persister type name is stored as a plain string with no validation here.
                if (value != persister)
                {
                    SendPropertyChanging("Persister");
                    persister = value;
                    SendPropertyChanged("Persister");
                }
            }
        }

        [DataMember]
        int batchSize;
        /// <summary>
        /// Specifies "batch size" for fetching instances of this class by identifier.
        /// </summary>
        [Category("Fetching")]
        [DefaultValue(1)]
        [DisplayName("Batch Size"),
        Description("Batch size for fetching instances of this class by identifier.")]
        public int BatchSize
        {
            get { return batchSize; }
            set
            {
                // Zero and negative values throw before any notification, so the stored batch size
                // stays at 1 or above.
                if (value < 1)
                    throw new EDApplicationException(String.Format("The value for the property '{0}' is not valid.", "Batch Size"));

                if (value != batchSize)
                {
                    SendPropertyChanging("BatchSize");
                    batchSize = value;
                    SendPropertyChanged("BatchSize");
                }
            }
        }

        [DataMember]
        HibernateLockMode optimisticLock;
        /// <summary>
        /// NHibernate optmistic locking strategy.
        /// </summary>
        [Category("Updating")]
        [DefaultValue(HibernateLockMode.Version)]
        [DisplayName("Optimistic Lock"),
        Description("Determines the optimistic locking strategy.")]
        public HibernateLockMode OptimisticLock
        {
            get { return optimisticLock; }
            set
            {
                // The locking strategy starts as Version in the constructor, matching the
                // DefaultValue attribute.
                if (value != optimisticLock)
                {
                    SendPropertyChanging("OptimisticLock");
                    optimisticLock = value;
                    SendPropertyChanged("OptimisticLock");
                }
            }
        }

        /// <summary>
        /// This is a three-state flag: null means lazy fetching is left unspecified.
        /// NullableBoolConverter lets the grid show and pick that third state.
        /// </summary>
        [DataMember]
        bool? lazy = null;
        /// <summary>
        /// Lazily initialize properties, instead of fetching them eagerly. 
        /// Requires build-time bytecode instrumentation.
        /// </summary>
        [Category("Fetching")]
        [DefaultValue(null)]
        [DisplayName("Lazy"),
        TypeConverter(typeof(NullableBoolConverter)),
        Description("Enables or disables lazy fetching.")]
        public bool? Lazy
        {
            get
            {
                return lazy;
            }
            set
            {
                // Nullable comparison: a change between null and false counts as a change and
                // raises notifications.
                if (value != lazy)
                {
                    SendPropertyChanging("Lazy");
                    lazy = value;
                    SendPropertyChanged("Lazy");
                }
            }
        }

        [DataMember]
        HibernateCache cache;
        [Category("General")]
        [DisplayName("Cache"),
        Description("Second level cache settings.")]
        public HibernateCache Cache
        {
            get { return cache; }
            // The cache settings object is created in the constructor and edited in place; it
            // cannot be swapped from outside.
            private set { cache = value; }
        }
                
        [DataMember]
        Devart.ObjectModel.ObservableCollection<HibernateJoinTable> joinTables;
        /// <summary>
        /// Gets a collection of Join objects.
        /// </summary>
        /// <value>The collection of Join objects.</value>
        [Category("Source")]
        [DisplayName("Join Tables")]
        [Description("Additional tables joined to the main table of the class.")]
        [MergableProperty(false)]
        [Editor(typeof(JoinTablesEditor), typeof(UITypeEditor))]
        public Collection<HibernateJoinTable> JoinTables
        {
            // The observable collection itself is returned, typed as Collection, so additions and
            // removals made through this property still raise CollectionChanged.
            get { return joinTables; }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming convention of System.ComponentModel. JoinTables
        /// counts as non-default, and is shown in bold in the grid, only when it holds at least one
        /// join table.
        /// </summary>
        public bool ShouldSerializeJoinTables()
        {
            return joinTables.Count > 0;
        }

        [DataMember]
        HibernateProperty versionProperty;
        [Browsable(false)]
        public HibernateProperty VersionProperty
        {
            get { return versionProperty; }
            set
            {
                if (value != versionProperty)
                {
                    // CheckVersionType runs before SendPropertyChanging, so if that check throws,
                    // versionProperty keeps its old value and no notification is sent. Clearing to
                    // null skips the check.
                    if (value != null)
                        value.CheckVersionType(value.Type);
                    SendPropertyChanging("VersionProperty");
                    versionProperty = value;
                    SendPropertyChanged("VersionProperty");
                }
            }
        }

        [DataMember]
        string synchronizeTables = "";
        [Category("General")]
        [DefaultValue("")]
        [DisplayName("Synchronize Tables")]
        [Description("The tables are specified that will be affected after executing the SQL query. It is used only if an Subselect is set for the entity.")]
        [TypeConverter(typeof(MappingPair))]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        public string SynchronizeTables
        {
            get { return synchronizeTables; }
            set
            {
                // Unlike Table and Schema, a null value is stored here as null and not coerced to
                // an empty string.
                if (synchronizeTables != value)
                {
                    SendPropertyChanging("SynchronizeTables");
                    synchronizeTables = value;
                    SendPropertyChanged("SynchronizeTables");
                }
            }
        }

        [Category("General")]
        [DisplayName("Subselect")]
        [DefaultValue("")]
        [Description("An SQL query for entity fetching. It is used to define a read-only/immutable entity which is based on the results of an arbitrary native query.")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string Subselect
        {
            get { return subselect; }
            set
            {
                // Notifications fire only on a real change. Like SynchronizeTables, null is stored
                // as given.
                if (subselect != value)
                {
                    SendPropertyChanging("Subselect");
                    subselect = value;
                    SendPropertyChanged("Subselect");
                }
            }
        }

        #endregion

        #region Hidden Properties

        /// <summary>
        /// The backing field for Subselect is initialised inline and again in the constructor, so
        /// both start out empty.
        /// </summary>
        [DataMember]
        string subselect = "";

        /// <summary>
        /// The new modifier hides the base Access from the property grid; Modifier is the browsable
        /// alias.
        /// </summary>
        [Browsable(false)]
        public new ClassAccess Access
        {
            get { return base.Access; }
            set { base.Access = value; }
        }

        /// <summary>
        /// This is hidden from the grid so that inheritance is edited through Abstract instead.
        /// </summary>
        [Browsable(false)]
        public new ClassInheritanceModifier InheritanceModifier
        {
            get { return base.InheritanceModifier; }
            set { base.InheritanceModifier = value; }
        }

        [Browsable(false)]
        public override string EntitySet
        {
            get { return base.EntitySet; }
            set { base.EntitySet = value; }
        }

        [Browsable(false)]
        public string AssemblyUsed
        {
            get
            {
                // When the class names no assembly, the model's DefaultAssembly is used. This cast
                // requires the model to be a HibernateContextModel. Without a model, the raw
                // value, possibly null, is returned.
                if (String.IsNullOrEmpty(assembly) && Model != null)
                    return ((HibernateContextModel)Model).DefaultAssembly;
                return assembly;
            }
        }

        [Browsable(false)]
        public override string NamespaceUsed
        {
            get
            {
                // This follows the same fallback as AssemblyUsed: an empty Namespace resolves to
                // the model's DefaultNamespace when a model is attached.
                if (String.IsNullOrEmpty(Namespace) && Model != null)
                    return ((HibernateContextModel)Model).DefaultNamespace;
                return Namespace;
            }
        }

        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // This is built from the effective namespace and assembly. A class with neither
                // set reports the model defaults in its full name.
                return EntityDeveloper.BaseClass.GetFullName(Name, NamespaceUsed, AssemblyUsed);
            }
        }

        /// <summary>
        /// This mapping and the two below are hidden both from the grid and from IntelliSense
        /// through EditorBrowsableState.Never.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ClassMethodMapping InsertMethodMapping
        {
            get { return insertMethodMapping; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ClassMethodMapping UpdateMethodMapping
        {
            get { return updateMethodMapping; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ClassMethodMapping DeleteMethodMapping
        {
            get { return deleteMethodMapping; }
        }

        #endregion

        #region Methods

        public string GetDefaultTableName()
        {
            return GetDefaultTableName(Name);
        }

        /// <summary>
        /// Applies the model-first DbObjectRules naming rules to the given class name. Model must
        /// be set, since Model.Settings is read without a null check.
        /// </summary>
        public string GetDefaultTableName(string className)
        {
            return NamesValidator.GetValidName(className, Model.Settings.ModelFirstSettings.DbObjectRules);
        }

        public string GetUsedTableName()
        {
            // An empty table means the name is derived from the current class Name. Renaming the
            // class therefore changes the used table name until Table is set explicitly.
            if (string.IsNullOrEmpty(table))
                return GetDefaultTableName();
            return table;
        }

        public IList<HibernateColumn> GetKeyColumns()
        {
            // Collects key and column pairs through the overload below, then keeps only the
            // columns, in the order they were added.
            List<KeyValuePair<PropertyMappingKey, HibernateColumn>> allColumns = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
            GetKeyColumns(allColumns);
            return allColumns.ConvertAll(delegate(KeyValuePair<PropertyMappingKey, HibernateColumn> c){ return c.Value;});
        } 
        
        public void GetKeyColumns(IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> columns)
        {
            // Collection starts from a root mapping key with a null first argument; GetColumns
            // builds on it for each property.
            PropertyMappingKey key = new PropertyMappingKey(null);
            foreach (HibernateProperty p in Properties)
            {
                // Only primary-key properties contribute, so a class without primary-key
                // properties yields an empty list.
                if (p.PrimaryKey)
                    p.GetColumns(key, columns, true);
            }
        }         

        internal string GetDiscriminatorColumnName()
        {
            // Asks the model-first settings for the TPH discriminator column name for this class.
            // That name is then passed through DbObjectMemberRules, the member-level naming rules,
            // not the object-level rules used for table names.
            return NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPHDiscriminatorColumnName(Name), Model.Settings.ModelFirstSettings.DbObjectMemberRules);
        } 

        /// <summary>
        /// Gathers every column the class maps to as pairs of mapping key and column. With
        /// onlyProperties set, only the ordinary property columns are returned. Otherwise the list
        /// also gets foreign-key and index columns from associations and the discriminator or
        /// base-key columns required by the inheritance strategy.
        /// </summary>
        public IList<KeyValuePair<PropertyMappingKey, HibernateColumn>> GetAllColumns(bool onlyProperties)
        {
            List<KeyValuePair<PropertyMappingKey, HibernateColumn>> allColumns = new List<KeyValuePair<PropertyMappingKey, HibernateColumn>>();
            PropertyMappingKey key = new PropertyMappingKey(null);

            //Ordinary properties
            foreach (HibernateProperty p in Properties)
                p.GetColumns(key, allColumns, !onlyProperties);

            if (!onlyProperties)
            {
                //FK to parent entities
                foreach (HibernateAssociation assoc in ParentAssociations)
                {
                    // For associations listed in ParentAssociations, the Parent end's columns are
                    // added when that end has multiplicity One and either the other end is
                    // ZeroOrOne or the Parent end is Constrained with SeparateFK. For example, One
                    // to Many with no constraint adds nothing here.
                    HibernateRelationProperty parent = (HibernateRelationProperty)assoc.Parent;
                    HibernateRelationProperty child = (HibernateRelationProperty)assoc.Child;
                    if (parent.Multiplicity == Multiplicity.One)
                    {
                        if (child.Multiplicity == Multiplicity.ZeroOrOne || (parent.Constrained && parent.SeparateFK))
                        {
                            parent.GetColumns(allColumns, new PropertyMappingKey(null));
                        }
                    }
                    // For a One to ZeroOrOne association whose child end has Generate set, the
                    // child end's index columns are added as well.
                    if (parent.Multiplicity == Multiplicity.One && child.Multiplicity == Multiplicity.ZeroOrOne && child.Generate)
                    {
                        child.GetIndexColumns(allColumns);
                    }
                }

                //FK to child entities
                foreach (HibernateAssociation assoc in ChildAssociations)
                {
                    // For ChildAssociations the roles are swapped: the association's Child end
                    // plays "parent" in the local variables, so the same rules as the loop above
                    // apply with the ends reversed.
                    HibernateRelationProperty parent = (HibernateRelationProperty)assoc.Child;
                    HibernateRelationProperty child = (HibernateRelationProperty)assoc.Parent;
                    if (parent.Multiplicity == Multiplicity.One)
                    {
                        if (child.Multiplicity == Multiplicity.ZeroOrOne || (parent.Constrained && parent.SeparateFK))
                        {
                            parent.GetColumns(allColumns, new PropertyMappingKey(null));
                        }
                    }
                    if (parent.Multiplicity == Multiplicity.One && child.Multiplicity == Multiplicity.ZeroOrOne && child.Generate)
                    {
                        child.GetIndexColumns(allColumns);
                    }
                }


                // The strategy is read from the root class, so every class in a hierarchy follows
                // the same inheritance type.
                InheritanceType t = RootClass.InheritanceType;
                switch (t)
                {
                    // Table-per-hierarchy puts the discriminator column only on the root class of
                    // a hierarchy that actually has derived classes. It gets the synthetic key
                    // name "[discriminator]".
                    case InheritanceType.SingleTable:
                        {
                            //TPH discriminator
                            if (DerivedInheritances.Count > 0 && BaseInheritance == null)
                            {
                                PropertyMappingKey discKey = new PropertyMappingKey(null, "[discriminator]");
                                allColumns.Add(new KeyValuePair<PropertyMappingKey, HibernateColumn>(discKey, discriminator.Column));
                            }
                        }
                        break;
                    // In a joined-subclass hierarchy, a derived class adds the key columns that
                    // join its table to the base table. The root has no base inheritance and adds
                    // none.
                    case InheritanceType.JoinedSubclass:
                        {
                            //Primary key to the base entity
                            HibernateInheritance baseInheritance = (HibernateInheritance)BaseInheritance;
                            if (baseInheritance != null)
                            {
                                baseInheritance.GetKeyColumns(allColumns);
                            }
                        }
                        break;
                }
            }
            return allColumns;
        }

        protected override ClassMethodMapping CreateClassMethodMapping(ClassMethodMappingBehavior behavior)
        {
            // A factory override that makes the base class build NHibernate-specific method
            // mappings.
            return new HibernateClassMethodMapping(this, behavior);
        }

        protected override Validator CreateValidator()
        {
            // This class supplies a validator of type NoOpValidator.
            return new NoOpValidator(this);
        }

        /// <summary>
        /// Returns whether join tables may be used with this class. A root class allows them when
        /// its inheritance type is Standard or it has no derived classes. A derived class allows
        /// them only when its inheritance to the base is Standard. For example, a root using
        /// SingleTable with two derived classes returns false.
        /// </summary>
        public bool AllowsJoin()
        {
            Inheritance parentInheritance = BaseInheritance;
            if (parentInheritance == null)
                return (InheritanceType == InheritanceType.Standard || DerivedInheritances.Count == 0);
            return parentInheritance.Type == InheritanceType.Standard;
        }

        void joinTables_CollectionChanged(object sender, Devart.ObjectModel.NotifyCollectionChangedEventArgs e)
        {
            // Only Remove actions are handled. Any property whose JoinTable is among the removed
            // items is reset to null, so no property keeps pointing at a table that is no longer
            // in JoinTables.
            if (e.Action == Devart.ObjectModel.NotifyCollectionChangedAction.Remove)
            {
                foreach (HibernateProperty p in Properties)
                {
                    if (e.OldItems.Contains(p.JoinTable))
                        p.JoinTable = null;
                }
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// ExpandableObjectConverter lets the property grid expand the filter to show and edit its
    /// Condition in place.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DataContract]
    public class HibernateFilter : NotifiedPropertyObjectBase
    {
        [DataMember]
        string condition;

        /// <summary>
        /// A filter is bound to its definition at construction; FilterDef has a private setter and
        /// does not change afterwards.
        /// </summary>
        public HibernateFilter(HibernateFilterDef filterDef)
        {
            FilterDef = filterDef;
        }

        [DisplayName("Condition")]
        [Browsable(true)]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [Description("Specific condition as a part of the attachment of the filter that overrides the default condition.")]
        [Category("General")]
        public string Condition
        {
            get { return condition; }
            set
            {
                // The condition overrides the definition's default condition. Notifications fire
                // only when the text actually changes.
                if (condition != value)
                {
                    SendPropertyChanging("Condition");
                    condition = value;
                    SendPropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// The field itself carries no DataMember attribute; the FilterDef property below is the
        /// serialized member.
        /// </summary>
        HibernateFilterDef filterDef;
        [Browsable(false)]
        [DataMember]
        public HibernateFilterDef FilterDef
        {
            get { return filterDef; }
            private set { filterDef = value; }
        }    

        public override string ToString()
        {
            // The property grid and other displays show the filter by the name of its definition.
            return FilterDef.Name;
        }
    }
}
