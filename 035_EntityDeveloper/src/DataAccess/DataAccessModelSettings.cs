/*
 * Holds model-wide settings for this data-access model kind: two column-preservation flags that
 * raise change notifications, one configuration-settings object, and a typed view of the
 * model-first settings. The ModelFirstSettings cast depends on the base class building that object
 * through the CreateModelFirstSettings override.
 */
namespace EntityDeveloper.DataAccess
{
	public class DataAccessModelSettings : ModelSettings
	{
		#region Constants and Fields

		private bool _preserveColumnDetails;
		private bool _preserveColumnType;
		private DataAccessConfigurationSettings m_ConfigurationSettings;
		#endregion

		#region Constructors

		/// <summary>
		/// Both preserve flags start true. The configuration object is created here, and
		/// ConfigurationSettings has no setter, so that property never returns null.
		/// </summary>
		public DataAccessModelSettings()
		{
			DefaultIdentityGenerator = new DefaultGenerator();
			_preserveColumnDetails = true;
			_preserveColumnType = true;
			m_ConfigurationSettings = new DataAccessConfigurationSettings();
		}

		#endregion

		#region Public Properties

		public new DataAccessModelFirstSettings ModelFirstSettings
		{
			get { return (DataAccessModelFirstSettings)base.ModelFirstSettings; }
		}

		#endregion

		protected override ModelFirstSettings CreateModelFirstSettings()
		{
			return new DataAccessModelFirstSettings();
		}

		public bool PreserveColumnDetails
		{
			get { return _preserveColumnDetails; }
			set
			{
				// Assigning the current value is ignored, so no events fire for it. The changing
				// event goes out before the field is written and the changed event after it.
				if (_preserveColumnDetails != value)
				{
					SendPropertyChanging("PreserveColumnDetails");
					_preserveColumnDetails = value;
					SendPropertyChanged("PreserveColumnDetails");
				}
			}
		}

		public bool PreserveColumnType
		{
			get { return _preserveColumnType; }
			set
			{
				if (_preserveColumnType != value)
				{
					SendPropertyChanging("PreserveColumnType");
					_preserveColumnType = value;
					SendPropertyChanged("PreserveColumnType");
				}
			}
		}

		public DataAccessConfigurationSettings ConfigurationSettings
		{
			get { return m_ConfigurationSettings; }
		}
	}
}
