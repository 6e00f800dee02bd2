/*
 * A settings page that edits an EntityContextModel and its EntityModelSettings. Setting
 * ModifiedModel copies the model's values into the controls, and AcceptChanges later writes the
 * control values back into that same model. ModifiedModel must therefore be assigned before
 * AcceptChanges runs, because AcceptChanges reads Model without a null check. Two CheckedChanged
 * handlers keep the dependent controls enabled or disabled to match the checkbox that controls
 * them.
 */
namespace EntityDeveloper.EditorDialogs.EntityFrameworkCore
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using EntityDeveloper;
	using EntityDeveloper.EntityFrameworkCore;

	internal class EntityModelPropertiesFrame : BaseDialogFrame
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox tbDefaultNamespace;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox chbDetectManyToMany;
		private System.Windows.Forms.CheckBox chbPreserveSchemaName;
		private System.Windows.Forms.TextBox tbDefaultSchema;
		private System.Windows.Forms.CheckBox cbPreserveColumnDetails;
		private System.Windows.Forms.CheckBox cbPreserveColumnType;
		private System.Windows.Forms.CheckBox chbDetectFunctionBasedColumnDefault;
		private System.Windows.Forms.GroupBox gbDatabaseFirstSettings;
		private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
		private System.Windows.Forms.CheckBox chbUseDatabaseComments;
		private System.Windows.Forms.TextBox tbContextNamespace;
		protected System.Windows.Forms.CheckBox chbResaveConnection;
		private System.Windows.Forms.TextBox tbConnectionStringName;
		private System.Windows.Forms.CheckBox chbConnectionStringInAppConfig;
		private System.Windows.Forms.GroupBox gbModelFirstSettings;
		/// <summary>
		/// An empty Text in this box and the other two NumericUpDown fields means the model has no
		/// default: the setter blanks the text for a null value, and AcceptChanges turns a blank
		/// text back into null.
		/// </summary>
		private NumericUpDown tbPrecision;
		private NumericUpDown tbScale;
		private CheckBox chbUnicode;
		private NumericUpDown tbLength;
		private Label lbPrecision;
		private Label lbLength;
		private Label lbScale;
		private CheckBox chbShadowForeignProperties;

		public EntityModelPropertiesFrame()
		{
			// InitializeComponent has to run first, because the lines below change text and
			// tooltips on controls it creates.
			InitializeComponent();
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			// The designer's "{0}" text and tooltip are replaced here with the config file name
			// that matches the project kind.
			string webConfig = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
			this.chbConnectionStringInAppConfig.Text = string.Format("Use the following c&onnection string from {0}:", webConfig);
			this.toolTip1.SetToolTip(this.chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", webConfig));
		}

		public EntityDeveloper.EntityFrameworkCore.EntityContextModel ModifiedModel
		{
			get
			{
				return Model;
			}
			set
			{
				// A null value is ignored, so the controls keep whatever they showed before.
				if (value != null)
				{
					Model = value;
					tbContextNamespace.Text = Model.ContextNamespace;
					tbDefaultNamespace.Text = Model.DefaultNamespace;
					tbDefaultSchema.Text = Model.DefaultSchema;
					// For example, a null DefaultPrecision leaves tbPrecision blank, and
					// AcceptChanges then stores null again instead of the control's numeric Value.
					if (Model.DefaultPrecision != null)
						tbPrecision.Value = Model.DefaultPrecision.Value;
					else
						tbPrecision.Text = "";
					if (Model.DefaultScale != null)
						tbScale.Value = Model.DefaultScale.Value;
					else
						tbScale.Text = "";
					if (Model.DefaultLength != null)
						tbLength.Value = Model.DefaultLength.Value;
					else
						tbLength.Text = "";
					chbUnicode.Checked = Model.DefaultUnicode;

					EntityModelSettings settings = Model.Settings;
					this.chbDetectManyToMany.Checked = settings.DetectManyToManyAssociations;
					this.chbDetectTPTInheritance.Checked = settings.DetectTPTInheritance;
					this.chbShadowForeignProperties.Checked = settings.ShadowForeignKeyProperties;
					this.chbUseDatabaseComments.Checked = settings.UseDatabaseComments;
					this.chbPreserveSchemaName.Checked = settings.PreserveSchemaName;
					// Setting this box can fire cbPreserveColumn_CheckedChanged, which copies its
					// state into cbPreserveColumnType, so the next line has to come after it to
					// restore the stored value.
					this.cbPreserveColumnDetails.Checked = settings.PreserveColumnDetails;
					this.cbPreserveColumnType.Checked = settings.PreserveColumnType;
					this.chbDetectFunctionBasedColumnDefault.Checked = settings.DetectFunctionBasedColumnDefault;

					chbConnectionStringInAppConfig.Checked = value.Settings.ConnectionStringInAppConfig;
					// When no connection string name is stored, a default name built from the
					// model's Name is shown instead.
					if (!string.IsNullOrEmpty(value.Settings.AppConnectionStringName))
						tbConnectionStringName.Text = value.Settings.AppConnectionStringName;
					else
						tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(value.Name);
					chbResaveConnection.Checked = value.Settings.RegenareteConnectionStringInAppConfig;

					// Checked raises CheckedChanged only when the value changes, so the enabled
					// state is set here directly to cover the case where it stays the same.
					tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;
					chbResaveConnection.Enabled = this.chbConnectionStringInAppConfig.Checked;
				}
			}
		}

		public override void AcceptChanges()
		{
			CheckPropertyFromTextBox(Model, "ContextNamespace", tbContextNamespace, null);
			CheckPropertyFromTextBox(Model, "DefaultNamespace", tbDefaultNamespace, null);
			Model.DefaultSchema = tbDefaultSchema.Text;
			// The (int) casts below drop any fractional part of the control's decimal Value.
			if (String.IsNullOrEmpty(tbPrecision.Text))
				Model.DefaultPrecision = null;
			else
				Model.DefaultPrecision = (int)tbPrecision.Value;
			if (String.IsNullOrEmpty(tbScale.Text))
				Model.DefaultScale = null;
			else
				Model.DefaultScale = (int)tbScale.Value;
			if (String.IsNullOrEmpty(tbLength.Text))
				Model.DefaultLength = null;
			else
				Model.DefaultLength = (int)tbLength.Value;
			Model.DefaultUnicode = chbUnicode.Checked;

			EntityModelSettings settings = Model.Settings;
			settings.DetectManyToManyAssociations = this.chbDetectManyToMany.Checked;
			settings.DetectTPTInheritance = this.chbDetectTPTInheritance.Checked;
			settings.ShadowForeignKeyProperties = this.chbShadowForeignProperties.Checked;
			settings.UseDatabaseComments = this.chbUseDatabaseComments.Checked;
			settings.PreserveSchemaName = this.chbPreserveSchemaName.Checked;
			settings.PreserveColumnDetails = this.cbPreserveColumnDetails.Checked;
			settings.PreserveColumnType = this.cbPreserveColumnType.Checked;
			settings.DetectFunctionBasedColumnDefault = this.chbDetectFunctionBasedColumnDefault.Checked;


			settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
			// The name and the rewrite flag are saved only while the config option is checked;
			// otherwise the values already stored are left as they are.
			if (settings.ConnectionStringInAppConfig)
			{
				settings.AppConnectionStringName = tbConnectionStringName.Text;
				settings.RegenareteConnectionStringInAppConfig = chbResaveConnection.Checked;
			}
		}

		/// <summary>
		/// Hides the base Model and casts it, so assigning a model of any other type makes the
		/// getter throw InvalidCastException.
		/// </summary>
		public new EntityContextModel Model
		{
			get { return (EntityContextModel)base.Model; }
			set { base.Model = value; }
		}

		private void chbConnectionStringInAppConfig_CheckedChanged(object sender, System.EventArgs e)
		{
			tbConnectionStringName.Enabled = this.chbConnectionStringInAppConfig.Checked;
			chbResaveConnection.Enabled = this.chbConnectionStringInAppConfig.Checked;
		}

		/// <summary>
		/// Checking the details box also checks and enables the type box. Unchecking it clears and
		/// disables the type box, so the type setting is never left on without the details setting.
		/// </summary>
		private void cbPreserveColumn_CheckedChanged(object sender, EventArgs e)
		{
			cbPreserveColumnType.Enabled = cbPreserveColumnDetails.Checked;
			cbPreserveColumnType.Checked = cbPreserveColumnDetails.Checked;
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
		/// Builds the controls and their two group boxes, and hooks up the two CheckedChanged
		/// handlers. The NumericUpDown fields are wrapped in BeginInit/EndInit, and layout is
		/// suspended until every property has been set.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityModelPropertiesFrame));
			System.Windows.Forms.Label lbDefaultNamespace;
			System.Windows.Forms.Label lbDefaultSchema;
			System.Windows.Forms.Label lbContextNamespace;
			this.tbDefaultNamespace = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
			this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
			this.chbDetectFunctionBasedColumnDefault = new System.Windows.Forms.CheckBox();
			this.cbPreserveColumnDetails = new System.Windows.Forms.CheckBox();
			this.cbPreserveColumnType = new System.Windows.Forms.CheckBox();
			this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
			this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
			this.tbContextNamespace = new System.Windows.Forms.TextBox();
			this.tbDefaultSchema = new System.Windows.Forms.TextBox();
			this.chbResaveConnection = new System.Windows.Forms.CheckBox();
			this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
			this.lbScale = new System.Windows.Forms.Label();
			this.lbLength = new System.Windows.Forms.Label();
			this.lbPrecision = new System.Windows.Forms.Label();
			this.tbLength = new System.Windows.Forms.NumericUpDown();
			this.chbUnicode = new System.Windows.Forms.CheckBox();
			this.tbScale = new System.Windows.Forms.NumericUpDown();
			this.tbPrecision = new System.Windows.Forms.NumericUpDown();
			this.chbShadowForeignProperties = new System.Windows.Forms.CheckBox();
			this.gbDatabaseFirstSettings = new System.Windows.Forms.GroupBox();
			this.tbConnectionStringName = new System.Windows.Forms.TextBox();
			this.gbModelFirstSettings = new System.Windows.Forms.GroupBox();
			lbDefaultNamespace = new System.Windows.Forms.Label();
			lbDefaultSchema = new System.Windows.Forms.Label();
			lbContextNamespace = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).BeginInit();
			this.gbDatabaseFirstSettings.SuspendLayout();
			this.gbModelFirstSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbDefaultNamespace
			// 
			lbDefaultNamespace.AutoSize = true;
			lbDefaultNamespace.Location = new System.Drawing.Point(7, 226);
			lbDefaultNamespace.Name = "lbDefaultNamespace";
			lbDefaultNamespace.Size = new System.Drawing.Size(104, 13);
			lbDefaultNamespace.TabIndex = 5;
			lbDefaultNamespace.Text = "Default &Namespace:";
			this.toolTip1.SetToolTip(lbDefaultNamespace, "Default namespace to assume for unqualified class names.");
			// 
			// lbDefaultSchema
			// 
			lbDefaultSchema.AutoSize = true;
			lbDefaultSchema.Location = new System.Drawing.Point(7, 254);
			lbDefaultSchema.Name = "lbDefaultSchema";
			lbDefaultSchema.Size = new System.Drawing.Size(86, 13);
			lbDefaultSchema.TabIndex = 9;
			lbDefaultSchema.Text = "Default &Schema:";
			this.toolTip1.SetToolTip(lbDefaultSchema, "Default schema for database tables.");
			// 
			// lbContextNamespace
			// 
			lbContextNamespace.AutoSize = true;
			lbContextNamespace.Location = new System.Drawing.Point(7, 198);
			lbContextNamespace.Name = "lbContextNamespace";
			lbContextNamespace.Size = new System.Drawing.Size(108, 13);
			lbContextNamespace.TabIndex = 3;
			lbContextNamespace.Text = "&Context Namespace:";
			this.toolTip1.SetToolTip(lbContextNamespace, "Specifies the namespace of the generated OpenAccessContext class.");
			// 
			// tbDefaultNamespace
			// 
			this.tbDefaultNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDefaultNamespace.Location = new System.Drawing.Point(153, 223);
			this.tbDefaultNamespace.Name = "tbDefaultNamespace";
			this.tbDefaultNamespace.Size = new System.Drawing.Size(395, 21);
			this.tbDefaultNamespace.TabIndex = 6;
			this.toolTip1.SetToolTip(this.tbDefaultNamespace, "Default namespace to assume for unqualified class names.");
			// 
			// chbDetectManyToMany
			// 
			this.chbDetectManyToMany.AutoSize = true;
			this.chbDetectManyToMany.Enabled = false;
			this.chbDetectManyToMany.Location = new System.Drawing.Point(8, 48);
			this.chbDetectManyToMany.Name = "chbDetectManyToMany";
			this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
			this.chbDetectManyToMany.TabIndex = 2;
			this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
			this.toolTip1.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automati" +
                    "cally.");
			this.chbDetectManyToMany.UseVisualStyleBackColor = true;
			// 
			// chbPreserveSchemaName
			// 
			this.chbPreserveSchemaName.AutoSize = true;
			this.chbPreserveSchemaName.Location = new System.Drawing.Point(299, 25);
			this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
			this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
			this.chbPreserveSchemaName.TabIndex = 8;
			this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
			this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
			this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
			// 
			// chbDetectFunctionBasedColumnDefault
			// 
			this.chbDetectFunctionBasedColumnDefault.AutoSize = true;
			this.chbDetectFunctionBasedColumnDefault.Location = new System.Drawing.Point(299, 48);
			this.chbDetectFunctionBasedColumnDefault.Name = "chbDetectFunctionBasedColumnDefault";
			this.chbDetectFunctionBasedColumnDefault.Size = new System.Drawing.Size(235, 17);
			this.chbDetectFunctionBasedColumnDefault.TabIndex = 9;
			this.chbDetectFunctionBasedColumnDefault.Text = "Detect &function-based column default value";
			this.toolTip1.SetToolTip(this.chbDetectFunctionBasedColumnDefault, "Defines whether the columns having a function-based default value are interpreted" +
                    " as Identity.");
			this.chbDetectFunctionBasedColumnDefault.UseVisualStyleBackColor = true;
			// 
			// cbPreserveColumnDetails
			// 
			this.cbPreserveColumnDetails.AutoSize = true;
			this.cbPreserveColumnDetails.Location = new System.Drawing.Point(299, 71);
			this.cbPreserveColumnDetails.Name = "cbPreserveColumnDetails";
			this.cbPreserveColumnDetails.Size = new System.Drawing.Size(144, 17);
			this.cbPreserveColumnDetails.TabIndex = 10;
			this.cbPreserveColumnDetails.Text = "Preserve columns &details";
			this.toolTip1.SetToolTip(this.cbPreserveColumnDetails, "Specifies whether full information about the column should be preserved.");
			this.cbPreserveColumnDetails.UseVisualStyleBackColor = true;
			this.cbPreserveColumnDetails.CheckedChanged += new System.EventHandler(this.cbPreserveColumn_CheckedChanged);
			// 
			// cbPreserveColumnType
			// 
			this.cbPreserveColumnType.AutoSize = true;
			this.cbPreserveColumnType.Location = new System.Drawing.Point(313, 94);
			this.cbPreserveColumnType.Name = "cbPreserveColumnType";
			this.cbPreserveColumnType.Size = new System.Drawing.Size(210, 17);
			this.cbPreserveColumnType.TabIndex = 11;
			this.cbPreserveColumnType.Text = "Preserve columns &SqlType and Default";
			this.toolTip1.SetToolTip(this.cbPreserveColumnType, "Specifies whether only full information about the type should be preserved.");
			this.cbPreserveColumnType.UseVisualStyleBackColor = true;
			// 
			// chbDetectTPTInheritance
			// 
			this.chbDetectTPTInheritance.AutoSize = true;
			this.chbDetectTPTInheritance.Enabled = false;
			this.chbDetectTPTInheritance.Location = new System.Drawing.Point(8, 71);
			this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
			this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
			this.chbDetectTPTInheritance.TabIndex = 3;
			this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
			this.toolTip1.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
                    "ically.");
			this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
			// 
			// chbUseDatabaseComments
			// 
			this.chbUseDatabaseComments.AutoSize = true;
			this.chbUseDatabaseComments.Location = new System.Drawing.Point(8, 94);
			this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
			this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
			this.chbUseDatabaseComments.TabIndex = 4;
			this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
			this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
			// 
			// tbContextNamespace
			// 
			this.tbContextNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbContextNamespace.Location = new System.Drawing.Point(153, 195);
			this.tbContextNamespace.Name = "tbContextNamespace";
			this.tbContextNamespace.Size = new System.Drawing.Size(395, 21);
			this.tbContextNamespace.TabIndex = 4;
			this.toolTip1.SetToolTip(this.tbContextNamespace, "Specifies the namespace of the generated OpenAccessContext class.");
			// 
			// tbDefaultSchema
			// 
			this.tbDefaultSchema.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbDefaultSchema.Location = new System.Drawing.Point(153, 251);
			this.tbDefaultSchema.Name = "tbDefaultSchema";
			this.tbDefaultSchema.Size = new System.Drawing.Size(395, 21);
			this.tbDefaultSchema.TabIndex = 10;
			this.toolTip1.SetToolTip(this.tbDefaultSchema, "Default schema for database tables.");
			// 
			// chbResaveConnection
			// 
			this.chbResaveConnection.AutoSize = true;
			this.chbResaveConnection.Location = new System.Drawing.Point(26, 159);
			this.chbResaveConnection.Name = "chbResaveConnection";
			this.chbResaveConnection.Size = new System.Drawing.Size(246, 17);
			this.chbResaveConnection.TabIndex = 7;
			this.chbResaveConnection.Text = "Re&write connection string during regeneration";
			this.toolTip1.SetToolTip(this.chbResaveConnection, "Determines whether connection settings should be rewritten in the configuration " +
                    "file every time the generation process is run.");
			this.chbResaveConnection.UseVisualStyleBackColor = true;
			// 
			// chbConnectionStringInAppConfig
			// 
			this.chbConnectionStringInAppConfig.AutoSize = true;
			this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(8, 117);
			this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
			this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
			this.chbConnectionStringInAppConfig.TabIndex = 5;
			this.chbConnectionStringInAppConfig.Text = "S&ave connection settings in {0} as:";
			this.toolTip1.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
			this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
			this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
			// 
			// lbScale
			// 
			this.lbScale.AutoSize = true;
			this.lbScale.Location = new System.Drawing.Point(8, 53);
			this.lbScale.Name = "lbScale";
			this.lbScale.Size = new System.Drawing.Size(74, 13);
			this.lbScale.TabIndex = 13;
			this.lbScale.Text = "Default Sc&ale:";
			this.toolTip1.SetToolTip(this.lbScale, "Defines the default number of digits to the right of the decimal point for datab" +
                    "ase columns.");
			// 
			// lbLength
			// 
			this.lbLength.AutoSize = true;
			this.lbLength.Location = new System.Drawing.Point(8, 79);
			this.lbLength.Name = "lbLength";
			this.lbLength.Size = new System.Drawing.Size(82, 13);
			this.lbLength.TabIndex = 15;
			this.lbLength.Text = "Default L&ength:";
			this.toolTip1.SetToolTip(this.lbLength, "Defines the default maximum length for string or binary columns.");
			// 
			// lbPrecision
			// 
			this.lbPrecision.AutoSize = true;
			this.lbPrecision.Location = new System.Drawing.Point(8, 25);
			this.lbPrecision.Name = "lbPrecision";
			this.lbPrecision.Size = new System.Drawing.Size(91, 13);
			this.lbPrecision.TabIndex = 11;
			this.lbPrecision.Text = "Default &Precision:";
			this.toolTip1.SetToolTip(this.lbPrecision, "Defines the default maximum number of digits for database columns.");
			// 
			// tbLength
			// 
			this.tbLength.Location = new System.Drawing.Point(146, 77);
			this.tbLength.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.tbLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.tbLength.Name = "tbLength";
			this.tbLength.Size = new System.Drawing.Size(141, 21);
			this.tbLength.TabIndex = 16;
			this.toolTip1.SetToolTip(this.tbLength, "Defines the default maximum length for string or binary columns.");
			// 
			// chbUnicode
			// 
			this.chbUnicode.AutoSize = true;
			this.chbUnicode.Location = new System.Drawing.Point(146, 105);
			this.chbUnicode.Name = "chbUnicode";
			this.chbUnicode.Size = new System.Drawing.Size(102, 17);
			this.chbUnicode.TabIndex = 17;
			this.chbUnicode.Text = "Default &Unicode";
			this.toolTip1.SetToolTip(this.chbUnicode, "Specifies whether to use the Unicode encoding for database string columns by def" +
                    "ault.");
			this.chbUnicode.UseVisualStyleBackColor = true;
			// 
			// tbScale
			// 
			this.tbScale.Location = new System.Drawing.Point(146, 50);
			this.tbScale.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.tbScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.tbScale.Name = "tbScale";
			this.tbScale.Size = new System.Drawing.Size(141, 21);
			this.tbScale.TabIndex = 14;
			this.toolTip1.SetToolTip(this.tbScale, "Defines the default number of digits to the right of the decimal point for datab" +
                    "ase columns.");
			// 
			// tbPrecision
			// 
			this.tbPrecision.Location = new System.Drawing.Point(146, 23);
			this.tbPrecision.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.tbPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
			this.tbPrecision.Name = "tbPrecision";
			this.tbPrecision.Size = new System.Drawing.Size(141, 21);
			this.tbPrecision.TabIndex = 12;
			this.toolTip1.SetToolTip(this.tbPrecision, "Defines the default maximum number of digits for database columns.");
			// 
			// chbShadowForeignProperties
			// 
			this.chbShadowForeignProperties.AutoSize = true;
			this.chbShadowForeignProperties.Location = new System.Drawing.Point(8, 25);
			this.chbShadowForeignProperties.Name = "chbShadowForeignProperties";
			this.chbShadowForeignProperties.Size = new System.Drawing.Size(193, 17);
			this.chbShadowForeignProperties.TabIndex = 1;
			this.chbShadowForeignProperties.Text = "Use s&hadow foreign key properties";
			this.toolTip1.SetToolTip(this.chbShadowForeignProperties, "Specify whether to include foreign key properties in the model as shadow propert" +
                    "ies to exclude their definition and initialization code from the class.");
			this.chbShadowForeignProperties.UseVisualStyleBackColor = true;
			// 
			// gbDatabaseFirstSettings
			// 
			this.gbDatabaseFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDatabaseFirstSettings.Controls.Add(this.chbShadowForeignProperties);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbResaveConnection);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbUseDatabaseComments);
			this.gbDatabaseFirstSettings.Controls.Add(this.tbConnectionStringName);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectTPTInheritance);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbConnectionStringInAppConfig);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectManyToMany);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectFunctionBasedColumnDefault);
			this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnType);
			this.gbDatabaseFirstSettings.Controls.Add(this.chbPreserveSchemaName);
			this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnDetails);
			this.gbDatabaseFirstSettings.Location = new System.Drawing.Point(7, -3);
			this.gbDatabaseFirstSettings.Name = "gbDatabaseFirstSettings";
			this.gbDatabaseFirstSettings.Size = new System.Drawing.Size(541, 183);
			this.gbDatabaseFirstSettings.TabIndex = 1;
			this.gbDatabaseFirstSettings.TabStop = false;
			this.gbDatabaseFirstSettings.Text = "&Database First Settings";
			// 
			// tbConnectionStringName
			// 
			this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbConnectionStringName.Location = new System.Drawing.Point(26, 135);
			this.tbConnectionStringName.Name = "tbConnectionStringName";
			this.tbConnectionStringName.Size = new System.Drawing.Size(250, 21);
			this.tbConnectionStringName.TabIndex = 6;
			// 
			// gbModelFirstSettings
			// 
			this.gbModelFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbModelFirstSettings.Controls.Add(this.tbPrecision);
			this.gbModelFirstSettings.Controls.Add(this.tbScale);
			this.gbModelFirstSettings.Controls.Add(this.chbUnicode);
			this.gbModelFirstSettings.Controls.Add(this.tbLength);
			this.gbModelFirstSettings.Controls.Add(this.lbPrecision);
			this.gbModelFirstSettings.Controls.Add(this.lbLength);
			this.gbModelFirstSettings.Controls.Add(this.lbScale);
			this.gbModelFirstSettings.Location = new System.Drawing.Point(7, 281);
			this.gbModelFirstSettings.Name = "gbModelFirstSettings";
			this.gbModelFirstSettings.Size = new System.Drawing.Size(541, 126);
			this.gbModelFirstSettings.TabIndex = 11;
			this.gbModelFirstSettings.TabStop = false;
			this.gbModelFirstSettings.Text = "&Model First Settings";
			// 
			// EntityModelPropertiesFrame
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.gbModelFirstSettings);
			this.Controls.Add(lbContextNamespace);
			this.Controls.Add(this.tbContextNamespace);
			this.Controls.Add(this.gbDatabaseFirstSettings);
			this.Controls.Add(lbDefaultSchema);
			this.Controls.Add(this.tbDefaultSchema);
			this.Controls.Add(lbDefaultNamespace);
			this.Controls.Add(this.tbDefaultNamespace);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.MODEL_PROPERTIES_PAGE_ADONET;
			this.MinimumSize = new System.Drawing.Size(550, 400);
			this.Name = "EntityModelPropertiesFrame";
			this.Size = new System.Drawing.Size(550, 410);
			((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).EndInit();
			this.gbDatabaseFirstSettings.ResumeLayout(false);
			this.gbDatabaseFirstSettings.PerformLayout();
			this.gbModelFirstSettings.ResumeLayout(false);
			this.gbModelFirstSettings.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
