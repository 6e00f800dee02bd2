/*
 * Settings page where the user chooses where the model's data-access configuration goes: into the
 * generated context class, into the project's config file, or nowhere. Init must run first. It
 * stores the model, binds the property grid to the model's configuration settings, and sets the
 * radio buttons from the EnableSaveConfiguration and GenerateXmlConfiguration flags. AcceptChanges
 * writes the selected button back into those two flags.
 */
using System.Windows.Forms;
using EntityDeveloper.DataAccess;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
	/// <summary>
	/// Summary description for DataAccessModelConfigurationPage.
	/// </summary>
	public class DataAccessModelConfigurationPage : UserControlWithHelp, IModelSettingsPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private DataAccessContextModel _model;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTips;
    private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.RadioButton rbSaveToAppConfig;
		private System.Windows.Forms.RadioButton rbGenerateConfigurationInContext;
		private System.Windows.Forms.RadioButton rbNotSaveConfiguration;

		#region Constructor

		public DataAccessModelConfigurationPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpKeyword = HelpKeywords.DataAccessConfiguration;
		}
		#endregion
		
		#region IModelPage methods

		/// <summary>
		/// The cast throws for a model that is not a DataAccessContextModel.
		/// </summary>
		public void Init(ContextModel model)
		{
			Model = (DataAccessContextModel)model;

			propertyGrid.PropertySort = PropertySort.Categorized;
			propertyGrid.SelectedObject = Model.Settings.ConfigurationSettings;

			toolTips.SetToolTip(rbGenerateConfigurationInContext, "Determines if Data Access configuration settings should be generated into OpenAccessContext class.");

			// The file name depends on whether the project is a web project. The & before it marks
			// the access-key character in the label.
			string appConfigName = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
			rbSaveToAppConfig.Text = string.Format("Generate configuration into &{0}", appConfigName);
			toolTips.SetToolTip(rbSaveToAppConfig, string.Format("Determines if Data Access configuration settings should be saved in {0}.", appConfigName));

			rbNotSaveConfiguration.Text = "&Not to save the configuration";
			toolTips.SetToolTip(rbNotSaveConfiguration, "Specifies that NHibernate configuration settings should not be saved.");

			// Checking one radio button in code unchecks its siblings in the same container, so
			// exactly one of the three ends up selected.
			if (!Model.Settings.ConfigurationSettings.EnableSaveConfiguration)
				rbNotSaveConfiguration.Checked = true;
			else
			{
				rbGenerateConfigurationInContext.Checked = !Model.Settings.ConfigurationSettings.GenerateXmlConfiguration;
				rbSaveToAppConfig.Checked = Model.Settings.ConfigurationSettings.GenerateXmlConfiguration;;
			}

			// The config-file option is enabled only when StartupInfo.IsUnderVs is true.
			// AcceptChanges repeats that check instead of trusting the button state.
			rbSaveToAppConfig.Enabled = StartupInfo.IsUnderVs;
		}

		public void AcceptChanges()
		{
			if (rbNotSaveConfiguration.Checked)
				Model.Settings.ConfigurationSettings.EnableSaveConfiguration = false;
			else
			{
				Model.Settings.ConfigurationSettings.EnableSaveConfiguration = true;
				// When IsUnderVs is false, GenerateXmlConfiguration is set to false whichever
				// button was chosen, as long as saving is enabled.
				if (StartupInfo.IsUnderVs)
					Model.Settings.ConfigurationSettings.GenerateXmlConfiguration = rbSaveToAppConfig.Checked;
				else
					Model.Settings.ConfigurationSettings.GenerateXmlConfiguration = false;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns reference to the ER-model.
		/// </summary>
		public DataAccessContextModel Model
		{
			get { return _model; }
			private set { _model = value; } 
		}

		#endregion

		#region Overriden methods

		/// <summary>
		/// Disposing the container also disposes the tooltip component created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    components = new System.ComponentModel.Container();
		    toolTips = new System.Windows.Forms.ToolTip(components);
		    propertyGrid = new System.Windows.Forms.PropertyGrid();
		    rbSaveToAppConfig = new System.Windows.Forms.RadioButton();
		    rbGenerateConfigurationInContext = new System.Windows.Forms.RadioButton();
		    rbNotSaveConfiguration = new System.Windows.Forms.RadioButton();
			SuspendLayout();
		    // 
		    // propertyGrid
		    // 
		    propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		        | System.Windows.Forms.AnchorStyles.Left) 
		        | System.Windows.Forms.AnchorStyles.Right;
		    propertyGrid.Location = new System.Drawing.Point(10, 69);
		    propertyGrid.Name = "propertyGrid";
		    propertyGrid.Size = new System.Drawing.Size(505, 301);
		    propertyGrid.TabIndex = 4;
		    propertyGrid.ToolbarVisible = false;
		    // 
		    // rbSaveToAppConfig
		    // 
		    rbSaveToAppConfig.AutoSize = true;
		    rbSaveToAppConfig.Location = new System.Drawing.Point(10, 23);
		    rbSaveToAppConfig.Name = "rbSaveToAppConfig";
		    rbSaveToAppConfig.Size = new System.Drawing.Size(170, 17);
		    rbSaveToAppConfig.TabIndex = 2;
		    rbSaveToAppConfig.Text = "Generate configuration into &{0}";
		    rbSaveToAppConfig.UseVisualStyleBackColor = true;
		    // 
		    // rbGenerateConfigurationInContext
		    // 
		    rbGenerateConfigurationInContext.AutoSize = true;
		    rbGenerateConfigurationInContext.Checked = true;
		    rbGenerateConfigurationInContext.Location = new System.Drawing.Point(10, 0);
		    rbGenerateConfigurationInContext.Name = "rbGenerateConfigurationInContext";
		    rbGenerateConfigurationInContext.Size = new System.Drawing.Size(280, 17);
		    rbGenerateConfigurationInContext.TabIndex = 1;
		    rbGenerateConfigurationInContext.TabStop = true;
		    rbGenerateConfigurationInContext.Text = "Generate configuration into &OpenAccessContext class";
		    rbGenerateConfigurationInContext.UseVisualStyleBackColor = true;
		    // 
		    // rbNotSaveConfiguration
		    // 
		    rbNotSaveConfiguration.AutoSize = true;
		    rbNotSaveConfiguration.Location = new System.Drawing.Point(10, 46);
		    rbNotSaveConfiguration.Name = "rbNotSaveConfiguration";
		    rbNotSaveConfiguration.Size = new System.Drawing.Size(202, 17);
		    rbNotSaveConfiguration.TabIndex = 3;
		    rbNotSaveConfiguration.Text = "&Not to save the configuration";
		    rbNotSaveConfiguration.UseVisualStyleBackColor = true;
		    // 
		    // DataAccessModelConfigurationPage
		    // 
		    AccessibleRole = System.Windows.Forms.AccessibleRole.None;
		    AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    Controls.Add(rbNotSaveConfiguration);
		    Controls.Add(rbGenerateConfigurationInContext);
		    Controls.Add(rbSaveToAppConfig);
		    Controls.Add(propertyGrid);
		    Name = "DataAccessModelConfigurationPage";
		    Size = new System.Drawing.Size(516, 370);
		    ResumeLayout(false);
		    PerformLayout();
		}
		#endregion
	}
}
