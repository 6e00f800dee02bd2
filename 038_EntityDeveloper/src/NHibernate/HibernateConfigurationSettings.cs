/*
 * Holds a model's NHibernate configuration values, which are edited through a PropertyGrid that
 * groups them by their Category attributes. Every setter follows one pattern: it compares the new
 * value with the backing field and, only when they differ, calls SendPropertyChanging, assigns the
 * field, then calls SendPropertyChanged, so writing an equal value raises nothing. All string and
 * nullable settings start out null. The two plain bool flags are hidden from the grid and are set
 * from the radio buttons of the configuration page instead.
 */
using System.ComponentModel;

namespace EntityDeveloper.NHibernate
{
	public class HibernateConfigurationSettings : NotifiedPropertyObjectBase
	{
		/// <summary>
		/// Only EnableSaveConfiguration needs a start value here, since SeparateConfigFile stays
		/// false. A new instance therefore matches both DefaultValue attributes, and the
		/// configuration page checks its App.Config radio for it (enabled true, separate false).
		/// </summary>
		public HibernateConfigurationSettings() 
        {
			// Assigning the field rather than the property means no change notifications are
			// raised during construction.
			enableSaveConfiguration = true;
        }

        #region Miscellaneous category

        private bool enableSaveConfiguration;
        /// <summary>
        /// Browsable(false) keeps this flag out of the grid; AcceptChanges sets it to false only
        /// when the "not save" radio is checked.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool EnableSaveConfiguration
        {
            get { return enableSaveConfiguration; }
            set
            {
                // Because of this equality guard, AcceptChanges writing back the same value when
                // the user changed nothing raises no notifications.
                if (enableSaveConfiguration != value)
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // after the assignment, so handlers can see the value before and after.
                    SendPropertyChanging("EnableSaveConfiguration");
                    enableSaveConfiguration = value;
                    SendPropertyChanged("EnableSaveConfiguration");
                }
            }
        }

        private bool separateConfigFile;
        /// <summary>
        /// Although it carries a display name, category and description, Browsable(false) keeps it
        /// out of the grid; AcceptChanges sets it to true exactly when the separate-file radio is
        /// checked.
        /// </summary>
        [DisplayName("Separate Config File")]
        [Category("Miscellaneous")]
        [Description("Determines whether the configuration must be saved to a separate .cfg.xml file (if True) or to the application's configuration file (if False).")]
        [DefaultValue(false)]
        [Browsable(false)]
        public bool SeparateConfigFile
        {
            get { return separateConfigFile; }
            set 
            { 
                if (separateConfigFile != value) 
                {
                    SendPropertyChanging("SeparateConfigFile");
                    separateConfigFile = value;
                    SendPropertyChanged("SeparateConfigFile");
                }     
            }
        }

        #endregion

        #region NHibernate Configuration category

        private string driverClass;
        [DisplayName("Driver Class")]
        [Description("The class name of a custom IDriver implementation.")]
        [Category("Configuration")]
		public string DriverClass
        {
            get { return driverClass; }
            set
            {
                // String settings use the string != operator, which compares text ordinally:
                // writing identical text raises nothing, but going from null to "" counts as a
                // change and notifies.
                if (driverClass != value)
                {
                    SendPropertyChanging("DriverClass");
                    driverClass = value;
                    SendPropertyChanged("DriverClass");
                }
            }
        }

        private string dialectClass;
        [DisplayName("Dialect Class")]
        [Description("The class name of a custom dialect implementation.")]
        [Category("Configuration")]
		public string DialectClass
        {
            get { return dialectClass; }
            set
            {
                if (dialectClass != value)
                {
                    SendPropertyChanging("DialectClass");
                    dialectClass = value;
                    SendPropertyChanged("DialectClass");
                }
            }
        }

        private HibernateConfigurationProxyFactory? proxyFactory = null;
        [DisplayName("Proxy Factory")]
        [Description("The Bytecode Generator NHibernate will use for proxying.")]
        [Category("Configuration")]
		[DefaultValue(HibernateConfigurationProxyFactory.LinFu)]
		public HibernateConfigurationProxyFactory? ProxyFactory
        {
            get { return proxyFactory; }
            set
            {
                // For nullable enums the lifted != treats null and null as equal, and null and any
                // member as different, so clearing back to null also raises both notifications.
                if (proxyFactory != value)
                {
                    SendPropertyChanging("ProxyFactory");
                    proxyFactory = value;
                    SendPropertyChanged("ProxyFactory");
                }
            }
        }

        /// <summary>
        /// A nullable bool gives three states: null as set here, true, or false. Since DefaultValue
        /// is null, only an explicit true or false differs from the default in the grid.
        /// </summary>
        private bool? generateStatistics = null;
        [DisplayName("Generate Statistics")]
        [Description("If enabled, NHibernate will collect statistics useful for performance tuning.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? GenerateStatistics
        {
            get { return generateStatistics; }
            set
            {
                // The lifted != compares both presence and value, so null to true, true to false
                // and false to null each raise both notifications.
                if (generateStatistics != value)
                {
                    SendPropertyChanging("GenerateStatistics");
                    generateStatistics = value;
                    SendPropertyChanged("GenerateStatistics");
                }
            }
        }

        /// <summary>
        /// The int? type keeps 0, which per the description disables default outer join fetching,
        /// distinct from null; going from null to 0 counts as a change.
        /// </summary>
        private int? maxFetchDepth = null;
        [DisplayName("Max Fetch Depth")]
        [Description("Sets a maximum \"depth\" for the outer join fetch tree for single-ended associations (one-to-one, many-to-one). A 0 disables default outer join fetching.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public int? MaxFetchDepth
        {
            get { return maxFetchDepth; }
            set
            {
                if (maxFetchDepth != value)
                {
                    SendPropertyChanging("MaxFetchDepth");
                    maxFetchDepth = value;
                    SendPropertyChanged("MaxFetchDepth");
                }
            }
        }

        private int? defaultBatchFetchSize = null;
        [DisplayName("Default Batch Fetch Size")]
        [Description("Sets a default size for NHibernate batch fetching of associations. Recommended values 4, 8, 16.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public int? DefaultBatchFetchSize
        {
            get { return defaultBatchFetchSize; }
            // The setter does not check the range: any int, including 0 or negatives, is stored as
            // given, and the recommended 4, 8 and 16 are not enforced.
            set
            {
                if (defaultBatchFetchSize != value)
                {
                    SendPropertyChanging("DefaultBatchFetchSize");
                    defaultBatchFetchSize = value;
                    SendPropertyChanged("DefaultBatchFetchSize");
                }
            }
        }

        /// <summary>
        /// Uses the nullable enum pattern: the value is null until set, and null is also its
        /// DefaultValue.
        /// </summary>
        private HibernateEntityMode? defaultEntityMode = null;
        [DisplayName("Default Entity Mode")]
        [Description("Sets a default mode for entity representation for all sessions opened from this SessionFactory.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public HibernateEntityMode? DefaultEntityMode
        {
            get { return defaultEntityMode; }
            set
            {
                if (defaultEntityMode != value)
                {
                    SendPropertyChanging("DefaultEntityMode");
                    defaultEntityMode = value;
                    SendPropertyChanged("DefaultEntityMode");
                }
            }
        }

        /// <summary>
        /// Declared without an access modifier, so it is private like the other backing fields; as
        /// a string field it starts as null.
        /// </summary>
        string defaultCatalog;
        [DisplayName("Default Catalog")]
        [Description("Qualifies unqualified table names with the given catalog in generated SQL.")]
        [Category("Configuration")]
        public string DefaultCatalog
        {
            get { return defaultCatalog; }
            set
            {
                if (defaultCatalog != value)
                {
                    SendPropertyChanging("DefaultCatalog");
                    defaultCatalog = value;
                    SendPropertyChanged("DefaultCatalog");
                }
            }
        }
        
        string defaultSchema;
        [DisplayName("Default Schema")]
        [Description("Qualify unqualified table names with the given schema/tablespace in generated SQL.")]
        [Category("Configuration")]
        public string DefaultSchema
        {
            get { return defaultSchema; }
            set
            {
                if (defaultSchema != value)
                {
                    SendPropertyChanging("DefaultSchema");
                    defaultSchema = value;
                    SendPropertyChanged("DefaultSchema");
                }
            }
        }

        private bool? showSQL = null;
        [DisplayName("Show SQL")]
        [Description("Write all SQL statements to console.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? ShowSQL
        {
            get { return showSQL; }
            set
            {
                // ShowSQL and FormatSQL are independent fields, so setting one never notifies for
                // the other.
                if (showSQL != value)
                {
                    SendPropertyChanging("ShowSQL");
                    showSQL = value;
                    SendPropertyChanged("ShowSQL");
                }
            }
        }

        private bool? formatSQL = null;
        [DisplayName("Format SQL")]
        [Description("Pretty print the SQL in the log and console.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? FormatSQL
        {
            get { return formatSQL; }
            set
            {
                if (formatSQL != value)
                {
                    SendPropertyChanging("FormatSql");
                    formatSQL = value;
                    SendPropertyChanged("FormatSql");
                }
            }
        }

        private bool? useOuterJoin = null;
        [DisplayName("Use Outer-Join")]
        [Description("Enables outer-join fetching.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? UseOuterJoin
        {
            get { return useOuterJoin; }
            set
            {
                if (useOuterJoin != value)
                {
                    SendPropertyChanging("UseOuterJoin");
                    useOuterJoin = value;
                    SendPropertyChanged("UseOuterJoin");
                }
            }
        }

        /// <summary>
        /// Without an initializer this nullable field still starts as null, the same as the fields
        /// with an explicit = null.
        /// </summary>
        private bool? useProxyValidator;
        [DisplayName("Use Proxy Validator")]
        [Description("Enables or disables validation of interfaces or classes specified as proxies. Enabled by default.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? UseProxyValidator
        {
            get { return useProxyValidator; }
            set
            {
                if (useProxyValidator != value)
                {
                    SendPropertyChanging("UseProxyValidator");
                    useProxyValidator = value;
                    SendPropertyChanged("UseProxyValidator");
                }
            }
        }

        /// <summary>
        /// The setter stores any text without checking that it names an existing type; null means
        /// no class name has been entered.
        /// </summary>
        string transactionFactoryClass;
        [DisplayName("Transaction Factory Class")]
        [Description("The class name of a custom ITransactionFactory implementation, defaults to the built-in AdoNetTransactionFactory.")]
        [Category("Configuration")]
        public string TransactionFactoryClass
        {
            get { return transactionFactoryClass; }
            set
            {
                if (transactionFactoryClass != value)
                {
                    SendPropertyChanging("TransactionFactoryClass");
                    transactionFactoryClass = value;
                    SendPropertyChanged("TransactionFactoryClass");
                }
            }
        }

        /// <summary>
        /// Null until set; with DefaultValue(null), the grid's Reset returns it to null.
        /// </summary>
        private bool? useSQLComments = null;
        [DisplayName("Use SQL Comments")]
        [Description("If turned on, NHibernate will generate comments inside the SQL, for easier debugging, defaults to false.")]
        [Category("Configuration")]
		[DefaultValue(null)]
		public bool? UseSQLComments
        {
            get { return useSQLComments; }
            set
            {
                if (useSQLComments != value)
                {
                    SendPropertyChanging("UseSQLComments");
                    useSQLComments = value;
                    SendPropertyChanged("UseSQLComments");
                }
            }
        }

        #endregion

        #region NHibernate Cache

        /// <summary>
        /// Properties in the "NHibernate Cache" category appear under their own heading because the
        /// page sets PropertySort.Categorized.
        /// </summary>
        string cacheProviderClass;
        [DisplayName("Cache Provider Class")]
        [Description("The class name of a custom ICacheProvider implementation.")]
        [Category("NHibernate Cache")]
        public string CacheProviderClass
        {
            get { return cacheProviderClass; }
            set
            {
                if (cacheProviderClass != value)
                {
                    SendPropertyChanging("CacheProviderClass");
                    cacheProviderClass = value;
                    SendPropertyChanged("CacheProviderClass");
                }
            }
        }

        /// <summary>
        /// Class name settings like this one are only stored as strings; this class does no type
        /// lookup or loading for them.
        /// </summary>
        string cacheQueryCacheFactory;
        [DisplayName("Query Cache Factory")]
        [Description("The class name of a custom IQueryCacheFactory, interface, defaults to the built-in StandardQueryCacheFactory.")]
        [Category("NHibernate Cache")]
        public string CacheQueryCacheFactory
        {
            get { return cacheQueryCacheFactory; }
            set
            {
                if (cacheQueryCacheFactory != value)
                {
                    SendPropertyChanging("CacheQueryCacheFactory");
                    cacheQueryCacheFactory = value;
                    SendPropertyChanged("CacheQueryCacheFactory");
                }
            }
        }

        string cacheRegionPrefix;
        [DisplayName("Cache Region Prefix")]
        [Description("A prefix to use for second-level cache region names.")]
        [Category("NHibernate Cache")]
        public string CacheRegionPrefix
        {
            get { return cacheRegionPrefix; }
            set
            {
                if (cacheRegionPrefix != value)
                {
                    SendPropertyChanging("CacheRegionPrefix");
                    cacheRegionPrefix = value;
                    SendPropertyChanged("CacheRegionPrefix");
                }
            }
        }

        /// <summary>
        /// Like the other cache switches, this starts as null rather than false, so an unset value
        /// can be told apart from an explicit false.
        /// </summary>
        private bool? useSecondLevelCache;
        [DisplayName("Use Second-Level Cache")]
        [Description("Can be used to completely disable the second level cache, which is enabled by default for classes which specify a <cache> mapping.")]
        [Category("NHibernate Cache")]
		[DefaultValue(null)]
		public bool? UseSecondLevelCache
        {
            get { return useSecondLevelCache; }
            set
            {
                if (useSecondLevelCache != value)
                {
                    SendPropertyChanging("UseSecondLevelCache");
                    useSecondLevelCache = value;
                    SendPropertyChanged("UseSecondLevelCache");
                }
            }
        }

        private bool? cacheUseMinimalPuts;
        [DisplayName("Use Minimal Puts")]
        [Description("Optimize second-level cache operation to minimize writes, at the cost of more frequent reads(useful for clustered caches).")]
        [Category("NHibernate Cache")]
		[DefaultValue(null)]
		public bool? CacheUseMinimalPuts
        {
            get { return cacheUseMinimalPuts; }
            set
            {
                if (cacheUseMinimalPuts != value)
                {
                    SendPropertyChanging("CacheUseMinimalPuts");
                    cacheUseMinimalPuts = value;
                    SendPropertyChanged("CacheUseMinimalPuts");
                }
            }
        }

        private bool? cacheUseQueryCache;
        [DisplayName("Use Query Cache")]
        [Description("Enable the query cache, individual queries still have to be set cacheable.")]
        [Category("NHibernate Cache")]
		[DefaultValue(null)]
		public bool? CacheUseQueryCache
        {
            get { return cacheUseQueryCache; }
            set
            {
                if (cacheUseQueryCache != value)
                {
                    SendPropertyChanging("CacheUseQueryCache");
                    cacheUseQueryCache = value;
                    SendPropertyChanged("CacheUseQueryCache");
                }
            }
        }

        /// <summary>
        /// The grid groups by the Category attribute, not by the source region, so this setting is
        /// listed under Configuration.
        /// </summary>
        private string querySubstitutions;
        [DisplayName("Query Substitutions")]
        [Description("Is used to map from tokens in NHibernate queries to SQL tokens (tokens might be function or literal names, for example).")]
        [Category("Configuration")]
        public string QuerySubstitutions
        {
            get { return querySubstitutions; }
            set
            {
                // The whole substitution list is one string, and the setter stores it as given
                // without splitting or validating the tokens.
                if (querySubstitutions != value)
                {
                    SendPropertyChanging("QuerySubstitutions");
                    querySubstitutions = value;
                    SendPropertyChanged("QuerySubstitutions");
                }
            }
        }
        #endregion
	}
}
