/*
 * Static registry holding one shared instance of each provider service, created in the static
 * constructor and exposed through getters; the setters are private and called only there, so the
 * references are fixed for the life of the process. After creating them, the constructor enables
 * batching from MigrationDefaults.IsConfigured, which runs MigrationDefaults' static
 * initialization and so yields true.
 */
namespace Devart.Common.Entity
{
    internal class ServiceLocator
    {
        private static SqlDialect sqlDialect;
        private static FeatureOptions providerOptions;
        private static ColumnNameFormatter columnNameFormatter;
        private static GenerationOptions serviceRegistrar;
        private static ProviderFlags providerFlags;
        private static ModelOptions schemaFilterFactory;

        /// <summary>
        /// Private, so the type is used only through its static members.
        /// </summary>
        private ServiceLocator()
        {
        }

        static ServiceLocator()
        {
            SetSqlDialect(new SqlDialect());
            SetProviderOptions(new FeatureOptions());
            SetColumnNameFormatter(new ColumnNameFormatter());
            SetServiceRegistrar(new GenerationOptions());
            // Must come before the SetBatchEnabled call below, which acts on the instance
            // GetProviderFlags returns.
            SetProviderFlags(new ProviderFlags());
            SetSchemaFilterFactory(new ModelOptions());
            GetProviderFlags().SetBatchEnabled(MigrationDefaults.IsConfigured());
        }

        public static SqlDialect GetSqlDialect()
        {
            return sqlDialect;
        }

        private static void SetSqlDialect(SqlDialect value)
        {
            sqlDialect = value;
        }

        public static FeatureOptions GetProviderOptions()
        {
            return providerOptions;
        }

        private static void SetProviderOptions(FeatureOptions value)
        {
            providerOptions = value;
        }

        public static ColumnNameFormatter GetColumnNameFormatter()
        {
            return columnNameFormatter;
        }

        private static void SetColumnNameFormatter(ColumnNameFormatter value)
        {
            columnNameFormatter = value;
        }

        public static GenerationOptions GetServiceRegistrar()
        {
            return serviceRegistrar;
        }

        private static void SetServiceRegistrar(GenerationOptions value)
        {
            serviceRegistrar = value;
        }

        /// <summary>
        /// SchemaFilterBase reads this on every AddTableName and FormatName call, so flag changes
        /// affect filters built afterwards.
        /// </summary>
        public static ProviderFlags GetProviderFlags()
        {
            return providerFlags;
        }

        private static void SetProviderFlags(ProviderFlags value)
        {
            providerFlags = value;
        }

        public static ModelOptions GetSchemaFilterFactory()
        {
            return schemaFilterFactory;
        }

        private static void SetSchemaFilterFactory(ModelOptions value)
        {
            schemaFilterFactory = value;
        }
    }
}
