// Own code: the MySQL Entity Framework provider's settings as the provider code reads them (ConfigAccessor) and
// the configuration object applications set them through (MySqlEntityProviderConfig.Instance).
using Devart.Data.MySql.Entity.Configuration;

namespace Devart.Common.Entity
{
    /// <summary>
    /// These are the settings as the provider reads them. Each field is created once, when the
    /// class is first used, and is shared by the whole process. A change is therefore seen by every
    /// query generated after it.
    /// </summary>
    internal static class ConfigAccessor
    {
        public static readonly ConfigAccessorInstance Instance = new ConfigAccessorInstance();
        public static readonly DmlSettings DmlConfig = new DmlSettings();
        public static readonly CodeFirstSettings CodeFirstConfig = new CodeFirstSettings();
        public static readonly DdlSettings DdlConfig = new DdlSettings();
        public static readonly QuerySettings QueryConfig = new QuerySettings();
        public static readonly SqlFormattingSettings SqlFormattingConfig = new SqlFormattingSettings();
        public static readonly WorkaroundSettings WorkaroundConfig = new WorkaroundSettings();
    }

    internal class ConfigAccessorInstance
    {
        private readonly ProviderConfigSettings config = new ProviderConfigSettings();

        /// <summary>
        /// This always returns the same object, so a change made through it stays in effect for
        /// later callers.
        /// </summary>
        public ProviderConfigSettings GetConfig()
        {
            return config;
        }
    }

    internal class ProviderConfigSettings
    {
        // The database (schema) of the connection is what DatabaseManager creates and drops.
        public DeleteDatabaseBehaviour DeleteDatabaseBehaviour { get; set; } = DeleteDatabaseBehaviour.Database;
    }

    internal class DmlSettings
    {
        public readonly BatchUpdateSettings BatchUpdateConfig = new BatchUpdateSettings();
    }

    internal class BatchUpdateSettings
    {
        /// <summary>
        /// Batching is off by default. When it is on, 30 statements go in a batch, and the
        /// concurrency check is on unless it is cleared.
        /// </summary>
        public bool Enabled { get; set; }
        public int BatchSize { get; set; } = 30;
        public bool AsynchronousBatch { get; set; }
        public bool ConcurrencyCheck { get; set; } = true;
    }

    internal class CodeFirstSettings
    {
        public bool RemoveSchemaFromDefaultConstraintName { get; set; }
        public bool AddTableNameInDefaultIndexName { get; set; }
        public bool TruncateLongDefaultNames { get; set; }
    }

    internal class DdlSettings
    {
        public readonly ForeignKeySettings ForeignKeyConfig = new ForeignKeySettings();
    }

    internal class ForeignKeySettings
    {
        /// <summary>
        /// Foreign keys are written by default, but indexes for them are not.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public bool IndexCreation { get; set; }
    }

    [System.Flags]
    internal enum OptimizationFlags
    {
        None = 0
    }

    internal class QuerySettings
    {
        public bool NoEscapeLike { get; set; }
        public bool UseCSharpNullComparisonBehavior { get; set; }
        public OptimizationFlags Optimizations { get; set; }
    }

    internal class SqlFormattingSettings
    {
        public bool ExtraSpaces { get; set; }
        public bool MultilineStatements { get; set; }
        public bool Indents { get; set; }
        public bool ColumnListStacking { get; set; }
        /// <summary>
        /// Only Activate and Deactivate change Enabled. The four style flags keep their values
        /// while formatting is off.
        /// </summary>
        public bool Enabled { get; private set; }

        public void Activate()
        {
            Enabled = true;
        }

        public void Deactivate()
        {
            Enabled = false;
        }
    }

    internal class WorkaroundSettings
    {
        public bool IgnoreSchemaName { get; set; }
        public bool IgnoreDboSchema { get; set; }
        public bool DisableQuoting { get; set; }
        public bool UseInvariantProviderManifestToken { get; set; }
    }
}

namespace Devart.Data.MySql.Entity.Configuration
{
    [System.Flags]
    public enum QueryOptimizations
    {
        None = 0
    }

    public enum MySqlStorageEngine
    {
        Default,
        InnoDB,
        MyISAM,
        Memory
    }

    // The provider configuration: set from code or read from the <Devart.Data.MySql.Entity> section.
    public class MySqlEntityProviderConfig
    {
        private static MySqlEntityProviderConfig instance;

        private MySqlEntityProviderConfig()
        {
            // Every options object is created here, so none of the public properties is ever null.
            QueryOptions = new MySqlEntityProviderQueryConfig();
            DmlOptions = new MySqlEntityProviderDmlConfig();
            CodeFirstOptions = new MySqlEntityProviderCodeFirstConfig();
            DatabaseScript = new MySqlEntityProviderDatabaseScriptConfig();
            SqlFormatting = new MySqlEntityProviderSqlFormattingConfig();
            Workarounds = new MySqlEntityProviderWorkaroundConfig();
        }

        public static MySqlEntityProviderConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    // The instance is stored before the section is read. Code reached from
                    // GetSection that reads Instance then gets this object instead of making a
                    // second one. If GetSection throws, the object stays stored, and later calls
                    // return it without reading the section again.
                    instance = new MySqlEntityProviderConfig();
                    // The returned section object is not used here; only the reading of the
                    // section matters.
                    System.Configuration.ConfigurationManager.GetSection("Devart.Data.MySql.Entity");
                }
                return instance;
            }
        }

        public MySqlEntityProviderQueryConfig QueryOptions { get; private set; }
        public MySqlEntityProviderDmlConfig DmlOptions { get; private set; }
        public MySqlEntityProviderCodeFirstConfig CodeFirstOptions { get; private set; }
        public MySqlEntityProviderDatabaseScriptConfig DatabaseScript { get; private set; }
        public MySqlEntityProviderSqlFormattingConfig SqlFormatting { get; private set; }
        public MySqlEntityProviderWorkaroundConfig Workarounds { get; private set; }
    }

    public class MySqlEntityProviderDmlConfig
    {
        internal MySqlEntityProviderDmlConfig()
        {
            // BatchUpdates is created here, so it is never null.
            BatchUpdates = new MySqlEntityProviderBatchUpdateConfig();
        }

        public MySqlEntityProviderBatchUpdateConfig BatchUpdates { get; private set; }

        // The function whose value an inserted row's server-made Guid key is read back with.
        public string LastInsertGuidFunction { get; set; }
    }

    public class MySqlEntityProviderDatabaseScriptConfig
    {
        internal MySqlEntityProviderDatabaseScriptConfig()
        {
            // The three option objects are created here, so none of them is ever null.
            Schema = new MySqlEntityProviderDatabaseScriptConfigurationSection.CopyFromSchemaElement();
            Table = new MySqlEntityProviderTableConfig();
            ForeignKey = new MySqlEntityProviderForeignKeyConfig();
        }

        public MySqlEntityProviderDatabaseScriptConfigurationSection.CopyFromSchemaElement Schema { get; private set; }
        public MySqlEntityProviderTableConfig Table { get; private set; }
        public MySqlEntityProviderForeignKeyConfig ForeignKey { get; private set; }
    }

    public class MySqlEntityProviderTableConfig
    {
        internal MySqlEntityProviderTableConfig()
        {
        }

        public MySqlStorageEngine StorageEngine { get; set; }
        public string Tablespace { get; set; }
    }

    public partial class MySqlEntityProviderDatabaseScriptConfigurationSection
    {
        // The schema (database) options of the script: character set and collation.
        public class CopyFromSchemaElement
        {
            public string CharacterSet { get; set; }
            public string Collate { get; set; }
        }
    }
}
