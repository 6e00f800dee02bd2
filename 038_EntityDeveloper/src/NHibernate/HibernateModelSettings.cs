/*
 * Holds model-wide NHibernate defaults on top of ModelSettings: whether foreign keys are included
 * in the model, whether column details and types are preserved, the default collection type and
 * genericity, the enum storage mode, and a nested configuration-settings object. Each setter
 * raises SendPropertyChanging/SendPropertyChanged only when the value actually changes.
 * CreateModelFirstSettings overrides the base factory so that the ModelFirstSettings property can
 * hand out the NHibernate-specific type.
 */
using EntityDeveloper.Mapping;

namespace EntityDeveloper.NHibernate
{
	public class HibernateModelSettings : ModelSettings
	{
        #region ctors

        /// <summary>
        /// Sets the base connection-string and identity-generator defaults as well as this class's
        /// own. DefaultCollectionType is not set here and keeps its enum's default value.
        /// </summary>
        public HibernateModelSettings()
		{
			this.ConnectionStringInAppConfig = false;
			this.DefaultIdentityGenerator = new AssignedGenerator();
			this.preserveColumnDetails = true;
			this.preserveColumnType = true;
			this.defaultCollectionGeneric = true;
			this.includeForeignKeysInModel = false;
			this.defaultEnumStorageMode = HibernateEnumStorageMode.Integer;
			this.configurationSettings = new HibernateConfigurationSettings();
		}

        #endregion ctors

        #region external api

        /// <summary>
        /// Hides the base property with a typed view. The cast succeeds only while the base
        /// instance is a HibernateModelFirstSettings, which the CreateModelFirstSettings override
        /// supplies.
        /// </summary>
        public new HibernateModelFirstSettings ModelFirstSettings
        {
            get
            {
                return (HibernateModelFirstSettings)base.ModelFirstSettings;
            }
        }

        protected override ModelFirstSettings CreateModelFirstSettings()
        {
            return new HibernateModelFirstSettings();
        }

        public bool IncludeForeignKeysInModel
        {
            get
            {
                return this.includeForeignKeysInModel;
            }
            set
            {
                if (this.includeForeignKeysInModel != value)
                {
                    this.SendPropertyChanging("IncludeForeignKeysInModel");
                    this.includeForeignKeysInModel = value;
                    this.SendPropertyChanged("IncludeForeignKeysInModel");
                }
            }
        }

        public bool PreserveColumnDetails
        {
            get
            {
                return this.preserveColumnDetails;
            }
            set
            {
                if (this.preserveColumnDetails != value)
                {
                    this.SendPropertyChanging("PreserveColumnDetails");
                    this.preserveColumnDetails = value;
                    this.SendPropertyChanged("PreserveColumnDetails");
                }
            }
        }

        public bool PreserveColumnType
        {
            get
            {
                return this.preserveColumnType;
            }
            set
            {
                if (this.preserveColumnType != value)
                {
                    this.SendPropertyChanging("PreserveColumnType");
                    this.preserveColumnType = value;
                    this.SendPropertyChanged("PreserveColumnType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the default collection type - array, bag, list, etc.
        /// </summary>
        /// <value>
        /// The type of the collection.
        /// </value>
        public HibernateCollectionType DefaultCollectionType
        {
            // A value equal to the current one raises no change events, as in every other setter
            // here.
            get
            {
                return this.defaultCollectionType;
            }
            set
            {
                if (this.defaultCollectionType != value)
                {
                    this.SendPropertyChanging("DefaultCollectionType");
                    this.defaultCollectionType = value;
                    this.SendPropertyChanged("DefaultCollectionType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the default enum storage mode - numeric, string, etc.
        /// </summary>
        /// <value>
        /// The type of the enum.
        /// </value>
        public HibernateEnumStorageMode DefaultEnumStorageMode
        {
            get
            {
                return this.defaultEnumStorageMode;
            }
            set
            {
                if (value != this.defaultEnumStorageMode)
                {
                    this.SendPropertyChanging("DefaultEnumStorageMode");
                    this.defaultEnumStorageMode = value;
                    this.SendPropertyChanged("DefaultEnumStorageMode");
                }
            }
        }

		/// <summary>
		/// Gets or sets whether references to collections are generic by default.
		/// </summary>
		/// <value>
		/// The generic.
		/// </value>
		public bool DefaultCollectionGeneric
		{
			get
			{
				return this.defaultCollectionGeneric;
			}
			set
			{
				if (this.defaultCollectionGeneric != value)
				{
					this.SendPropertyChanging("DefaultCollectionGeneric");
					this.defaultCollectionGeneric = value;
					this.SendPropertyChanged("DefaultCollectionGeneric");
				}
			}
		}

        /// <summary>
        /// NHibernate configuration settings.
        /// </summary>
        /// <value>
        /// The configuration settings.
        /// </value>
        public HibernateConfigurationSettings ConfigurationSettings
        {
            // Read-only: one instance is created in the constructor, and callers change its
            // members in place rather than replacing it.
            get
            {
                return this.configurationSettings;
            }
        }
        #endregion external api

        #region fields

		private bool preserveColumnDetails;
		private bool preserveColumnType;
		private HibernateCollectionType defaultCollectionType;
		private bool defaultCollectionGeneric;
		private HibernateConfigurationSettings configurationSettings;
		private bool includeForeignKeysInModel;
		private HibernateEnumStorageMode defaultEnumStorageMode;
		#endregion fields
	}
}
