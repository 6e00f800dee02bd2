/*
 * Lets the user edit a model's NHibernate configuration. Init binds the model's
 * HibernateConfigurationSettings to a categorized property grid, labels three radio buttons with
 * the target file names, and checks one of them from EnableSaveConfiguration and
 * SeparateConfigFile. AcceptChanges writes the radio choice back into those two flags, while grid
 * edits go straight to the bound object. Init must run first because it sets Model, which
 * AcceptChanges reads. When StartupInfo.IsUnderVs is false, the radios are locked to "not save"
 * and AcceptChanges leaves the flags alone.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.NHibernate;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
	public class HibernateModelConfigurationPage : UserControlWithHelp, IModelSettingsPage
	{
		private IContainer components;
		private ToolTip toolTip;
		private PropertyGrid propertyGrid;
		private RadioButton rbSaveToAppConfig;
		private RadioButton rbSaveToSeparateFile;
		private RadioButton rbNotSaveConfiguration;

		public HibernateModelConfigurationPage()
		{
			InitializeComponent();
            HelpKeyword = HelpKeywords.HibernateSettingsWindow;
		}

		#region IModelSettingsPage Members

		public void Init( ContextModel model )
		{
			// The cast throws InvalidCastException for a model of another type, and Model is then
			// left unset.
			Model = ( HibernateContextModel )model; 
            propertyGrid.PropertySort = PropertySort.Categorized;
            propertyGrid.SelectedObject = ( ( HibernateModelSettings )Model.Settings ).ConfigurationSettings;

            string configFileName = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
            // The & before {0} makes the first letter of the file name the access key, for example
            // Alt+A for App.Config.
            rbSaveToAppConfig.Text = string.Format("Save configuration in &{0}", configFileName);
            toolTip.SetToolTip(rbSaveToAppConfig, string.Format("Determines if NHibernate configuration settings should be saved in {0}.", configFileName));

            // A FileName of "Model1" gives "Model1.cfg.xml"; any extension already in FileName
            // stays in front of the suffix.
            string separateConfigFileName = Model.FileName + ".cfg.xml";
            rbSaveToSeparateFile.Text = string.Format("Save configuration in &separate {0} file", separateConfigFileName);
            toolTip.SetToolTip(rbSaveToSeparateFile, string.Format("Determines if NHibernate configuration settings should be saved in separate {0} file.", separateConfigFileName));

            rbNotSaveConfiguration.Text = "&Not to save the configuration";
            toolTip.SetToolTip(rbNotSaveConfiguration, "Specifies that NHibernate configuration settings should not be saved.");

            if (StartupInfo.IsUnderVs)
            {
                if (((HibernateModelSettings)Model.Settings).ConfigurationSettings.EnableSaveConfiguration)
                {
                    // The two assignments use opposite values of SeparateConfigFile, so exactly
                    // one of these radios ends up checked.
                    rbSaveToAppConfig.Checked = !((HibernateModelSettings)Model.Settings).ConfigurationSettings.SeparateConfigFile;
                    rbSaveToSeparateFile.Checked = ((HibernateModelSettings)Model.Settings).ConfigurationSettings.SeparateConfigFile;
                }
                else
                    rbNotSaveConfiguration.Checked = true;
            }
            else
            {
                // The page shows "not save" and disables all three radios, which matches
                // AcceptChanges writing nothing in this case.
                rbNotSaveConfiguration.Checked = true;
                rbSaveToAppConfig.Enabled = false;
                rbSaveToSeparateFile.Enabled = false;
                rbNotSaveConfiguration.Enabled = false;
            }
		}

        public void AcceptChanges()
        {
            if (StartupInfo.IsUnderVs)
            {
                ((HibernateModelSettings)Model.Settings).ConfigurationSettings.EnableSaveConfiguration = !rbNotSaveConfiguration.Checked;
                ((HibernateModelSettings)Model.Settings).ConfigurationSettings.SeparateConfigFile = rbSaveToSeparateFile.Checked;
            }
        }

		#endregion

        public HibernateContextModel Model { get; private set; }

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new Container();
			toolTip = new ToolTip( components );
			propertyGrid = new PropertyGrid();
			rbSaveToAppConfig = new RadioButton();
			rbSaveToSeparateFile = new RadioButton();
			rbNotSaveConfiguration = new RadioButton();
			SuspendLayout();
			// 
			// propertyGrid
			// 
			propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			propertyGrid.Location = new Point( 10, 69 );
			propertyGrid.Name = "propertyGrid";
			propertyGrid.Size = new Size( 505, 301 );
			propertyGrid.TabIndex = 4;
			propertyGrid.ToolbarVisible = false;
			// 
			// rbSaveToAppConfig
			// 
			rbSaveToAppConfig.AutoSize = true;
			rbSaveToAppConfig.Checked = true;
			rbSaveToAppConfig.Location = new Point( 10, 0 );
			rbSaveToAppConfig.Name = "rbSaveToAppConfig";
			rbSaveToAppConfig.Size = new Size( 142, 17 );
			rbSaveToAppConfig.TabIndex = 1;
			rbSaveToAppConfig.TabStop = true;
			rbSaveToAppConfig.Text = "Save configuration in &{0}";
			rbSaveToAppConfig.UseVisualStyleBackColor = true;
			// 
			// rbSaveToSeparateFile
			// 
			rbSaveToSeparateFile.AutoSize = true;
			rbSaveToSeparateFile.Location = new Point( 10, 23 );
			rbSaveToSeparateFile.Name = "rbSaveToSeparateFile";
			rbSaveToSeparateFile.Size = new Size( 202, 17 );
			rbSaveToSeparateFile.TabIndex = 2;
			rbSaveToSeparateFile.Text = "Save configuration in &separate {0} file";
			rbSaveToSeparateFile.UseVisualStyleBackColor = true;
			// 
			// rbNotSaveConfiguration
			// 
			rbNotSaveConfiguration.AutoSize = true;
			rbNotSaveConfiguration.Location = new Point( 10, 46 );
			rbNotSaveConfiguration.Name = "rbNotSaveConfiguration";
			rbNotSaveConfiguration.Size = new Size( 202, 17 );
			rbNotSaveConfiguration.TabIndex = 3;
			rbNotSaveConfiguration.Text = "&Not to save the configuration";
			rbNotSaveConfiguration.UseVisualStyleBackColor = true;
			// 
			// HibernateModelConfigurationPage
			// 
			AccessibleRole = AccessibleRole.None;
			Controls.Add( rbNotSaveConfiguration );
			Controls.Add( rbSaveToSeparateFile );
			Controls.Add( rbSaveToAppConfig );
			Controls.Add( propertyGrid );
			Name = "HibernateModelConfigurationPage";
			Size = new Size( 516, 370 );
			ResumeLayout( false );
			PerformLayout();
		}
	}
}
