/*
 * Provides a wizard page for LINQ models where the user enters the DataContext name and a
 * namespace and sets options for schema names, database comments, read-only computed columns and
 * saving the connection string to a config file. OnActivate fills the controls from the model,
 * deriving default names from the current database, and OnDeactivate checks both names and then
 * writes every value back, refusing to leave the page when a name is invalid. The connection
 * string name box is enabled only while its checkbox is ticked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;

namespace EntityDeveloper
{
    public class REWizLinqModelPropertiesFrame : REWizBaseFrame
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityDeveloper.REWizLinqModelPropertiesFrame));
            this.edDataContextName = new System.Windows.Forms.TextBox();
            this.lbDataContextClassName = new System.Windows.Forms.Label();
            this.edNamespace = new System.Windows.Forms.TextBox();
            this.lbNamespace = new System.Windows.Forms.Label();
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chbReadOnlyComputedColumns = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // edDataContextName
            // 
            this.edDataContextName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.edDataContextName.Location = new System.Drawing.Point(36, 100);
            this.edDataContextName.Name = "edDataContextName";
            this.edDataContextName.Size = new System.Drawing.Size(444, 20);
            this.edDataContextName.TabIndex = 13;
            // 
            // lbDataContextClassName
            // 
            this.lbDataContextClassName.AutoSize = true;
            this.lbDataContextClassName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbDataContextClassName.Location = new System.Drawing.Point(36, 82);
            this.lbDataContextClassName.Name = "lbDataContextClassName";
            this.lbDataContextClassName.Size = new System.Drawing.Size(164, 13);
            this.lbDataContextClassName.TabIndex = 14;
            this.lbDataContextClassName.Text = "Enter name of DataContext:";
            // 
            // edNamespace
            // 
            this.edNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.edNamespace.Location = new System.Drawing.Point(36, 45);
            this.edNamespace.Name = "edNamespace";
            this.edNamespace.Size = new System.Drawing.Size(444, 20);
            this.edNamespace.TabIndex = 11;
            // 
            // lbNamespace
            // 
            this.lbNamespace.AutoSize = true;
            this.lbNamespace.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbNamespace.Location = new System.Drawing.Point(36, 27);
            this.lbNamespace.Name = "lbNamespace";
            this.lbNamespace.Size = new System.Drawing.Size(361, 13);
            this.lbNamespace.TabIndex = 12;
            this.lbNamespace.Text = "Enter the name of the namespace that will contain your model:";
            // 
            // chbPreserveSchemaName
            // 
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(36, 134);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(219, 17);
            this.chbPreserveSchemaName.TabIndex = 14;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // chbConnectionStringInAppConfig
            // 
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(36, 210);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(224, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 17;
            this.chbConnectionStringInAppConfig.Text = "&Save connection settings in {0} as:";
            this.toolTip1.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in config file.");
            this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
            // 
            // tbConnectionStringName
            // 
            this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbConnectionStringName.Location = new System.Drawing.Point(55, 231);
            this.tbConnectionStringName.Name = "tbConnectionStringName";
            this.tbConnectionStringName.Size = new System.Drawing.Size(425, 20);
            this.tbConnectionStringName.TabIndex = 18;
            // 
            // chbUseDatabaseComments
            // 
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(36, 161);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(166, 17);
            this.chbUseDatabaseComments.TabIndex = 15;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // chbReadOnlyComputedColumns
            // 
            this.chbReadOnlyComputedColumns.AutoSize = true;
            this.chbReadOnlyComputedColumns.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbReadOnlyComputedColumns.Location = new System.Drawing.Point(36, 186);
            this.chbReadOnlyComputedColumns.Name = "chbReadOnlyComputedColumns";
            this.chbReadOnlyComputedColumns.Size = new System.Drawing.Size(194, 17);
            this.chbReadOnlyComputedColumns.TabIndex = 16;
            this.chbReadOnlyComputedColumns.Text = "&Read-only computed columns";
            this.chbReadOnlyComputedColumns.UseVisualStyleBackColor = true;
            // 
            // REWizLinqModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.chbReadOnlyComputedColumns);
            this.Controls.Add(this.chbUseDatabaseComments);
            this.Controls.Add(this.tbConnectionStringName);
            this.Controls.Add(this.chbConnectionStringInAppConfig);
            this.Controls.Add(this.chbPreserveSchemaName);
            this.Controls.Add(this.edDataContextName);
            this.Controls.Add(this.lbDataContextClassName);
            this.Controls.Add(this.edNamespace);
            this.Controls.Add(this.lbNamespace);
            this.HelpKeyword = HelpKeywords.STDlgDataContext10;
            this.Name = "REWizLinqModelPropertiesFrame";
            this.Size = new System.Drawing.Size(507, 258);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        public REWizLinqModelPropertiesFrame()
        {
            InitializeComponent();
            // The designer text carries a {0} placeholder that becomes Web.Config for web projects
            // and App.Config otherwise.
            this.chbConnectionStringInAppConfig.Text = string.Format("&Save connection settings in {0} as:", StartupInfo.IsWebProject ? "Web.Config" : "App.Config");
        }

        private TextBox edNamespace;
        private TextBox edDataContextName;
        private Label lbDataContextClassName;
        private Label lbNamespace;
        private CheckBox chbPreserveSchemaName;
        protected CheckBox chbConnectionStringInAppConfig;
        protected TextBox tbConnectionStringName;

        /// <summary>
        /// Keeps the name box in step with the checkbox after OnActivate has set its first enabled
        /// state.
        /// </summary>
        private void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            this.tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both checks come before any write, so a rejected page leaves the model unchanged; with
        /// no model the page is left without checks.
        /// </summary>
        public override bool OnDeactivate()
        {
            if (this.Model != null)
            {

                if (!NamesValidator.IsValidIdentifier(this.edDataContextName.Text))
                {
                    Messages.ShowError(Windows.DialogOwner, "The name of DataContext is not valid.");
                    return false;
                }

                // The namespace may be empty but, like the model's namespace setters, is limited
                // to 140 characters, so those setters are not expected to throw below.
                if (!NamesValidator.IsValidIdentifier(this.edNamespace.Text, true) && !string.IsNullOrEmpty(this.edNamespace.Text) || this.edNamespace.Text.Length > 140)
                {
                    Messages.ShowError(Windows.DialogOwner, "The namespace of DataContext is not valid.");
                    return false;
                }

                // The single namespace box feeds both EntityNamespace and ContextNamespace.
                Model.Name = edDataContextName.Text;
                ((Linq.LinqContextModel)Model).EntityNamespace = edNamespace.Text;
                ((Linq.LinqContextModel)Model).ContextNamespace = edNamespace.Text;
                Model.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
                Model.Settings.UseDatabaseComments = this.chbUseDatabaseComments.Checked;
                ((Linq.LinqContextModel)Model).Settings.ReadOnlyComputedColumns = this.chbReadOnlyComputedColumns.Checked;
                Model.Settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
                // The connection string name is stored only when saving to the config file is
                // chosen; otherwise the previous name stays.
                if (Model.Settings.ConnectionStringInAppConfig)
                    Model.Settings.AppConnectionStringName = tbConnectionStringName.Text;
            }

            return true;
        }

        public override bool OnActivate()
        {
            if (this.Model != null)
            {
                string dbName = "";
                try
                {
                    // Any failure while asking the vendor for the current database leaves dbName
                    // empty, so the generic defaults below are used.
                    dbName = Services.GetVendor(this.Model) != null ? Services.GetVendor(this.Model).GetCurrentDatabase() : "";
                }
                catch
                {
                }

                // Name fields are rewritten on each activation, replacing earlier text: e.g. if
                // GetValidName yields "Sales", they become "SalesDataContext" and "SalesContext".
                if (string.IsNullOrEmpty(dbName))
                {
                    edDataContextName.Text = "DataContext";
                    edNamespace.Text = "Context";
                    if (string.IsNullOrEmpty(Model.Settings.AppConnectionStringName))
                        tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName("DataContext");
                }
                else
                {
                    string str = NamesValidator.GetValidName(dbName, Model.Settings.DatabaseFirstSettings.EntityRules);
                    edDataContextName.Text = str + "DataContext";
                    edNamespace.Text = str + "Context";
                    if (string.IsNullOrEmpty(Model.Settings.AppConnectionStringName))
                        tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(str + "DataContext");
                }

                chbPreserveSchemaName.Checked = Model.Settings.PreserveSchemaName;
                chbUseDatabaseComments.Checked = Model.Settings.UseDatabaseComments;
                chbReadOnlyComputedColumns.Checked = ((Linq.LinqContextModel)Model).Settings.ReadOnlyComputedColumns;
                chbConnectionStringInAppConfig.Checked = Model.Settings.ConnectionStringInAppConfig;
                tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;

                // A connection string name already stored on the model replaces the default
                // computed above.
                if (!string.IsNullOrEmpty(Model.Settings.AppConnectionStringName))
                    tbConnectionStringName.Text = Model.Settings.AppConnectionStringName;

                // The config-file option is hidden for UnityTouch, WindowsPhone and DotNet40
                // targets, but OnDeactivate still writes its checked state back to the model.
                this.chbConnectionStringInAppConfig.Visible = (Model.Settings.TargetFramework != TargetFramework.UnityTouch && Model.Settings.TargetFramework != TargetFramework.WindowsPhone && Model.Settings.TargetFramework != TargetFramework.DotNet40);
                this.tbConnectionStringName.Visible = (Model.Settings.TargetFramework != TargetFramework.UnityTouch && Model.Settings.TargetFramework != TargetFramework.WindowsPhone && Model.Settings.TargetFramework != TargetFramework.DotNet40);
            }

            return true;
        }
        private CheckBox chbUseDatabaseComments;
        protected ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private CheckBox chbReadOnlyComputedColumns;
    }
}
