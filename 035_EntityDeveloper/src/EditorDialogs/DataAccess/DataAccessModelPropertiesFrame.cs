/*
 * Provides an editor frame for the model-level properties of a DataAccess context model, such as
 * namespaces, schema, defaults for load behavior, collection type, length, Unicode and identity
 * generator, plus database-first and connection string settings. LoadFromModel stores the model as
 * the base Model and copies its values into the controls. AcceptChanges writes the control values
 * back to that same model through TypedModel, so LoadFromModel (or the DataAccessModel setter)
 * must run before it. Two CheckedChanged handlers keep dependent controls enabled or disabled to
 * match their parent check boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;
using Devart.Shell.Windows.ED;
using EntityDeveloper.DataAccess;

namespace EntityDeveloper.EditorDialogs.DataAccess
{
    /// <summary>
    /// Frame hosted by the dialog infrastructure of BaseDialogFrame, which holds the edited model
    /// in its Model property.
    /// </summary>
    internal class DataAccessModelPropertiesFrame : BaseDialogFrame
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TextBox tbDefaultNamespace;
        private ToolTip toolTip;
        private CheckBox chbDetectManyToMany;
        private CheckBox chbPreserveSchemaName;
        private TextBox tbDefaultSchema;
        private ComboBox cbDefaultLoadBehavior;
        private ComboBox cbGenerator;
        private Label lbGeneratorName;
        private CheckBox cbPreserveColumnDetails;
        private CheckBox cbPreserveColumnType;
        private GroupBox gbDatabaseFirstSettings;
        private CheckBox chbDetectTPTInheritance;
        private NumericUpDown tbLength;
        private Label lbLength;
        private CheckBox chbUnicode;
        private CheckBox chbUseDatabaseComments;
        private Label lbDefaultEnumStorage;
        private TextBox tbContextNamespace;
        /// <summary>
        /// Protected, unlike the other controls, so derived frames can reach the regenerate option.
        /// </summary>
        protected CheckBox regenerateConnectionStringCheckBox;
        private TextBox tbConnectionStringName;
        private CheckBox chbConnectionStringInAppConfig;
        private Label lbDefaultCollectionType;
        private ComboBox cbDefaultCollectionType;

        public DataAccessModelPropertiesFrame()
        {
            InitializeComponent();
            // Re-applies font-based autoscaling after the designer layout is built.
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;

            // Lists every enum value so that LoadFromModel can select the model's value by
            // equality.
            foreach (DataAccessLoadBehavior storageType in
                Enum.GetValues(typeof(DataAccessLoadBehavior)))
            {
                cbDefaultLoadBehavior.Items.Add(storageType);
            }

            foreach (DataAccessCollectionType storageType in
                Enum.GetValues(typeof(DataAccessCollectionType)))
            {
                cbDefaultCollectionType.Items.Add(storageType);
            }


            // The config file name depends on the project kind and is substituted into the check
            // box caption and tooltip, replacing the designer text.
            var settingsFileName = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";

            chbConnectionStringInAppConfig.Text = string.Format("Use the following c&onnection string from {0}:", settingsFileName);
            toolTip.SetToolTip(chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", settingsFileName));

        }

        /// <summary>
        /// Setting this only stores the model and does not fill the controls; LoadFromModel does
        /// both.
        /// </summary>
        public DataAccessContextModel DataAccessModel
        {
            get
            {
                return TypedModel;
            }
            set
            {
                base.Model = value;
            }
        }

        public void LoadFromModel(DataAccessContextModel value)
        {
            // A null model leaves both the controls and the stored model unchanged.
            if (value == null)
                return;

            base.Model = value;

            this.tbContextNamespace.Text = TypedModel.ContextNamespace;
            this.tbDefaultNamespace.Text = TypedModel.DefaultNamespace;
            this.tbDefaultSchema.Text = TypedModel.DefaultSchema;
            cbDefaultLoadBehavior.SelectedItem = TypedModel.DefaultLoadBehavior;
            cbDefaultCollectionType.SelectedItem = TypedModel.DefaultCollectionType;

            // A model with no default length shows an empty box, and AcceptChanges turns empty
            // text back into null, so "no default" survives a load and accept round trip.
            if (TypedModel.DefaultLength.HasValue)
                tbLength.Value = TypedModel.DefaultLength.Value;
            else
                tbLength.Text = "";

            chbUnicode.Checked = TypedModel.DefaultUnicode;

            DataAccessModelSettings settings = TypedModel.Settings;

            chbDetectManyToMany.Checked = settings.DetectManyToManyAssociations;
            chbDetectTPTInheritance.Checked = settings.DetectTPTInheritance;
            chbUseDatabaseComments.Checked = settings.UseDatabaseComments;
            chbPreserveSchemaName.Checked = settings.PreserveSchemaName;
            // Column details is set before column type because its CheckedChanged handler
            // overwrites the column type check box; the next line then restores the stored value.
            cbPreserveColumnDetails.Checked = settings.PreserveColumnDetails;
            cbPreserveColumnType.Checked = settings.PreserveColumnType;

            // Clearing first keeps repeated loads from adding the generators twice.
            cbGenerator.Items.Clear();

            IdGeneratorListConverter generatorConverter = new IdGeneratorListConverter();

            var idGenerator = TypedModel.DefaultIdentityGenerator;

            foreach (IdGenerator generator in generatorConverter.GetStandardValues())
            {
                if (generator != null)
                {
                    // When a standard generator has the same type as the model's current one, the
                    // model's own instance is listed instead. For example, if the model holds a
                    // configured generator of type X, the list shows that object rather than a new
                    // X, so the selection below finds it and its settings are kept.
                    if (idGenerator != null && idGenerator.GetType() == generator.GetType())
                    {
                        cbGenerator.Items.Add(TypedModel.DefaultIdentityGenerator);
                    }
                    else
                    {
                        cbGenerator.Items.Add(generator);
                    }
                }
            }

            // With no current generator nothing is selected, and AcceptChanges then stores null.
            if (idGenerator != null)
            {
                cbGenerator.SelectedItem = idGenerator;
            }

            chbConnectionStringInAppConfig.Checked = value.Settings.ConnectionStringInAppConfig;

            // An empty stored name falls back to a default derived from the model name.
            if (!string.IsNullOrEmpty(value.Settings.AppConnectionStringName))
                tbConnectionStringName.Text = value.Settings.AppConnectionStringName;
            else
                tbConnectionStringName.Text = EntityDeveloper.ModelSettings.GetDefaultAppConnectionStringName(value.Name);

            regenerateConnectionStringCheckBox.Checked = value.Settings.RegenareteConnectionStringInAppConfig;

            // Set directly because assigning Checked to its current value raises no
            // CheckedChanged, so the handler cannot be relied on here.
            tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
            regenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;
        }

        /// <summary>
        /// Requires a loaded model; each control value is copied onto TypedModel and its Settings
        /// object.
        /// </summary>
        public override void AcceptChanges()
        {
            base.CheckPropertyFromTextBox(TypedModel, "ContextNamespace", tbContextNamespace, null);
            base.CheckPropertyFromTextBox(TypedModel, "DefaultNamespace", tbDefaultNamespace, null);
            TypedModel.DefaultSchema = tbDefaultSchema.Text;
            TypedModel.DefaultLoadBehavior = (DataAccessLoadBehavior)cbDefaultLoadBehavior.SelectedItem;
            TypedModel.DefaultCollectionType = (DataAccessCollectionType)cbDefaultCollectionType.SelectedItem;

            if (string.IsNullOrEmpty(tbLength.Text))
                TypedModel.DefaultLength = null;
            else
                TypedModel.DefaultLength = (int)tbLength.Value;

            TypedModel.DefaultUnicode = chbUnicode.Checked;

            if (cbGenerator.SelectedItem is IdGenerator)
                TypedModel.DefaultIdentityGenerator = (IdGenerator)cbGenerator.SelectedItem;
            else
                TypedModel.DefaultIdentityGenerator = null;

            DataAccessModelSettings settings = TypedModel.Settings;
            settings.DetectManyToManyAssociations = chbDetectManyToMany.Checked;
            settings.DetectTPTInheritance = chbDetectTPTInheritance.Checked;
            settings.UseDatabaseComments = chbUseDatabaseComments.Checked;
            settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
            settings.PreserveColumnDetails = cbPreserveColumnDetails.Checked;
            settings.PreserveColumnType = cbPreserveColumnType.Checked;

            settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;

            // When the config option is off, the stored name and regenerate flag keep their
            // earlier values instead of being cleared.
            if (settings.ConnectionStringInAppConfig)
            {
                settings.AppConnectionStringName = tbConnectionStringName.Text;
                settings.RegenareteConnectionStringInAppConfig = regenerateConnectionStringCheckBox.Checked;
            }
        }

        /// <summary>
        /// Casts whatever the base holds, so it yields null before any model is set.
        /// </summary>
        public DataAccessContextModel TypedModel
        {
            get
            {
                return (DataAccessContextModel)base.Model;
            }
        }

        void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
            regenerateConnectionStringCheckBox.Enabled = chbConnectionStringInAppConfig.Checked;
        }

        /// <summary>
        /// Turning column details off also unchecks and disables the column type option; turning it
        /// on checks it and enables it.
        /// </summary>
        void cbPreserveColumnDetails_CheckedChanged(object sender, EventArgs e)
        {
            cbPreserveColumnType.Enabled = cbPreserveColumnDetails.Checked;
            cbPreserveColumnType.Checked = cbPreserveColumnDetails.Checked;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls, tooltips and layout; the connection caption set here is replaced by
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataAccessModelPropertiesFrame));
            this.tbDefaultNamespace = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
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
            this.regenerateConnectionStringCheckBox = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.lbGeneratorName = new System.Windows.Forms.Label();
            this.cbGenerator = new System.Windows.Forms.ComboBox();
            this.gbDatabaseFirstSettings = new System.Windows.Forms.GroupBox();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.lbDefaultCollectionType = new System.Windows.Forms.Label();
            this.cbDefaultCollectionType = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
            this.gbDatabaseFirstSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbDefaultNamespace
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(7, 215);
            label2.Name = "lbDefaultNamespace";
            label2.Size = new System.Drawing.Size(104, 13);
            label2.TabIndex = 5;
            label2.Text = "Default &Namespace:";
            this.toolTip.SetToolTip(label2, "Default namespace to assume for unqualified class names.");
            // 
            // lbDefaultSchema
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(7, 243);
            label3.Name = "lbDefaultSchema";
            label3.Size = new System.Drawing.Size(86, 13);
            label3.TabIndex = 7;
            label3.Text = "Default &Schema:";
            this.toolTip.SetToolTip(label3, "Default schema for database tables.");
            // 
            // lbContextNamespace
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(7, 187);
            label1.Name = "lbContextNamespace";
            label1.Size = new System.Drawing.Size(108, 13);
            label1.TabIndex = 3;
            label1.Text = "&Context Namespace:";
            this.toolTip.SetToolTip(label1, "Specifies the namespace of the generated OpenAccessContext class.");
            // 
            // tbDefaultNamespace
            // 
            this.tbDefaultNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbDefaultNamespace.Location = new System.Drawing.Point(153, 212);
            this.tbDefaultNamespace.Name = "tbDefaultNamespace";
            this.tbDefaultNamespace.Size = new System.Drawing.Size(395, 21);
            this.tbDefaultNamespace.TabIndex = 6;
            this.toolTip.SetToolTip(this.tbDefaultNamespace, "Default namespace to assume for unqualified class names.");
            // 
            // chbDetectManyToMany
            // 
            this.chbDetectManyToMany.AutoSize = true;
            this.chbDetectManyToMany.Location = new System.Drawing.Point(8, 25);
            this.chbDetectManyToMany.Name = "chbDetectManyToMany";
            this.chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
            this.chbDetectManyToMany.TabIndex = 1;
            this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.toolTip.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatic" +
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
            this.toolTip.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // cbDefaultLoadBehavior
            // 
            this.cbDefaultLoadBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultLoadBehavior.Location = new System.Drawing.Point(153, 324);
            this.cbDefaultLoadBehavior.Name = "cbDefaultLoadBehavior";
            this.cbDefaultLoadBehavior.Size = new System.Drawing.Size(141, 21);
            this.cbDefaultLoadBehavior.TabIndex = 14;
            this.toolTip.SetToolTip(this.cbDefaultLoadBehavior, "Defines the default load behavior of a property.");
            // 
            // cbPreserveColumnDetails
            // 
            this.cbPreserveColumnDetails.AutoSize = true;
            this.cbPreserveColumnDetails.Location = new System.Drawing.Point(308, 51);
            this.cbPreserveColumnDetails.Name = "cbPreserveColumnDetails";
            this.cbPreserveColumnDetails.Size = new System.Drawing.Size(144, 17);
            this.cbPreserveColumnDetails.TabIndex = 8;
            this.cbPreserveColumnDetails.Text = "Preserve columns &details";
            this.toolTip.SetToolTip(this.cbPreserveColumnDetails, "Specifies whether full information about the column should be preserved.");
            this.cbPreserveColumnDetails.UseVisualStyleBackColor = true;
            this.cbPreserveColumnDetails.CheckedChanged += new System.EventHandler(this.cbPreserveColumnDetails_CheckedChanged);
            // 
            // cbPreserveColumnType
            // 
            this.cbPreserveColumnType.AutoSize = true;
            this.cbPreserveColumnType.Location = new System.Drawing.Point(322, 77);
            this.cbPreserveColumnType.Name = "cbPreserveColumnType";
            this.cbPreserveColumnType.Size = new System.Drawing.Size(210, 17);
            this.cbPreserveColumnType.TabIndex = 9;
            this.cbPreserveColumnType.Text = "Preserve columns &SqlType and Default";
            this.toolTip.SetToolTip(this.cbPreserveColumnType, "Specifies whether only full information about the type should be preserved.");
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
            this.toolTip.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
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
            this.toolTip.SetToolTip(this.lbLength, "Defines the default maximum length for string or binary columns.");
            // 
            // chbUnicode
            // 
            this.chbUnicode.AutoSize = true;
            this.chbUnicode.Location = new System.Drawing.Point(153, 382);
            this.chbUnicode.Name = "chbUnicode";
            this.chbUnicode.Size = new System.Drawing.Size(102, 17);
            this.chbUnicode.TabIndex = 17;
            this.chbUnicode.Text = "Default &Unicode";
            this.toolTip.SetToolTip(this.chbUnicode, "Specifies whether to use the Unicode encoding for database string columns by defa" +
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
            this.toolTip.SetToolTip(this.chbUseDatabaseComments, ((string)(resources.GetObject("chbUseDatabaseComments.ToolTip"))));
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
            this.toolTip.SetToolTip(this.lbDefaultEnumStorage, "Defines the default load behavior of a property.");
            // 
            // tbContextNamespace
            // 
            this.tbContextNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbContextNamespace.Location = new System.Drawing.Point(153, 184);
            this.tbContextNamespace.Name = "tbContextNamespace";
            this.tbContextNamespace.Size = new System.Drawing.Size(395, 21);
            this.tbContextNamespace.TabIndex = 4;
            this.toolTip.SetToolTip(this.tbContextNamespace, "Specifies the namespace of the generated OpenAccessContext class.");
            // 
            // tbDefaultSchema
            // 
            this.tbDefaultSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.tbDefaultSchema.Location = new System.Drawing.Point(153, 240);
            this.tbDefaultSchema.Name = "tbDefaultSchema";
            this.tbDefaultSchema.Size = new System.Drawing.Size(395, 21);
            this.tbDefaultSchema.TabIndex = 8;
            this.toolTip.SetToolTip(this.tbDefaultSchema, "Default schema for database tables.");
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
            this.toolTip.SetToolTip(this.tbLength, "Defines the default maximum length for string or binary columns.");
            // 
            // chbResaveConnection
            // 
            this.regenerateConnectionStringCheckBox.AutoSize = true;
            this.regenerateConnectionStringCheckBox.Location = new System.Drawing.Point(26, 151);
            this.regenerateConnectionStringCheckBox.Name = "chbResaveConnection";
            this.regenerateConnectionStringCheckBox.Size = new System.Drawing.Size(246, 17);
            this.regenerateConnectionStringCheckBox.TabIndex = 6;
            this.regenerateConnectionStringCheckBox.Text = "Re&write connection string during regeneration";
            this.toolTip.SetToolTip(this.regenerateConnectionStringCheckBox, "Determines whether connection settings should be rewritten in the configuration f" +
        "ile every time the generation process is run.");
            this.regenerateConnectionStringCheckBox.UseVisualStyleBackColor = true;
            // 
            // chbConnectionStringInAppConfig
            // 
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(8, 103);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 4;
            this.chbConnectionStringInAppConfig.Text = "S&ave connection settings in {0} as:";
            this.toolTip.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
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
            this.gbDatabaseFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.gbDatabaseFirstSettings.Controls.Add(this.regenerateConnectionStringCheckBox);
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
            this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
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
            this.toolTip.SetToolTip(this.lbDefaultCollectionType, "Defines the default collection type used for the Many end of associations.");
            // 
            // cbDefaultCollectionType
            // 
            this.cbDefaultCollectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultCollectionType.Location = new System.Drawing.Point(153, 296);
            this.cbDefaultCollectionType.Name = "cbDefaultCollectionType";
            this.cbDefaultCollectionType.Size = new System.Drawing.Size(141, 21);
            this.cbDefaultCollectionType.TabIndex = 12;
            this.toolTip.SetToolTip(this.cbDefaultCollectionType, "Defines the default collection type used for the Many end of associations.");
            // 
            // DataAccessModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lbDefaultCollectionType);
            this.Controls.Add(this.cbDefaultCollectionType);
            this.Controls.Add(this.lbGeneratorName);
            this.Controls.Add(label1);
            this.Controls.Add(this.cbGenerator);
            this.Controls.Add(this.tbContextNamespace);
            this.Controls.Add(this.lbDefaultEnumStorage);
            this.Controls.Add(this.gbDatabaseFirstSettings);
            this.Controls.Add(this.cbDefaultLoadBehavior);
            this.Controls.Add(label3);
            this.Controls.Add(this.tbDefaultSchema);
            this.Controls.Add(label2);
            this.Controls.Add(this.tbDefaultNamespace);
            this.Controls.Add(this.lbLength);
            this.Controls.Add(this.tbLength);
            this.Controls.Add(this.chbUnicode);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.Doc_EntityDeveloperDesignerModelPropertiesPopup_DataAccess;
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "DataAccessModelPropertiesFrame";
            this.Size = new System.Drawing.Size(550, 400);
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
            this.gbDatabaseFirstSettings.ResumeLayout(false);
            this.gbDatabaseFirstSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

}
