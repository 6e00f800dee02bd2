/*
 * Edits the model-wide defaults and database-first settings of a DataAccessContextModel in a
 * Windows Forms panel. Assigning ModifiedModel stores the model through the Model property and
 * copies its values into the controls. AcceptChanges later copies the controls back into that same
 * model and its Settings object, so ModifiedModel must be set first. Two CheckedChanged handlers
 * keep dependent controls in step: the connection-string name box and the rewrite option follow
 * the app-config checkbox, and the column-type option follows the column-details option.
 */
namespace EntityDeveloper.EditorDialogs.DataAccess
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using EntityDeveloper;
    using EntityDeveloper.DataAccess;

    internal class DataAccessModelPropertiesFrame : BaseDialogFrame
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox tbDefaultNamespace;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chbDetectManyToMany;
        private System.Windows.Forms.CheckBox chbPreserveSchemaName;
        private System.Windows.Forms.TextBox tbDefaultSchema;
        private System.Windows.Forms.ComboBox cbDefaultLoadBehavior;
        private System.Windows.Forms.ComboBox cbGenerator;
        private System.Windows.Forms.Label lbGeneratorName;
        private System.Windows.Forms.CheckBox cbPreserveColumnDetails;
        private System.Windows.Forms.CheckBox cbPreserveColumnType;
        private System.Windows.Forms.GroupBox gbDatabaseFirstSettings;
        private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
        /// <summary>
        /// Numeric box for the default length; empty text stands for "no default length" both when
        /// loading and when saving.
        /// </summary>
        private System.Windows.Forms.NumericUpDown tbLength;
        private System.Windows.Forms.Label lbLength;
        private System.Windows.Forms.CheckBox chbUnicode;
        private System.Windows.Forms.CheckBox chbUseDatabaseComments;
        private System.Windows.Forms.Label lbDefaultEnumStorage;
        private System.Windows.Forms.TextBox tbContextNamespace;
        protected System.Windows.Forms.CheckBox chbResaveConnection;
        private System.Windows.Forms.TextBox tbConnectionStringName;
        private System.Windows.Forms.CheckBox chbConnectionStringInAppConfig;
        private System.Windows.Forms.Label lbDefaultCollectionType;
        private System.Windows.Forms.ComboBox cbDefaultCollectionType;

        public DataAccessModelPropertiesFrame()
        {
            InitializeComponent();
            // Scaling is set again after InitializeComponent so the frame scales by font.
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // The load-behavior and collection-type lists hold the enum values themselves, so
            // SelectedItem can be assigned and cast back directly as the enum.
            foreach (DataAccessLoadBehavior lb in Enum.GetValues(typeof(DataAccessLoadBehavior)))
                cbDefaultLoadBehavior.Items.Add(lb);

            foreach (DataAccessCollectionType ct in Enum.GetValues(typeof(DataAccessCollectionType)))
                cbDefaultCollectionType.Items.Add(ct);

            {
                // Replaces the designer's placeholder text and tooltip with the configuration file
                // name for the project kind, for example Web.Config in a web project.
                string appConfig = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";
                chbConnectionStringInAppConfig.Text = String.Format("Use the following c&onnection string from {0}:", appConfig);
                toolTip1.SetToolTip(chbConnectionStringInAppConfig, String.Format("Determines if connection settings should be used from {0}.", appConfig));
            }
        }

        public DataAccessContextModel ModifiedModel
        {
            get
            {
                return Model;
            }
            set
            {
                // A null assignment is ignored and leaves the controls and Model as they were.
                if (value != null)
                {
                    Model = value;

                    tbContextNamespace.Text = Model.ContextNamespace;
                    tbDefaultNamespace.Text = Model.DefaultNamespace;
                    tbDefaultSchema.Text = Model.DefaultSchema;
                    cbDefaultLoadBehavior.SelectedItem = Model.DefaultLoadBehavior;
                    cbDefaultCollectionType.SelectedItem = Model.DefaultCollectionType;

                    // A null DefaultLength clears the box's text rather than setting a number, and
                    // AcceptChanges reads that empty text back as null.
                    if (Model.DefaultLength != null)
                        tbLength.Value = Model.DefaultLength.Value;
                    else
                        tbLength.Text = "";

                    chbUnicode.Checked = Model.DefaultUnicode;

                    DataAccessModelSettings settings = Model.Settings;

                    chbDetectManyToMany.Checked = settings.DetectManyToManyAssociations;
                    chbDetectTPTInheritance.Checked = settings.DetectTPTInheritance;
                    chbUseDatabaseComments.Checked = settings.UseDatabaseComments;
                    chbPreserveSchemaName.Checked = settings.PreserveSchemaName;
                    // Details must be set before column type: changing details fires
                    // cbPreserveColumn_CheckedChanged, which overwrites the column-type box, and
                    // the next line then restores the stored value.
                    cbPreserveColumnDetails.Checked = settings.PreserveColumnDetails;
                    cbPreserveColumnType.Checked = settings.PreserveColumnType;

                    // initialization of Default Genenrate Method controls
                    cbGenerator.Items.Clear();
                    // The generator list is rebuilt on every assignment from the converter's
                    // standard values, skipping nulls.
                    var converter = new ContextDefaultIdGeneratorConverter();
                    IdGenerator modelIdGenerator = Model.DefaultIdentityGenerator;
                    foreach (IdGenerator gen in converter.GetStandardValues())
                    {
                        if (gen != null)
                        {
                            // When a standard generator has the same runtime type as the model's,
                            // the model's own instance is listed instead, so the SelectedItem
                            // assignment below matches an item and the model's configured
                            // generator is kept.
                            if (modelIdGenerator != null && modelIdGenerator.GetType() == gen.GetType())
                                cbGenerator.Items.Add(Model.DefaultIdentityGenerator);
                            else
                                cbGenerator.Items.Add(gen);
                        }
                    }
                    if (modelIdGenerator != null)
                        cbGenerator.SelectedItem = modelIdGenerator;

                    chbConnectionStringInAppConfig.Checked = value.Settings.ConnectionStringInAppConfig;
                    if (!string.IsNullOrEmpty(value.Settings.AppConnectionStringName))
                        tbConnectionStringName.Text = value.Settings.AppConnectionStringName;
                    else
                        tbConnectionStringName.Text = ModelSettings.GetDefaultAppConnectionStringName(value.Name);
                    chbResaveConnection.Checked = value.Settings.RegenareteConnectionStringInAppConfig;

                    // Enabled states are set here as well, because CheckedChanged does not fire
                    // when the checkbox value did not change.
                    tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
                    chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;
                }
            }
        }

        public override void AcceptChanges()
        {
            // Each text box is handed to CheckPropertyFromTextBox along with the property name it
            // maps to.
            CheckPropertyFromTextBox(Model, "ContextNamespace", tbContextNamespace, null);
            CheckPropertyFromTextBox(Model, "DefaultNamespace", tbDefaultNamespace, null);
            Model.DefaultSchema = tbDefaultSchema.Text;
            Model.DefaultLoadBehavior = (DataAccessLoadBehavior)cbDefaultLoadBehavior.SelectedItem;
            Model.DefaultCollectionType = (DataAccessCollectionType)cbDefaultCollectionType.SelectedItem;

            // An empty length box yields null; otherwise the decimal value is truncated to int.
            if (String.IsNullOrEmpty(tbLength.Text))
                Model.DefaultLength = null;
            else
                Model.DefaultLength = (int)tbLength.Value;

            Model.DefaultUnicode = chbUnicode.Checked;
            // Any selection that is not an IdGenerator, including no selection, clears the default
            // generator.
            if (cbGenerator.SelectedItem is IdGenerator)
                Model.DefaultIdentityGenerator = (IdGenerator)cbGenerator.SelectedItem;
            else
                Model.DefaultIdentityGenerator = null;

            DataAccessModelSettings settings = Model.Settings;
            settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
            settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
            settings.UseDatabaseComments = chbUseDatabaseComments.Checked;
            settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
            settings.PreserveColumnDetails = cbPreserveColumnDetails.Checked;
            settings.PreserveColumnType = cbPreserveColumnType.Checked;
            settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
            // The name and rewrite flag are written only while the app-config option is on;
            // otherwise the previously stored values stay in Settings.
            if (settings.ConnectionStringInAppConfig)
            {
                settings.AppConnectionStringName = tbConnectionStringName.Text;
                settings.RegenareteConnectionStringInAppConfig = chbResaveConnection.Checked;
            }
        }

        /// <summary>
        /// Typed view over the base frame's model; the getter casts, so it expects a
        /// DataAccessContextModel to have been stored.
        /// </summary>
        public DataAccessContextModel Model
        {
            get { return (DataAccessContextModel)base.Model; }
            set
            {
                base.Model = value;
            }
        }

        /// <summary>
        /// Keeps the name box and rewrite option usable only while the app-config option is
        /// checked.
        /// </summary>
        private void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
            chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;
        }

        /// <summary>
        /// Column type follows column details: unchecking details both disables and unchecks it,
        /// and checking details checks it too.
        /// </summary>
        private void cbPreserveColumn_CheckedChanged(object sender, EventArgs e)
        {
            cbPreserveColumnType.Enabled = cbPreserveColumnDetails.Checked;
            cbPreserveColumnType.Checked = cbPreserveColumnDetails.Checked;
        }

        /// <summary>
        /// Disposes the component container, which owns the tooltip, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires both CheckedChanged handlers; the checkbox
        /// text and tooltip with {0} are replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lbDefaultNamespace;
            System.Windows.Forms.Label lbDefaultSchema;
            System.Windows.Forms.Label lbContextNamespace;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataAccessModelPropertiesFrame));
            this.tbDefaultNamespace = new System.Windows.Forms.TextBox();
            this.toolTip1 = new ToolTip(this.components);
            this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.cbDefaultLoadBehavior = new System.Windows.Forms.ComboBox();
            this.cbPreserveColumnDetails = new System.Windows.Forms.CheckBox();
            this.cbPreserveColumnType = new System.Windows.Forms.CheckBox();
            this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
            this.lbLength = new System.Windows.Forms.Label();
            this.chbUnicode = new System.Windows.Forms.CheckBox();
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.lbDefaultEnumStorage = new System.Windows.Forms.Label();
            this.tbContextNamespace = new System.Windows.Forms.TextBox();
            this.tbDefaultSchema = new System.Windows.Forms.TextBox();
            this.tbLength = new System.Windows.Forms.NumericUpDown();
            this.chbResaveConnection = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.lbGeneratorName = new System.Windows.Forms.Label();
            this.cbGenerator = new System.Windows.Forms.ComboBox();
            this.gbDatabaseFirstSettings = new System.Windows.Forms.GroupBox();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.lbDefaultCollectionType = new System.Windows.Forms.Label();
            this.cbDefaultCollectionType = new System.Windows.Forms.ComboBox();
            lbDefaultNamespace = new System.Windows.Forms.Label();
            lbDefaultSchema = new System.Windows.Forms.Label();
            lbContextNamespace = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
            this.gbDatabaseFirstSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbDefaultNamespace
            // 
            lbDefaultNamespace.AutoSize = true;
            lbDefaultNamespace.Location = new System.Drawing.Point(7, 215);
            lbDefaultNamespace.Name = "lbDefaultNamespace";
            lbDefaultNamespace.Size = new System.Drawing.Size(104, 13);
            lbDefaultNamespace.TabIndex = 5;
            lbDefaultNamespace.Text = "Default &Namespace:";
            this.toolTip1.SetToolTip(lbDefaultNamespace, "Default namespace to assume for unqualified class names.");
            // 
            // lbDefaultSchema
            // 
            lbDefaultSchema.AutoSize = true;
            lbDefaultSchema.Location = new System.Drawing.Point(7, 243);
            lbDefaultSchema.Name = "lbDefaultSchema";
            lbDefaultSchema.Size = new System.Drawing.Size(86, 13);
            lbDefaultSchema.TabIndex = 7;
            lbDefaultSchema.Text = "Default &Schema:";
            this.toolTip1.SetToolTip(lbDefaultSchema, "Default schema for database tables.");
            // 
            // lbContextNamespace
            // 
            lbContextNamespace.AutoSize = true;
            lbContextNamespace.Location = new System.Drawing.Point(7, 187);
            lbContextNamespace.Name = "lbContextNamespace";
            lbContextNamespace.Size = new System.Drawing.Size(108, 13);
            lbContextNamespace.TabIndex = 3;
            lbContextNamespace.Text = "&Context Namespace:";
            this.toolTip1.SetToolTip(lbContextNamespace, "Specifies the namespace of the generated OpenAccessContext class.");
            // 
            // tbDefaultNamespace
            // 
            this.tbDefaultNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right)));
            this.tbDefaultNamespace.Location = new System.Drawing.Point(153, 212);
            this.tbDefaultNamespace.Name = "tbDefaultNamespace";
            this.tbDefaultNamespace.Size = new System.Drawing.Size(395, 21);
            this.tbDefaultNamespace.TabIndex = 6;
            this.toolTip1.SetToolTip(this.tbDefaultNamespace, "Default namespace to assume for unqualified class names.");
            // 
            // chbDetectManyToMany
            // 
            this.chbDetectManyToMany.AutoSize = true;
            this.chbDetectManyToMany.Location = new System.Drawing.Point(8, 25);
            this.chbDetectManyToMany.Name = "chbDetectManyToMany";
            this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
            this.chbDetectManyToMany.TabIndex = 1;
            this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.toolTip1.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatic" +
                    "ally.");
            this.chbDetectManyToMany.UseVisualStyleBackColor = true;
            // 
            // chbPreserveSchemaName
            // 
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(308, 25);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
            this.chbPreserveSchemaName.TabIndex = 7;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // cbDefaultLoadBehavior
            // 
            this.cbDefaultLoadBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultLoadBehavior.Location = new System.Drawing.Point(153, 324);
            this.cbDefaultLoadBehavior.Name = "cbDefaultLoadBehavior";
            this.cbDefaultLoadBehavior.Size = new System.Drawing.Size(141, 21);
            this.cbDefaultLoadBehavior.TabIndex = 14;
            this.toolTip1.SetToolTip(this.cbDefaultLoadBehavior, "Defines the default load behavior of a property.");
            // 
            // cbPreserveColumnDetails
            // 
            this.cbPreserveColumnDetails.AutoSize = true;
            this.cbPreserveColumnDetails.Location = new System.Drawing.Point(308, 51);
            this.cbPreserveColumnDetails.Name = "cbPreserveColumnDetails";
            this.cbPreserveColumnDetails.Size = new System.Drawing.Size(144, 17);
            this.cbPreserveColumnDetails.TabIndex = 8;
            this.cbPreserveColumnDetails.Text = "Preserve columns &details";
            this.toolTip1.SetToolTip(this.cbPreserveColumnDetails, "Specifies whether full information about the column should be preserved.");
            this.cbPreserveColumnDetails.UseVisualStyleBackColor = true;
            this.cbPreserveColumnDetails.CheckedChanged += new System.EventHandler(this.cbPreserveColumn_CheckedChanged);
            // 
            // cbPreserveColumnType
            // 
            this.cbPreserveColumnType.AutoSize = true;
            this.cbPreserveColumnType.Location = new System.Drawing.Point(322, 77);
            this.cbPreserveColumnType.Name = "cbPreserveColumnType";
            this.cbPreserveColumnType.Size = new System.Drawing.Size(210, 17);
            this.cbPreserveColumnType.TabIndex = 9;
            this.cbPreserveColumnType.Text = "Preserve columns &SqlType and Default";
            this.toolTip1.SetToolTip(this.cbPreserveColumnType, "Specifies whether only full information about the type should be preserved.");
            this.cbPreserveColumnType.UseVisualStyleBackColor = true;
            // 
            // chbDetectTPTInheritance
            // 
            this.chbDetectTPTInheritance.AutoSize = true;
            this.chbDetectTPTInheritance.Location = new System.Drawing.Point(8, 51);
            this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
            this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
            this.chbDetectTPTInheritance.TabIndex = 2;
            this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
            this.toolTip1.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
                    "ically.");
            this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
            // 
            // lbLength
            // 
            this.lbLength.AutoSize = true;
            this.lbLength.Location = new System.Drawing.Point(7, 355);
            this.lbLength.Name = "lbLength";
            this.lbLength.Size = new System.Drawing.Size(82, 13);
            this.lbLength.TabIndex = 15;
            this.lbLength.Text = "Default L&ength:";
            this.toolTip1.SetToolTip(this.lbLength, "Defines the default maximum length for string or binary columns.");
            // 
            // chbUnicode
            // 
            this.chbUnicode.AutoSize = true;
            this.chbUnicode.Location = new System.Drawing.Point(153, 382);
            this.chbUnicode.Name = "chbUnicode";
            this.chbUnicode.Size = new System.Drawing.Size(102, 17);
            this.chbUnicode.TabIndex = 17;
            this.chbUnicode.Text = "Default &Unicode";
            this.toolTip1.SetToolTip(this.chbUnicode, "Specifies whether to use the Unicode encoding for database string columns by defa" +
                    "ult.");
            this.chbUnicode.UseVisualStyleBackColor = true;
            // 
            // chbUseDatabaseComments
            // 
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(8, 77);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
            this.chbUseDatabaseComments.TabIndex = 3;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // lbDefaultEnumStorage
            // 
            this.lbDefaultEnumStorage.AutoSize = true;
            this.lbDefaultEnumStorage.Location = new System.Drawing.Point(7, 327);
            this.lbDefaultEnumStorage.Name = "lbDefaultEnumStorage";
            this.lbDefaultEnumStorage.Size = new System.Drawing.Size(117, 13);
            this.lbDefaultEnumStorage.TabIndex = 13;
            this.lbDefaultEnumStorage.Text = "Default &Load Behavior:";
            this.toolTip1.SetToolTip(this.lbDefaultEnumStorage, "Defines the default load behavior of a property.");
            // 
            // tbContextNamespace
            // 
            this.tbContextNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right)));
            this.tbContextNamespace.Location = new System.Drawing.Point(153, 184);
            this.tbContextNamespace.Name = "tbContextNamespace";
            this.tbContextNamespace.Size = new System.Drawing.Size(395, 21);
            this.tbContextNamespace.TabIndex = 4;
            this.toolTip1.SetToolTip(this.tbContextNamespace, "Specifies the namespace of the generated OpenAccessContext class.");
            // 
            // tbDefaultSchema
            // 
            this.tbDefaultSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right)));
            this.tbDefaultSchema.Location = new System.Drawing.Point(153, 240);
            this.tbDefaultSchema.Name = "tbDefaultSchema";
            this.tbDefaultSchema.Size = new System.Drawing.Size(395, 21);
            this.tbDefaultSchema.TabIndex = 8;
            this.toolTip1.SetToolTip(this.tbDefaultSchema, "Default schema for database tables.");
            // 
            // tbLength
            // 
            this.tbLength.Location = new System.Drawing.Point(153, 352);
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
            // chbResaveConnection
            // 
            this.chbResaveConnection.AutoSize = true;
            this.chbResaveConnection.Location = new System.Drawing.Point(26, 151);
            this.chbResaveConnection.Name = "chbResaveConnection";
            this.chbResaveConnection.Size = new System.Drawing.Size(246, 17);
            this.chbResaveConnection.TabIndex = 6;
            this.chbResaveConnection.Text = "Re&write connection string during regeneration";
            this.toolTip1.SetToolTip(this.chbResaveConnection, "Determines whether connection settings should be rewritten in the configuration f" +
                    "ile every time the generation process is run.");
            this.chbResaveConnection.UseVisualStyleBackColor = true;
            // 
            // chbConnectionStringInAppConfig
            // 
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(8, 103);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 4;
            this.chbConnectionStringInAppConfig.Text = "S&ave connection settings in {0} as:";
            this.toolTip1.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
            this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
            // 
            // lbGeneratorName
            // 
            this.lbGeneratorName.AutoSize = true;
            this.lbGeneratorName.Location = new System.Drawing.Point(7, 271);
            this.lbGeneratorName.Name = "lbGeneratorName";
            this.lbGeneratorName.Size = new System.Drawing.Size(139, 13);
            this.lbGeneratorName.TabIndex = 9;
            this.lbGeneratorName.Text = "Default Identity &Generator:";
            // 
            // cbGenerator
            // 
            this.cbGenerator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGenerator.FormattingEnabled = true;
            this.cbGenerator.Location = new System.Drawing.Point(153, 268);
            this.cbGenerator.Name = "cbGenerator";
            this.cbGenerator.Size = new System.Drawing.Size(141, 21);
            this.cbGenerator.TabIndex = 10;
            // 
            // gbDatabaseFirstSettings
            // 
            this.gbDatabaseFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right)));
            this.gbDatabaseFirstSettings.Controls.Add(this.chbResaveConnection);
            this.gbDatabaseFirstSettings.Controls.Add(this.chbUseDatabaseComments);
            this.gbDatabaseFirstSettings.Controls.Add(this.tbConnectionStringName);
            this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectTPTInheritance);
            this.gbDatabaseFirstSettings.Controls.Add(this.chbConnectionStringInAppConfig);
            this.gbDatabaseFirstSettings.Controls.Add(this.chbDetectManyToMany);
            this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnType);
            this.gbDatabaseFirstSettings.Controls.Add(this.chbPreserveSchemaName);
            this.gbDatabaseFirstSettings.Controls.Add(this.cbPreserveColumnDetails);
            this.gbDatabaseFirstSettings.Location = new System.Drawing.Point(7, -3);
            this.gbDatabaseFirstSettings.Name = "gbDatabaseFirstSettings";
            this.gbDatabaseFirstSettings.Size = new System.Drawing.Size(541, 175);
            this.gbDatabaseFirstSettings.TabIndex = 1;
            this.gbDatabaseFirstSettings.TabStop = false;
            this.gbDatabaseFirstSettings.Text = "&Database First Settings";
            // 
            // tbConnectionStringName
            // 
            this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | AnchorStyles.Right)));
            this.tbConnectionStringName.Location = new System.Drawing.Point(26, 124);
            this.tbConnectionStringName.Name = "tbConnectionStringName";
            this.tbConnectionStringName.Size = new System.Drawing.Size(261, 21);
            this.tbConnectionStringName.TabIndex = 5;
            // 
            // lbDefaultCollectionType
            // 
            this.lbDefaultCollectionType.AutoSize = true;
            this.lbDefaultCollectionType.Location = new System.Drawing.Point(7, 299);
            this.lbDefaultCollectionType.Name = "lbDefaultCollectionType";
            this.lbDefaultCollectionType.Size = new System.Drawing.Size(122, 13);
            this.lbDefaultCollectionType.TabIndex = 11;
            this.lbDefaultCollectionType.Text = "Default C&ollection Type:";
            this.toolTip1.SetToolTip(this.lbDefaultCollectionType, "Defines the default collection type used for the Many end of associations.");
            // 
            // cbDefaultCollectionType
            // 
            this.cbDefaultCollectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultCollectionType.Location = new System.Drawing.Point(153, 296);
            this.cbDefaultCollectionType.Name = "cbDefaultCollectionType";
            this.cbDefaultCollectionType.Size = new System.Drawing.Size(141, 21);
            this.cbDefaultCollectionType.TabIndex = 12;
            this.toolTip1.SetToolTip(this.cbDefaultCollectionType, "Defines the default collection type used for the Many end of associations.");
            // 
            // DataAccessModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lbDefaultCollectionType);
            this.Controls.Add(this.cbDefaultCollectionType);
            this.Controls.Add(this.lbGeneratorName);
            this.Controls.Add(lbContextNamespace);
            this.Controls.Add(this.cbGenerator);
            this.Controls.Add(this.tbContextNamespace);
            this.Controls.Add(this.lbDefaultEnumStorage);
            this.Controls.Add(this.gbDatabaseFirstSettings);
            this.Controls.Add(this.cbDefaultLoadBehavior);
            this.Controls.Add(lbDefaultSchema);
            this.Controls.Add(this.tbDefaultSchema);
            this.Controls.Add(lbDefaultNamespace);
            this.Controls.Add(this.tbDefaultNamespace);
            this.Controls.Add(this.lbLength);
            this.Controls.Add(this.tbLength);
            this.Controls.Add(this.chbUnicode);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.Editor_Events_MainMenu_Model_ModelBrowserContext_ShowPropertiesActionList_ShowProperties_View_Management_ModelProperties;
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "DataAccessModelPropertiesFrame";
            this.Size = new System.Drawing.Size(550, 400);
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
            this.gbDatabaseFirstSettings.ResumeLayout(false);
            this.gbDatabaseFirstSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
