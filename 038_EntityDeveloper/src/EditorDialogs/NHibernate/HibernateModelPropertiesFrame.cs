/*
 * A WinForms panel for editing the model-wide defaults of a HibernateContextModel and the
 * database-first options in its HibernateModelSettings. The constructor fills the fixed combo box
 * choices. SetCurrentModel copies the model into the controls and rebuilds the identity generator
 * list, and AcceptChanges writes the controls back into the same model. The two handlers keep the
 * generator parameter grid and the column-type checkbox in step with the user's choices.
 * SetCurrentModel must have been given a model before AcceptChanges runs, because AcceptChanges
 * reads Model and its Settings without a null check.
 */
using System;
using System.Windows.Forms;
using EntityDeveloper.NHibernate;

namespace EntityDeveloper.EditorDialogs.NHibernate
{
    internal class HibernateModelPropertiesFrame : BaseDialogFrame
    {
        public HibernateModelPropertiesFrame()
        {
            InitializeComponent();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;

            // Only these two cascades are offered. When nothing is selected, AcceptChanges leaves
            // DefaultCascade unchanged.
            m_cmbDefaultCascade.Items.Add(HibernateRelationCascade.None);
            m_cmbDefaultCascade.Items.Add(HibernateRelationCascade.SaveUpdate);

            // AcceptChanges unboxes this selection with no null check, so an item must be selected
            // by the time it runs.
            m_cmbCollectionType.Items.Add(HibernateCollectionType.Set);
            m_cmbCollectionType.Items.Add(HibernateCollectionType.Bag);

            // Every value of the enum is listed, so any stored mode can be selected in
            // SetCurrentModel.
            foreach (HibernateEnumStorageMode mode in Enum.GetValues(typeof (HibernateEnumStorageMode)))
                m_cmbDefaultEnumStorageMode.Items.Add(mode);
        }

        /// <summary>
        /// This is a direct cast: a Model of another type throws InvalidCastException, and a null
        /// Model comes back as null.
        /// </summary>
        public HibernateContextModel GetHibernateModel()
        {
            return (HibernateContextModel)base.Model;
        }

        public void SetHibernateModel(HibernateContextModel value)
        {
            base.Model = value;
        }

        public HibernateContextModel GetCurrentModel()
        {
            return GetHibernateModel();
        }

        /// <summary>
        /// A null value is ignored, and the controls keep whatever they showed before.
        /// </summary>
        public void SetCurrentModel(HibernateContextModel value)
        {
            if (value != null)
            {
                Model = value;

                m_tbDefaultNamespace.Text = GetHibernateModel().DefaultNamespace;
                m_tbDefaultAssembly.Text = GetHibernateModel().DefaultAssembly;

                m_cmbDefaultCascade.SelectedItem = GetHibernateModel().DefaultCascade;
                m_tbDefaultSchema.Text = GetHibernateModel().DefaultSchema;

                m_cmbCollectionType.SelectedItem = GetHibernateModel().DefaultCollectionType;
                m_cmbDefaultEnumStorageMode.SelectedItem = GetHibernateModel().DefaultEnumStorageMode;

                m_cbDefaultCollectionGeneric.Checked = GetHibernateModel().DefaultCollectionGeneric;
                m_chbDefaultLazy.Checked = GetHibernateModel().DefaultLazy;
                m_chbAutoImport.Checked = GetHibernateModel().AutoImport;

                // A null default is shown as empty text, which AcceptChanges reads back as null.
                // For example, a null DefaultLength gives "" and then null again, while 255 gives
                // Value 255 and then 255.
                if (GetHibernateModel().DefaultLength != null)
                    m_tbLength.Value = GetHibernateModel().DefaultLength.Value;
                else
                    m_tbLength.Text = "";

                if (GetHibernateModel().DefaultPrecision != null)
                    m_tbPrecision.Value = GetHibernateModel().DefaultPrecision.Value;
                else
                    m_tbPrecision.Text = "";

                if (GetHibernateModel().DefaultScale != null)
                    m_tbScale.Value = GetHibernateModel().DefaultScale.Value;
                else
                    m_tbScale.Text = "";

                m_chbUnicode.Checked = GetHibernateModel().DefaultUnicode;

                // The settings must be a HibernateModelSettings, or this cast throws.
                HibernateModelSettings settings = (HibernateModelSettings)GetHibernateModel().Settings;

                m_chbDetectManyToMany.Checked = settings.DetectManyToManyAssociations;
                m_chbDetectTPTInheritance.Checked = settings.DetectTPTInheritance;
                m_chbUseDatabaseComments.Checked = settings.UseDatabaseComments;
                m_chbIncludeForeignKeysInModel.Checked = settings.IncludeForeignKeysInModel;
                m_chbPreserveSchemaName.Checked = settings.PreserveSchemaName;
                m_cbPreserveColumnDetails.Checked = settings.PreserveColumnDetails;
                m_cbPreserveColumnType.Checked = settings.PreserveColumnType;

                // The list is rebuilt on every call so that it holds the current model's generator
                // instance.
                m_cbGenerator.Items.Clear();

                GeneratorTypeConverter serviceInstance = new GeneratorTypeConverter();
                IdGenerator defaultIdGenerator = GetHibernateModel().DefaultIdentityGenerator;

                // Null entries and ForeignGenerator are skipped. The entry whose exact type
                // matches the model's generator is swapped for the model's own instance, so
                // SelectedItem below finds it. For example, if the model holds a NativeGenerator,
                // the list shows that object and not the converter's copy.
                foreach (IdGenerator idGenerator in serviceInstance.GetStandardValues())
                {
                    if (idGenerator != null && !(idGenerator is ForeignGenerator))
                    {
                        if (defaultIdGenerator != null && defaultIdGenerator.GetType() == idGenerator.GetType())
                            m_cbGenerator.Items.Add(GetHibernateModel().DefaultIdentityGenerator);
                        else
                            m_cbGenerator.Items.Add(idGenerator);
                    }
                }

                // With no default generator nothing is selected, and AcceptChanges then stores
                // null.
                if (defaultIdGenerator != null)
                    m_cbGenerator.SelectedItem = defaultIdGenerator;
            }
        }

        public override void AcceptChanges()
        {
            // Only the namespace goes through the base class's CheckPropertyFromTextBox. The other
            // text fields are assigned directly.
            CheckPropertyFromTextBox(GetHibernateModel(), "DefaultNamespace", m_tbDefaultNamespace, null);
            GetHibernateModel().DefaultAssembly = m_tbDefaultAssembly.Text;

            if (m_cmbDefaultCascade.SelectedItem != null)
                GetHibernateModel().DefaultCascade =
                    (HibernateRelationCascade)(m_cmbDefaultCascade.SelectedItem);
            GetHibernateModel().DefaultSchema = m_tbDefaultSchema.Text;

            GetHibernateModel().DefaultCollectionType =
                    (HibernateCollectionType)(m_cmbCollectionType.SelectedItem);
            GetHibernateModel().DefaultEnumStorageMode =
                    (HibernateEnumStorageMode)(m_cmbDefaultEnumStorageMode.SelectedItem);

            GetHibernateModel().DefaultCollectionGeneric = m_cbDefaultCollectionGeneric.Checked;
            GetHibernateModel().DefaultLazy = m_chbDefaultLazy.Checked;
            GetHibernateModel().AutoImport = m_chbAutoImport.Checked;

            // Empty text means no default. Otherwise Value is cast to int, which drops any
            // fraction.
            if (String.IsNullOrEmpty(m_tbLength.Text))
                GetHibernateModel().DefaultLength = null;
            else
                GetHibernateModel().DefaultLength = (int)(m_tbLength.Value);

            if (String.IsNullOrEmpty(m_tbPrecision.Text))
                GetHibernateModel().DefaultPrecision = null;
            else
                GetHibernateModel().DefaultPrecision = (int)(m_tbPrecision.Value);

            if (String.IsNullOrEmpty(m_tbScale.Text))
                GetHibernateModel().DefaultScale = null;
            else
                GetHibernateModel().DefaultScale = (int)(m_tbScale.Value);

            GetHibernateModel().DefaultUnicode = m_chbUnicode.Checked;

            // The type test also covers a null selection, which clears the model's generator.
            if (m_cbGenerator.SelectedItem is IdGenerator)
                GetHibernateModel().DefaultIdentityGenerator = (IdGenerator)m_cbGenerator.SelectedItem;
            else
                GetHibernateModel().DefaultIdentityGenerator = null;

            // The same settings object read in SetCurrentModel is updated in place.
            HibernateModelSettings settings = (HibernateModelSettings)GetHibernateModel().Settings;

            settings.DetectManyToManyAssociations = m_chbDetectManyToMany.Checked;
            settings.DetectTPTInheritance = m_chbDetectTPTInheritance.Checked;
            settings.UseDatabaseComments = m_chbUseDatabaseComments.Checked;
            settings.IncludeForeignKeysInModel = m_chbIncludeForeignKeysInModel.Checked;
            settings.PreserveSchemaName = m_chbPreserveSchemaName.Checked;
            settings.PreserveColumnDetails = m_cbPreserveColumnDetails.Checked;
            settings.PreserveColumnType = m_cbPreserveColumnType.Checked;
        }

        /// <summary>
        /// The grid is enabled when the generator has parameters, or when its exact type is
        /// CustomGenerator or NativeGenerator. Subclasses of those two do not count. The grid edits
        /// the selected object itself, and that object may be the model's own generator, so changes
        /// there reach the model before AcceptChanges runs.
        /// </summary>
        private void OnGeneratorChanged(object sender, EventArgs e)
        {
            IdGenerator idGenerator = (m_cbGenerator.SelectedItem as IdGenerator);

            if (idGenerator != null && (idGenerator.Parameters.Count > 0 ||
                                        idGenerator.GetType() == typeof (CustomGenerator) ||
                                        idGenerator.GetType() == typeof (NativeGenerator)))
            {
                m_lbGeneratorParameters.Enabled = m_gridGeneratorParameters.Enabled = true;
                m_gridGeneratorParameters.SelectedObject = idGenerator;
            }
            else
            {
                m_gridGeneratorParameters.SelectedObject = null;
                m_lbGeneratorParameters.Enabled = m_gridGeneratorParameters.Enabled = false;
            }
        }

        /// <summary>
        /// Wired only to PreserveColumnDetails' CheckedChanged. The column-type box is enabled and
        /// checked exactly when details is checked, so clearing details also clears the type
        /// option.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            m_cbPreserveColumnType.Enabled = m_cbPreserveColumnDetails.Checked;
            m_cbPreserveColumnType.Checked = m_cbPreserveColumnDetails.Checked;
        }

        #region Windows Forms

        /// <summary>
        /// This container owns the tooltip, and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TextBox m_tbDefaultNamespace;
        private ToolTip m_toolTip;
        private CheckBox m_chbDetectManyToMany;
        private CheckBox m_chbPreserveSchemaName;
        private CheckBox m_chbDefaultLazy;
        private CheckBox m_chbAutoImport;
        private CheckBox m_cbDefaultCollectionGeneric;
        private CheckBox m_cbPreserveColumnDetails;
        private CheckBox m_cbPreserveColumnType;
        private CheckBox m_chbDetectTPTInheritance;
        private Label m_lbDefaultCollectionType;
        private CheckBox m_chbUnicode;
        private CheckBox m_chbUseDatabaseComments;
        private CheckBox m_chbIncludeForeignKeysInModel;
        private ComboBox m_cmbDefaultEnumStorageMode;
        private Label m_lbDefaultEnumStorageMode;
        private TextBox m_tbDefaultAssembly;
        private ComboBox m_cmbDefaultCascade;
        private NumericUpDown m_tbLength;
        private TextBox m_tbDefaultSchema;
        private GroupBox m_gbGenerator;
        private Label m_lbGeneratorName;
        private PropertyGrid m_gridGeneratorParameters;
        private ComboBox m_cbGenerator;
        private Label m_lbGeneratorParameters;
        private GroupBox m_gbDatabaseFirstSettings;
        private ComboBox m_cmbCollectionType;
        private NumericUpDown m_tbScale;
        private NumericUpDown m_tbPrecision;
        private Label m_lbScale;
        private Label m_lbPrecision;

        /// <summary>
        /// The designer components are released only on explicit disposal, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. Besides placing controls, it wires OnCheckedChanged to
        /// PreserveColumnDetails and OnGeneratorChanged to the generator combo box. It also sets
        /// Length's Maximum to 1000000000 and gives Precision and Scale the same Maximum plus a
        /// Minimum, all of which bound the values that SetCurrentModel may assign.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lbDefaultNamespace;
            System.Windows.Forms.Label lbDefaultAssembly;
            System.Windows.Forms.Label lbDefaultLength;
            System.Windows.Forms.Label lbDefaultCascade;
            System.Windows.Forms.Label lbDefaultSchema;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HibernateModelPropertiesFrame));
            this.m_tbDefaultNamespace = new System.Windows.Forms.TextBox();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_chbDetectManyToMany = new System.Windows.Forms.CheckBox();
            this.m_chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.m_chbDefaultLazy = new System.Windows.Forms.CheckBox();
            this.m_chbAutoImport = new System.Windows.Forms.CheckBox();
            this.m_cbDefaultCollectionGeneric = new System.Windows.Forms.CheckBox();
            this.m_cbPreserveColumnDetails = new System.Windows.Forms.CheckBox();
            this.m_cbPreserveColumnType = new System.Windows.Forms.CheckBox();
            this.m_chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
            this.m_lbDefaultCollectionType = new System.Windows.Forms.Label();
            this.m_lbScale = new System.Windows.Forms.Label();
            this.m_lbPrecision = new System.Windows.Forms.Label();
            this.m_chbUnicode = new System.Windows.Forms.CheckBox();
            this.m_chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.m_chbIncludeForeignKeysInModel = new System.Windows.Forms.CheckBox();
            this.m_cmbDefaultEnumStorageMode = new System.Windows.Forms.ComboBox();
            this.m_lbDefaultEnumStorageMode = new System.Windows.Forms.Label();
            this.m_tbDefaultAssembly = new System.Windows.Forms.TextBox();
            this.m_cmbDefaultCascade = new System.Windows.Forms.ComboBox();
            this.m_tbDefaultSchema = new System.Windows.Forms.TextBox();
            this.m_gbGenerator = new System.Windows.Forms.GroupBox();
            this.m_lbGeneratorParameters = new System.Windows.Forms.Label();
            this.m_lbGeneratorName = new System.Windows.Forms.Label();
            this.m_gridGeneratorParameters = new System.Windows.Forms.PropertyGrid();
            this.m_cbGenerator = new System.Windows.Forms.ComboBox();
            this.m_gbDatabaseFirstSettings = new System.Windows.Forms.GroupBox();
            this.m_cmbCollectionType = new System.Windows.Forms.ComboBox();
            this.m_tbLength = new System.Windows.Forms.NumericUpDown();
            this.m_tbScale = new System.Windows.Forms.NumericUpDown();
            this.m_tbPrecision = new System.Windows.Forms.NumericUpDown();
            lbDefaultNamespace = new System.Windows.Forms.Label();
            lbDefaultAssembly = new System.Windows.Forms.Label();
            lbDefaultLength = new System.Windows.Forms.Label();
            lbDefaultCascade = new System.Windows.Forms.Label();
            lbDefaultSchema = new System.Windows.Forms.Label();
            this.m_gbGenerator.SuspendLayout();
            this.m_gbDatabaseFirstSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_tbScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tbPrecision)).BeginInit();
            this.SuspendLayout();
            // 
            // lbDefaultNamespace
            // 
            lbDefaultNamespace.AutoSize = true;
            lbDefaultNamespace.Location = new System.Drawing.Point(7, 130);
            lbDefaultNamespace.Name = "lbDefaultNamespace";
            lbDefaultNamespace.Size = new System.Drawing.Size(104, 13);
            lbDefaultNamespace.TabIndex = 5;
            lbDefaultNamespace.Text = "Default &Namespace:";
            this.m_toolTip.SetToolTip(lbDefaultNamespace, "Default namespace to assume for unqualified class names.");
            // 
            // lbDefaultAssembly
            // 
            lbDefaultAssembly.AutoSize = true;
            lbDefaultAssembly.Location = new System.Drawing.Point(7, 156);
            lbDefaultAssembly.Name = "lbDefaultAssembly";
            lbDefaultAssembly.Size = new System.Drawing.Size(94, 13);
            lbDefaultAssembly.TabIndex = 7;
            lbDefaultAssembly.Text = "Default &Assembly:";
            this.m_toolTip.SetToolTip(lbDefaultAssembly, "Default assembly to assume for unqualified class names.");
            // 
            // lbDefaultLength
            // 
            lbDefaultLength.AutoSize = true;
            lbDefaultLength.Location = new System.Drawing.Point(7, 237);
            lbDefaultLength.Name = "lbDefaultLength";
            lbDefaultLength.Size = new System.Drawing.Size(82, 13);
            lbDefaultLength.TabIndex = 13;
            lbDefaultLength.Text = "Default L&ength:";
            this.m_toolTip.SetToolTip(lbDefaultLength, "Defines the default maximum length for database columns.");
            // 
            // lbDefaultCascade
            // 
            lbDefaultCascade.AutoSize = true;
            lbDefaultCascade.Location = new System.Drawing.Point(7, 210);
            lbDefaultCascade.Name = "lbDefaultCascade";
            lbDefaultCascade.Size = new System.Drawing.Size(90, 13);
            lbDefaultCascade.TabIndex = 11;
            lbDefaultCascade.Text = "Default &Cascade:";
            this.m_toolTip.SetToolTip(lbDefaultCascade, "Default cascade for associations.");
            // 
            // lbDefaultSchema
            // 
            lbDefaultSchema.AutoSize = true;
            lbDefaultSchema.Location = new System.Drawing.Point(7, 182);
            lbDefaultSchema.Name = "lbDefaultSchema";
            lbDefaultSchema.Size = new System.Drawing.Size(86, 13);
            lbDefaultSchema.TabIndex = 9;
            lbDefaultSchema.Text = "Default &Schema:";
            this.m_toolTip.SetToolTip(lbDefaultSchema, "Default schema for database tables.");
            // 
            // m_tbDefaultNamespace
            // 
            this.m_tbDefaultNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbDefaultNamespace.Location = new System.Drawing.Point(117, 127);
            this.m_tbDefaultNamespace.Name = "tbDefaultNamespace";
            this.m_tbDefaultNamespace.Size = new System.Drawing.Size(431, 21);
            this.m_tbDefaultNamespace.TabIndex = 6;
            // 
            // m_chbDetectManyToMany
            // 
            this.m_chbDetectManyToMany.AutoSize = true;
            this.m_chbDetectManyToMany.Location = new System.Drawing.Point(8, 22);
            this.m_chbDetectManyToMany.Name = "chbDetectManyToMany";
            this.m_chbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
            this.m_chbDetectManyToMany.TabIndex = 1;
            this.m_chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.m_toolTip.SetToolTip(this.m_chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatically.");
            this.m_chbDetectManyToMany.UseVisualStyleBackColor = true;
            // 
            // m_chbPreserveSchemaName
            // 
            this.m_chbPreserveSchemaName.AutoSize = true;
            this.m_chbPreserveSchemaName.Location = new System.Drawing.Point(308, 22);
            this.m_chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.m_chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
            this.m_chbPreserveSchemaName.TabIndex = 5;
            this.m_chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.m_toolTip.SetToolTip(this.m_chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.m_chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // m_chbDefaultLazy
            // 
            this.m_chbDefaultLazy.AutoSize = true;
            this.m_chbDefaultLazy.Location = new System.Drawing.Point(401, 290);
            this.m_chbDefaultLazy.Name = "chbDefaultLazy";
            this.m_chbDefaultLazy.Size = new System.Drawing.Size(86, 17);
            this.m_chbDefaultLazy.TabIndex = 26;
            this.m_chbDefaultLazy.Text = "Default &Lazy";
            this.m_toolTip.SetToolTip(this.m_chbDefaultLazy, "Enables or disables lazy fetching.");
            this.m_chbDefaultLazy.UseVisualStyleBackColor = true;
            // 
            // m_chbAutoImport
            // 
            this.m_chbAutoImport.AutoSize = true;
            this.m_chbAutoImport.Location = new System.Drawing.Point(276, 264);
            this.m_chbAutoImport.Name = "chbAutoImport";
            this.m_chbAutoImport.Size = new System.Drawing.Size(85, 17);
            this.m_chbAutoImport.TabIndex = 23;
            this.m_chbAutoImport.Text = "Auto-&Import";
            this.m_toolTip.SetToolTip(this.m_chbAutoImport, "Specifies whether unqualified class names can be used in the query language.");
            this.m_chbAutoImport.UseVisualStyleBackColor = true;
            // 
            // m_cbDefaultCollectionGeneric
            // 
            this.m_cbDefaultCollectionGeneric.AutoSize = true;
            this.m_cbDefaultCollectionGeneric.Location = new System.Drawing.Point(401, 264);
            this.m_cbDefaultCollectionGeneric.Name = "chkDefaultCollectionGeneric";
            this.m_cbDefaultCollectionGeneric.Size = new System.Drawing.Size(149, 17);
            this.m_cbDefaultCollectionGeneric.TabIndex = 25;
            this.m_cbDefaultCollectionGeneric.Text = "Default Collection Generic";
            this.m_toolTip.SetToolTip(this.m_cbDefaultCollectionGeneric, "Default value of the generic property used for the Many end of associations.");
            this.m_cbDefaultCollectionGeneric.UseVisualStyleBackColor = true;
            // 
            // m_cbPreserveColumnDetails
            // 
            this.m_cbPreserveColumnDetails.AutoSize = true;
            this.m_cbPreserveColumnDetails.Location = new System.Drawing.Point(308, 45);
            this.m_cbPreserveColumnDetails.Name = "cbPreserveColumnDetails";
            this.m_cbPreserveColumnDetails.Size = new System.Drawing.Size(144, 17);
            this.m_cbPreserveColumnDetails.TabIndex = 6;
            this.m_cbPreserveColumnDetails.Text = "Preserve columns &details";
            this.m_toolTip.SetToolTip(this.m_cbPreserveColumnDetails, "Specifies whether full information about the column should be preserved.");
            this.m_cbPreserveColumnDetails.UseVisualStyleBackColor = true;
            this.m_cbPreserveColumnDetails.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // m_cbPreserveColumnType
            // 
            this.m_cbPreserveColumnType.AutoSize = true;
            this.m_cbPreserveColumnType.Location = new System.Drawing.Point(322, 68);
            this.m_cbPreserveColumnType.Name = "cbPreserveColumnType";
            this.m_cbPreserveColumnType.Size = new System.Drawing.Size(210, 17);
            this.m_cbPreserveColumnType.TabIndex = 7;
            this.m_cbPreserveColumnType.Text = "Preserve columns &SqlType and Default";
            this.m_toolTip.SetToolTip(this.m_cbPreserveColumnType, "Specifies whether only full information about the type should be preserved.");
            this.m_cbPreserveColumnType.UseVisualStyleBackColor = true;
            // 
            // m_chbDetectTPTInheritance
            // 
            this.m_chbDetectTPTInheritance.AutoSize = true;
            this.m_chbDetectTPTInheritance.Location = new System.Drawing.Point(8, 45);
            this.m_chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
            this.m_chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
            this.m_chbDetectTPTInheritance.TabIndex = 2;
            this.m_chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
            this.m_toolTip.SetToolTip(this.m_chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
                    "ically.");
            this.m_chbDetectTPTInheritance.UseVisualStyleBackColor = true;
            // 
            // m_lbDefaultCollectionType
            // 
            this.m_lbDefaultCollectionType.AutoSize = true;
            this.m_lbDefaultCollectionType.Location = new System.Drawing.Point(273, 237);
            this.m_lbDefaultCollectionType.Name = "lbCollectionType";
            this.m_lbDefaultCollectionType.Size = new System.Drawing.Size(122, 13);
            this.m_lbDefaultCollectionType.TabIndex = 21;
            this.m_lbDefaultCollectionType.Text = "Default C&ollection Type:";
            this.m_toolTip.SetToolTip(this.m_lbDefaultCollectionType, "Default collection type used for the Many end of associations. Acceptable values " +
                    "are Set and Bag.");
            // 
            // m_lbScale
            // 
            this.m_lbScale.AutoSize = true;
            this.m_lbScale.Location = new System.Drawing.Point(7, 291);
            this.m_lbScale.Name = "lbScale";
            this.m_lbScale.Size = new System.Drawing.Size(74, 13);
            this.m_lbScale.TabIndex = 17;
            this.m_lbScale.Text = "Default &Scale:";
            this.m_toolTip.SetToolTip(this.m_lbScale, "Defines the default number of digits to the right of the decimal point for databa" +
                    "se columns.");
            // 
            // m_lbPrecision
            // 
            this.m_lbPrecision.AutoSize = true;
            this.m_lbPrecision.Location = new System.Drawing.Point(7, 264);
            this.m_lbPrecision.Name = "lbPrecision";
            this.m_lbPrecision.Size = new System.Drawing.Size(91, 13);
            this.m_lbPrecision.TabIndex = 15;
            this.m_lbPrecision.Text = "Default &Precision:";
            this.m_toolTip.SetToolTip(this.m_lbPrecision, "Defines the default maximum number of digits for database columns.");
            // 
            // m_chbUnicode
            // 
            this.m_chbUnicode.AutoSize = true;
            this.m_chbUnicode.Location = new System.Drawing.Point(276, 290);
            this.m_chbUnicode.Name = "chbUnicode";
            this.m_chbUnicode.Size = new System.Drawing.Size(102, 17);
            this.m_chbUnicode.TabIndex = 24;
            this.m_chbUnicode.Text = "Default &Unicode";
            this.m_toolTip.SetToolTip(this.m_chbUnicode, "Specifies whether to use the Unicode encoding for database columns by default.");
            this.m_chbUnicode.UseVisualStyleBackColor = true;
            // 
            // m_chbUseDatabaseComments
            // 
            this.m_chbUseDatabaseComments.AutoSize = true;
            this.m_chbUseDatabaseComments.Location = new System.Drawing.Point(8, 68);
            this.m_chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.m_chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
            this.m_chbUseDatabaseComments.TabIndex = 3;
            this.m_chbUseDatabaseComments.Text = "&Use database comments";
            this.m_toolTip.SetToolTip(this.m_chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.m_chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // m_chbIncludeForeignKeysInModel
            // 
            this.m_chbIncludeForeignKeysInModel.AutoSize = true;
            this.m_chbIncludeForeignKeysInModel.Location = new System.Drawing.Point(8, 91);
            this.m_chbIncludeForeignKeysInModel.Name = "chbIncludeForeignKeysInModel";
            this.m_chbIncludeForeignKeysInModel.Size = new System.Drawing.Size(220, 17);
            this.m_chbIncludeForeignKeysInModel.TabIndex = 4;
            this.m_chbIncludeForeignKeysInModel.Text = "&Include foreign key columns in the model";
            this.m_toolTip.SetToolTip(this.m_chbIncludeForeignKeysInModel, "Specify whether to include foreign key columns in the model.");
            this.m_chbIncludeForeignKeysInModel.UseVisualStyleBackColor = true;
            // 
            // m_cmbDefaultEnumStorageMode
            // 
            this.m_cmbDefaultEnumStorageMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbDefaultEnumStorageMode.FormattingEnabled = true;
            this.m_cmbDefaultEnumStorageMode.Location = new System.Drawing.Point(401, 207);
            this.m_cmbDefaultEnumStorageMode.Name = "cbDefaultEnumStorage";
            this.m_cmbDefaultEnumStorageMode.Size = new System.Drawing.Size(146, 21);
            this.m_cmbDefaultEnumStorageMode.TabIndex = 20;
            this.m_toolTip.SetToolTip(this.m_cmbDefaultEnumStorageMode, "Default strategy used for storing enum values in a database.");
            // 
            // m_lbDefaultEnumStorageMode
            // 
            this.m_lbDefaultEnumStorageMode.AutoSize = true;
            this.m_lbDefaultEnumStorageMode.Location = new System.Drawing.Point(273, 210);
            this.m_lbDefaultEnumStorageMode.Name = "lbDefaultEnumStorage";
            this.m_lbDefaultEnumStorageMode.Size = new System.Drawing.Size(116, 13);
            this.m_lbDefaultEnumStorageMode.TabIndex = 19;
            this.m_lbDefaultEnumStorageMode.Text = "Default Enum St&orage:";
            this.m_toolTip.SetToolTip(this.m_lbDefaultEnumStorageMode, "Default strategy used for storing enum values in a database.");
            // 
            // m_tbDefaultAssembly
            // 
            this.m_tbDefaultAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbDefaultAssembly.Location = new System.Drawing.Point(117, 153);
            this.m_tbDefaultAssembly.Name = "tbDefaultAssembly";
            this.m_tbDefaultAssembly.Size = new System.Drawing.Size(431, 21);
            this.m_tbDefaultAssembly.TabIndex = 8;
            // 
            // m_cmbDefaultCascade
            // 
            this.m_cmbDefaultCascade.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbDefaultCascade.Location = new System.Drawing.Point(117, 207);
            this.m_cmbDefaultCascade.Name = "cbDefaultCascade";
            this.m_cmbDefaultCascade.Size = new System.Drawing.Size(141, 21);
            this.m_cmbDefaultCascade.TabIndex = 12;
            // 
            // m_tbLength
            // 
            this.m_tbLength.Location = new System.Drawing.Point(117, 234);
            this.m_tbLength.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_tbLength.Name = "tbLength";
            this.m_tbLength.Size = new System.Drawing.Size(141, 21);
            this.m_tbLength.TabIndex = 14;
            // 
            // m_tbScale
            // 
            this.m_tbScale.Location = new System.Drawing.Point(117, 288);
            this.m_tbScale.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_tbScale.Name = "tbScale";
            this.m_tbScale.Size = new System.Drawing.Size(141, 21);
            this.m_tbScale.TabIndex = 18;
            this.m_tbScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_tbPrecision
            // 
            this.m_tbPrecision.Location = new System.Drawing.Point(117, 261);
            this.m_tbPrecision.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_tbPrecision.Name = "tbPrecision";
            this.m_tbPrecision.Size = new System.Drawing.Size(141, 21);
            this.m_tbPrecision.TabIndex = 16;
            this.m_tbPrecision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // m_tbDefaultSchema
            // 
            this.m_tbDefaultSchema.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbDefaultSchema.Location = new System.Drawing.Point(117, 179);
            this.m_tbDefaultSchema.Name = "tbDefaultSchema";
            this.m_tbDefaultSchema.Size = new System.Drawing.Size(431, 21);
            this.m_tbDefaultSchema.TabIndex = 10;
            // 
            // m_gbGenerator
            // 
            this.m_gbGenerator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gbGenerator.Controls.Add(this.m_lbGeneratorName);
            this.m_gbGenerator.Controls.Add(this.m_lbGeneratorParameters);
            this.m_gbGenerator.Controls.Add(this.m_gridGeneratorParameters);
            this.m_gbGenerator.Controls.Add(this.m_cbGenerator);
            this.m_gbGenerator.Location = new System.Drawing.Point(7, 324);
            this.m_gbGenerator.Name = "gbGenerator";
            this.m_gbGenerator.Size = new System.Drawing.Size(541, 75);
            this.m_gbGenerator.TabIndex = 27;
            this.m_gbGenerator.TabStop = false;
            this.m_gbGenerator.Text = "Default Identity &Generator:";
            // 
            // m_lbGeneratorParameters
            // 
            this.m_lbGeneratorParameters.AutoSize = true;
            this.m_lbGeneratorParameters.Location = new System.Drawing.Point(11, 53);
            this.m_lbGeneratorParameters.Name = "lbGeneratorParameters";
            this.m_lbGeneratorParameters.Size = new System.Drawing.Size(66, 13);
            this.m_lbGeneratorParameters.TabIndex = 3;
            this.m_lbGeneratorParameters.Text = "Pa&rameters:";
            // 
            // m_lbGeneratorName
            // 
            this.m_lbGeneratorName.AutoSize = true;
            this.m_lbGeneratorName.Location = new System.Drawing.Point(11, 26);
            this.m_lbGeneratorName.Name = "lbGeneratorName";
            this.m_lbGeneratorName.Size = new System.Drawing.Size(38, 13);
            this.m_lbGeneratorName.TabIndex = 1;
            this.m_lbGeneratorName.Text = "Na&me:";
            // 
            // m_gridGeneratorParameters
            // 
            this.m_gridGeneratorParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gridGeneratorParameters.HelpVisible = false;
            this.m_gridGeneratorParameters.Location = new System.Drawing.Point(107, 53);
            this.m_gridGeneratorParameters.Name = "gridGeneratorParameters";
            this.m_gridGeneratorParameters.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.m_gridGeneratorParameters.Size = new System.Drawing.Size(422, 12);
            this.m_gridGeneratorParameters.TabIndex = 4;
            this.m_gridGeneratorParameters.ToolbarVisible = false;
            // 
            // m_cbGenerator
            // 
            this.m_cbGenerator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbGenerator.FormattingEnabled = true;
            this.m_cbGenerator.Location = new System.Drawing.Point(107, 23);
            this.m_cbGenerator.Name = "cbGenerator";
            this.m_cbGenerator.Size = new System.Drawing.Size(141, 21);
            this.m_cbGenerator.TabIndex = 2;
            this.m_cbGenerator.SelectedIndexChanged += new System.EventHandler(this.OnGeneratorChanged);
            // 
            // m_gbDatabaseFirstSettings
            // 
            this.m_gbDatabaseFirstSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_chbIncludeForeignKeysInModel);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_chbUseDatabaseComments);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_chbDetectTPTInheritance);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_chbDetectManyToMany);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_cbPreserveColumnType);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_chbPreserveSchemaName);
            this.m_gbDatabaseFirstSettings.Controls.Add(this.m_cbPreserveColumnDetails);
            this.m_gbDatabaseFirstSettings.Location = new System.Drawing.Point(7, -3);
            this.m_gbDatabaseFirstSettings.Name = "gbDatabaseFirstSettings";
            this.m_gbDatabaseFirstSettings.Size = new System.Drawing.Size(541, 116);
            this.m_gbDatabaseFirstSettings.TabIndex = 1;
            this.m_gbDatabaseFirstSettings.TabStop = false;
            this.m_gbDatabaseFirstSettings.Text = "&Database First Settings";
            // 
            // m_cmbCollectionType
            // 
            this.m_cmbCollectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbCollectionType.FormattingEnabled = true;
            this.m_cmbCollectionType.Location = new System.Drawing.Point(401, 234);
            this.m_cmbCollectionType.Name = "cbCollectionType";
            this.m_cmbCollectionType.Size = new System.Drawing.Size(146, 21);
            this.m_cmbCollectionType.TabIndex = 22;
            // 
            // HibernateModelPropertiesFrame
            // 
            this.Controls.Add(this.m_cmbDefaultEnumStorageMode);
            this.Controls.Add(this.m_lbDefaultEnumStorageMode);
            this.Controls.Add(this.m_cbDefaultCollectionGeneric);
            this.Controls.Add(this.m_cmbCollectionType);
            this.Controls.Add(this.m_lbDefaultCollectionType);
            this.Controls.Add(this.m_gbDatabaseFirstSettings);
            this.Controls.Add(this.m_gbGenerator);
            this.Controls.Add(this.m_chbDefaultLazy);
            this.Controls.Add(lbDefaultSchema);
            this.Controls.Add(this.m_tbDefaultSchema);
            this.Controls.Add(lbDefaultCascade);
            this.Controls.Add(this.m_cmbDefaultCascade);
            this.Controls.Add(lbDefaultLength);
            this.Controls.Add(this.m_tbLength);
            this.Controls.Add(lbDefaultAssembly);
            this.Controls.Add(this.m_tbDefaultAssembly);
            this.Controls.Add(this.m_chbAutoImport);
            this.Controls.Add(lbDefaultNamespace);
            this.Controls.Add(this.m_tbDefaultNamespace);
            this.Controls.Add(this.m_lbPrecision);
            this.Controls.Add(this.m_tbPrecision);
            this.Controls.Add(this.m_lbScale);
            this.Controls.Add(this.m_tbScale);
            this.Controls.Add(this.m_chbUnicode);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.linq_to_sql_model_properties;
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "HibernateModelPropertiesFrame";
            this.Size = new System.Drawing.Size(550, 400);
            this.m_gbGenerator.ResumeLayout(false);
            this.m_gbGenerator.PerformLayout();
            this.m_gbDatabaseFirstSettings.ResumeLayout(false);
            this.m_gbDatabaseFirstSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_tbScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_tbPrecision)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
