/*
 * Saves and restores the Hibernate-specific part of a model's settings as XML attributes, on top
 * of the general settings handled by the base serializer. Each writer method calls into the base
 * first and then adds attributes, mostly only when a value differs from its usual default or is
 * set at all. Each reader method looks the same names up with GetAttribute and assigns only what
 * it finds, so a missing attribute leaves the value already on the settings object in place. Write
 * and read must use identical attribute names: FormatSql and UseSqlComments, for example, differ
 * in case from the properties they store.
 */
using System;

namespace EntityDeveloper.NHibernate.Serialization {
    /// <summary>
    /// Provides model serialization for hbm model settings
    /// </summary>
    internal class HibernateSettingsSerializer : EntityDeveloper.Serialization.ModelSettingsSerializer {
        /// <summary>
        /// Initializes a new instance of the <see cref="HibernateSettingsSerializer"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public HibernateSettingsSerializer(ContextModel model) : base(model) {
        }

        /// <summary>
        /// Writes the model settings options.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteModelSettingsOptions(System.Xml.XmlTextWriter writer) {
            // Base options are written first, so these attributes are added to the same element
            // the base has already opened.
            base.WriteModelSettingsOptions(writer);

            // Throws InvalidCastException if the model's settings are not HibernateModelSettings.
            // The repeated casts below reach the same object through Model.Settings.
            HibernateModelSettings settings = (HibernateModelSettings)Model.Settings;

            if (((HibernateModelSettings)Model.Settings).IncludeForeignKeysInModel)
            {
                // Only true is ever written, and it is lowercased to true, unlike the True/False
                // form bool.ToString gives elsewhere; bool.Parse accepts either case on read.
                writer.WriteAttributeString("IncludeForeignKeysInModel", ((HibernateModelSettings)Model.Settings).IncludeForeignKeysInModel.ToString().ToLower());
            }

            if (!settings.PreserveColumnDetails)
            {
                // Written only when false, as False. When the attribute is absent the reader keeps
                // the settings object's current value.
                writer.WriteAttributeString("PreserveColumnDetails", settings.PreserveColumnDetails.ToString());
            }

            if (!settings.PreserveColumnType)
            {
                writer.WriteAttributeString("PreserveColumnType", settings.PreserveColumnType.ToString());
            }

            // Bag is treated as the default and omitted. For example, Set is written as
            // DefaultCollectionType="Set" and read back by name through Enum.Parse.
            if (settings.DefaultCollectionType != HibernateCollectionType.Bag)
            {
                writer.WriteAttributeString("DefaultCollectionType", settings.DefaultCollectionType.ToString());
            }

            if (!settings.DefaultCollectionGeneric)
            {
                writer.WriteAttributeString("DefaultCollectionGeneric", settings.DefaultCollectionGeneric.ToString());
            }

            // String is treated as the default enum storage mode and is not written.
            if (settings.DefaultEnumStorageMode != HibernateEnumStorageMode.String)
            {
                writer.WriteAttributeString("DefaultEnumStorageMode", settings.DefaultEnumStorageMode.ToString());
            }
        }

        /// <summary>
        /// Writes the configuration.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteConfiguration(System.Xml.XmlTextWriter writer) {
            // Opens a Configuration element of its own and closes it at the end, so every
            // attribute below belongs to it rather than to the settings element.
            writer.WriteStartElement("Configuration");

            HibernateConfigurationSettings settings = ((HibernateModelSettings)Model.Settings).ConfigurationSettings;
            // Nullable values are written only when set; ToString on a nullable with a value gives
            // the value's own text, for example MaxFetchDepth 3 becomes "3".
            if (settings.ProxyFactory.HasValue) {
                writer.WriteAttributeString("ProxyFactory", settings.ProxyFactory.ToString());
            }

            if (!string.IsNullOrEmpty(settings.DriverClass)) {
                writer.WriteAttributeString("DriverClass", settings.DriverClass);
            }

            if (!string.IsNullOrEmpty(settings.DialectClass)) {
                writer.WriteAttributeString("DialectClass", settings.DialectClass);
            }

            // Exactly one of these two attributes is written: EnableSaveConfiguration when saving
            // is off, otherwise SeparateConfigFile. The separate-file choice is therefore stored
            // only while saving is enabled.
            if (!settings.EnableSaveConfiguration)
            {
                writer.WriteAttributeString("EnableSaveConfiguration", settings.EnableSaveConfiguration.ToString());
            } else
            {
                writer.WriteAttributeString("SeparateConfigFile", settings.SeparateConfigFile.ToString());
            }            

            // String settings are skipped when null or empty, so an empty string and an unset
            // value save the same way.
            if (!string.IsNullOrEmpty(settings.CacheProviderClass))
            {
                writer.WriteAttributeString("CacheProviderClass", settings.CacheProviderClass);
            }

            if (!string.IsNullOrEmpty(settings.CacheQueryCacheFactory)) {
                writer.WriteAttributeString("CacheQueryCacheFactory", settings.CacheQueryCacheFactory);
            }

            if (!string.IsNullOrEmpty(settings.CacheRegionPrefix)) {
                writer.WriteAttributeString("CacheRegionPrefix", settings.CacheRegionPrefix);
            }

            if (!string.IsNullOrEmpty(settings.QuerySubstitutions)) {
                writer.WriteAttributeString("QuerySubstitutions", settings.QuerySubstitutions);
            }

            if (!string.IsNullOrEmpty(settings.TransactionFactoryClass)) {
                writer.WriteAttributeString("TransactionFactoryClass", settings.TransactionFactoryClass);
            }

            if (!string.IsNullOrEmpty(settings.DefaultCatalog)) {
                writer.WriteAttributeString("DefaultCatalog", settings.DefaultCatalog);
            }

            if (!string.IsNullOrEmpty(settings.DefaultSchema)) {
                writer.WriteAttributeString("DefaultSchema", settings.DefaultSchema);
            }

            if (settings.DefaultEntityMode.HasValue) {
                writer.WriteAttributeString("DefaultEntityMode", settings.DefaultEntityMode.ToString());
            }

            if (settings.MaxFetchDepth.HasValue) {
                writer.WriteAttributeString("MaxFetchDepth", settings.MaxFetchDepth.ToString());
            }

            if (settings.DefaultBatchFetchSize.HasValue) {
                writer.WriteAttributeString("DefaultBatchFetchSize", settings.DefaultBatchFetchSize.ToString());
            }

            if (settings.UseSecondLevelCache.HasValue) {
                writer.WriteAttributeString("UseSecondLevelCache", settings.UseSecondLevelCache.ToString());
            }

            if (settings.CacheUseMinimalPuts.HasValue) {
                writer.WriteAttributeString("CacheUseMinimalPuts", settings.CacheUseMinimalPuts.ToString());
            }

            if (settings.CacheUseQueryCache.HasValue) {
                writer.WriteAttributeString("CacheUseQueryCache", settings.CacheUseQueryCache.ToString());
            }

            if (settings.GenerateStatistics.HasValue) {
                writer.WriteAttributeString("GenerateStatistics", settings.GenerateStatistics.ToString());
            }

            if (settings.ShowSQL.HasValue) {
                writer.WriteAttributeString("ShowSQL", settings.ShowSQL.ToString());
            }

            if (settings.FormatSQL.HasValue) {
                // The attribute is named FormatSql while the property is FormatSQL;
                // ReadConfiguration looks up the same FormatSql spelling.
                writer.WriteAttributeString("FormatSql", settings.FormatSQL.ToString());
            }

            if (settings.UseOuterJoin.HasValue) {
                writer.WriteAttributeString("UseOuterJoin", settings.UseOuterJoin.ToString());
            }

            if (settings.UseSQLComments.HasValue) {
                // As with FormatSql, the attribute spelling UseSqlComments differs in case from
                // the property and must match the lookup on read.
                writer.WriteAttributeString("UseSqlComments", settings.UseSQLComments.ToString());
            }

            if (settings.UseProxyValidator.HasValue) {
                writer.WriteAttributeString("UseProxyValidator", settings.UseProxyValidator.ToString());
            }

            // Closes the Configuration element opened at the start; every attribute must be
            // written before this call.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the model settings options.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void ReadModelSettingsOptions(System.Xml.XmlTextReader reader) {
            // Base options are read first from the same element; this method does not move the
            // reader.
            base.ReadModelSettingsOptions(reader);

            HibernateModelSettings settings = (HibernateModelSettings)Model.Settings;

            string attributeValue;
            // GetAttribute returns null when the attribute is absent, and the null check keeps the
            // current value. A present but empty value reaches bool.Parse, which throws
            // FormatException.
            attributeValue = reader.GetAttribute("PreserveColumnDetails");
            if (attributeValue != null)
            {
                settings.PreserveColumnDetails = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("IncludeForeignKeysInModel");
            // Here an empty value is skipped as well, because IsNullOrEmpty is used instead of a
            // null test.
            if (!string.IsNullOrEmpty(attributeValue))
            {
                ((HibernateModelSettings)Model.Settings).IncludeForeignKeysInModel = Boolean.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("PreserveColumnType");
            if (attributeValue != null)
            {
                settings.PreserveColumnType = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("DefaultCollectionType");
            if (attributeValue != null)
            {
                // Enum.Parse matches by name and throws ArgumentException for a name that is not a
                // member of the enum.
                settings.DefaultCollectionType =
                    (HibernateCollectionType)Enum.Parse(typeof(HibernateCollectionType), attributeValue);
            }

            attributeValue = reader.GetAttribute("DefaultCollectionGeneric");
            if (attributeValue != null) {
                settings.DefaultCollectionGeneric = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("DefaultEnumStorageMode");
            if (attributeValue != null)
            {
                settings.DefaultEnumStorageMode =
                    (HibernateEnumStorageMode)Enum.Parse(typeof(HibernateEnumStorageMode), attributeValue);
            }
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void ReadConfiguration(System.Xml.XmlTextReader reader) {
            // Reads attributes from whatever element the reader is on when called, in any order,
            // since each lookup is by name.
            HibernateConfigurationSettings settings = ((HibernateModelSettings)Model.Settings).ConfigurationSettings;

            string attributeValue = reader.GetAttribute("ProxyFactory");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.ProxyFactory = 
                    (HibernateConfigurationProxyFactory)Enum.Parse(typeof(HibernateConfigurationProxyFactory), attributeValue);
            } else {
                // Unlike the other settings, a missing ProxyFactory resets the value to null
                // instead of keeping the previous one. This mirrors the writer, which omits it
                // only when it has no value.
                settings.ProxyFactory = null;
            }

            attributeValue = reader.GetAttribute("DriverClass");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DriverClass = attributeValue;
            }

            attributeValue = reader.GetAttribute("DialectClass");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DialectClass = attributeValue;
            }

            // Both flags are read independently. After a write with saving disabled,
            // SeparateConfigFile is absent and keeps whatever value the settings object already
            // had.
            attributeValue = reader.GetAttribute("EnableSaveConfiguration");
            if (!string.IsNullOrEmpty(attributeValue))
            {
                settings.EnableSaveConfiguration = Boolean.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("SeparateConfigFile");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.SeparateConfigFile = Boolean.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("CacheProviderClass");
            if (!string.IsNullOrEmpty(attributeValue))
            {
                settings.CacheProviderClass = attributeValue;
            }

            attributeValue = reader.GetAttribute("CacheQueryCacheFactory");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.CacheQueryCacheFactory = attributeValue;
            }

            attributeValue = reader.GetAttribute("CacheRegionPrefix");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.CacheRegionPrefix = attributeValue;
            }

            attributeValue = reader.GetAttribute("QuerySubstitutions");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.QuerySubstitutions = attributeValue;
            }

            attributeValue = reader.GetAttribute("TransactionFactoryClass");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.TransactionFactoryClass = attributeValue;
            }

            attributeValue = reader.GetAttribute("DefaultCatalog");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DefaultCatalog = attributeValue;
            }

            attributeValue = reader.GetAttribute("DefaultSchema");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DefaultSchema = attributeValue;
            }

            attributeValue = reader.GetAttribute("DefaultEntityMode");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DefaultEntityMode = (HibernateEntityMode)Enum.Parse(typeof (HibernateEntityMode), attributeValue);
            }

            attributeValue = reader.GetAttribute("MaxFetchDepth");
            if (!string.IsNullOrEmpty(attributeValue)) {
                // int.Parse throws FormatException for non-numeric text and OverflowException for
                // values outside Int32.
                settings.MaxFetchDepth = int.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("DefaultBatchFetchSize");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.DefaultBatchFetchSize = int.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("UseSecondLevelCache");
            if (!string.IsNullOrEmpty(attributeValue)) {
                // The nullable boolean settings become non-null only when their attribute is
                // present; absent ones keep their earlier value, which may still be null.
                settings.UseSecondLevelCache = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("CacheUseMinimalPuts");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.CacheUseMinimalPuts = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("CacheUseQueryCache");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.CacheUseQueryCache = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("GenerateStatistics");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.GenerateStatistics = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("ShowSQL");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.ShowSQL = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("FormatSql");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.FormatSQL = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("UseOuterJoin");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.UseOuterJoin = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("UseSqlComments");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.UseSQLComments = bool.Parse(attributeValue);
            }

            attributeValue = reader.GetAttribute("UseProxyValidator");
            if (!string.IsNullOrEmpty(attributeValue)) {
                settings.UseProxyValidator = bool.Parse(attributeValue);
            }
        }
    }
}
