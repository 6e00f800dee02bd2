/*
 * Edits the model-wide settings of a LINQ context model in a dialog frame: the constructor fills
 * the enum drop-downs and the config-file wording, and the ModifiedLinqContextModel setter loads a
 * model into the controls. AcceptChanges then writes the control values back. Five controls are
 * data-bound through bindingSource; the namespace text boxes and every Settings value are copied
 * by hand in both directions. The model must therefore be assigned before AcceptChanges runs,
 * since AcceptChanges reads it through the binding source. The Validating handlers check names as
 * the user leaves a box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EntityDeveloper.Linq;
using System.ComponentModel;

namespace EntityDeveloper.EditorDialogs.Linq
{
	public class LinqModelPropertiesFrame : BaseDialogFrame
	{
		public LinqModelPropertiesFrame()
		{
			InitializeComponent();
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			// Each drop-down lists the enum member names as strings, so the Text bindings and
			// Enum.Parse in AcceptChanges work on those names.
			cbAccess.Items.AddRange(Enum.GetNames(typeof(ClassAccess)));
			cbSerializationMode.Items.AddRange(Enum.GetNames(typeof(LinqSerializationMode)));
			cbInheritanceModifier.Items.AddRange(Enum.GetNames(typeof(ClassInheritanceModifier)));
			cbMappingMode.Items.AddRange(Enum.GetNames(typeof(LinqModelMappingMode)));

            // The designer placeholders containing {0} in the check box text and tooltip are
            // replaced here with the config file name picked for the project type.
            string configFile = StartupInfo.IsWebProject ? "Web.Config" : "App.Config";

            this.chbConnectionStringInAppConfig.Text = string.Format("Use the following c&onnection string from {0}:", configFile);
            this.toolTip.SetToolTip(chbConnectionStringInAppConfig, string.Format("Determines if connection settings should be used from {0}.", configFile));
        }

        

        /// <summary>
        /// Reads back as null when the binding source still holds the designer's type object rather
        /// than a model instance.
        /// </summary>
        public virtual LinqContextModel ModifiedLinqContextModel
        {
            get
            {
                return this.bindingSource.DataSource as LinqContextModel;
            }
            set
            {
                // Assigning the data source first lets the bound controls (access, base class,
                // inheritance, serialization, name) show this model before the unbound controls
                // are filled below.
                this.bindingSource.DataSource = value;
                this.tbName.Text = value.Name;                
                this.tbEntityNamespace.Text = value.EntityNamespace;
                this.tbContextNamespace.Text = value.ContextNamespace;
                cbMappingMode.Text = value.Settings.MappingMode.ToString(); 
                chbPreserveSchemaName.Checked = value.Settings.PreserveSchemaName;
                chbUseDatabaseComments.Checked = value.Settings.UseDatabaseComments;
                chbReadOnlyComputedColumns.Checked = value.Settings.ReadOnlyComputedColumns;
                chbConnectionStringInAppConfig.Checked = value.Settings.ConnectionStringInAppConfig;
                // When no name is stored, a default is derived from the model name, and
                // AcceptChanges will save it if the option is checked.
                if(!string.IsNullOrEmpty(value.Settings.AppConnectionStringName))
                {
                    tbConnectionStringName.Text = value.Settings.AppConnectionStringName;
                }
                else
                {
                    tbConnectionStringName.Text = EntityDeveloper.ModelSettings.GetDefaultAppConnectionStringName(value.Name);
                }
                chbResaveConnection.Checked = value.Settings.RegenareteConnectionStringInAppConfig;

                // SQLite, VistaDB and Firebird targets hide the whole config-file connection
                // option, including the name box and rewrite check box.
                chbConnectionStringInAppConfig.Visible = value.Settings.TargetFramework != TargetFramework.SQLite && value.Settings.TargetFramework != TargetFramework.VistaDB && value.Settings.TargetFramework != TargetFramework.Firebird;
                tbConnectionStringName.Visible = chbConnectionStringInAppConfig.Visible;
                tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
                chbResaveConnection.Visible = chbConnectionStringInAppConfig.Visible;
                chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;
            }
		}

		#region Validation
		/// <summary>
		/// CheckPropertyFromTextBox handles the three text boxes; everything else is copied
		/// straight from the controls into Settings.
		/// </summary>
		public override void AcceptChanges()
		{
            CheckPropertyFromTextBox(ModifiedLinqContextModel, "Name", tbName);
            CheckPropertyFromTextBox(ModifiedLinqContextModel, "ContextNamespace", tbContextNamespace);
			CheckPropertyFromTextBox(ModifiedLinqContextModel, "EntityNamespace", tbEntityNamespace);
            // The DropDownList style limits the text to the enum names added in the constructor,
            // so Enum.Parse receives one of them.
            ModifiedLinqContextModel.Settings.MappingMode = (LinqModelMappingMode)Enum.Parse(typeof(LinqModelMappingMode), cbMappingMode.Text);
            ModifiedLinqContextModel.Settings.PreserveSchemaName = chbPreserveSchemaName.Checked;
            ModifiedLinqContextModel.Settings.UseDatabaseComments = chbUseDatabaseComments.Checked;
            ModifiedLinqContextModel.Settings.ReadOnlyComputedColumns = chbReadOnlyComputedColumns.Checked;
            ModifiedLinqContextModel.Settings.ConnectionStringInAppConfig = chbConnectionStringInAppConfig.Checked;
		    // When the option is unchecked, the stored connection string name and rewrite flag are
		    // left as they were instead of being overwritten.
		    if (ModifiedLinqContextModel.Settings.ConnectionStringInAppConfig)
		    {
		        ModifiedLinqContextModel.Settings.AppConnectionStringName = tbConnectionStringName.Text;
		        ModifiedLinqContextModel.Settings.RegenareteConnectionStringInAppConfig = chbResaveConnection.Checked;
		    }
            
		}

        private void tbName_Validating(object sender, CancelEventArgs e)
        {
            if (!NamesValidator.IsValidIdentifier(tbName.Text))
                ShowWhenInvalid(tbName, "The value for the property '{0}' is not valid.", "Name");
        }

		private void tbContextNamespace_Validating(object sender, CancelEventArgs e)
		{
			string namespaceName = tbContextNamespace.Text;
			// An empty namespace is accepted. Any name longer than 140 characters is rejected,
			// even if it is a valid identifier.
			if ((!NamesValidator.IsValidIdentifier(namespaceName, true) && !String.IsNullOrEmpty(namespaceName)) || namespaceName.Length > 140)
				ShowWhenInvalid(tbContextNamespace, "The value for the property '{0}' is not valid.", "Context Namespace");
		}


        private void tbEntityNamespace_Validating(object sender, CancelEventArgs e)
		{
			string namespaceName = tbEntityNamespace.Text;
			if ((!NamesValidator.IsValidIdentifier(namespaceName, true) && !String.IsNullOrEmpty(namespaceName)) || namespaceName.Length > 140)
				ShowWhenInvalid(tbEntityNamespace, "The value for the property '{0}' is not valid.", "Entity Namespace");
		}

		/// <summary>
		/// Hooked to Leave on the name and namespace boxes. Once such a box has been left,
		/// CausesValidation is false, so focusing it again no longer makes the control losing focus
		/// validate.
		/// </summary>
		private void TextBox_DoNotValidateOnLoad(object sender, EventArgs e)
		{
			((TextBox)sender).CausesValidation = false;		
		}

        /// <summary>
        /// Keeps the same enabled rule the model setter applies at load time.
        /// </summary>
        private void chbConnectionStringInAppConfig_CheckedChanged(object sender, EventArgs e)
        {
            tbConnectionStringName.Enabled = chbConnectionStringInAppConfig.Checked;
            chbResaveConnection.Enabled = chbConnectionStringInAppConfig.Checked;
        }
		#endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Only access, base class, inheritance modifier, name and serialization mode are bound to
		/// bindingSource here; the remaining inputs rely on the setter and AcceptChanges.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinqModelPropertiesFrame));
            this.lbAccess = new System.Windows.Forms.Label();
            this.lbBaseClass = new System.Windows.Forms.Label();
            this.lbContextNamespace = new System.Windows.Forms.Label();
            this.lbEntityNamespace = new System.Windows.Forms.Label();
            this.lbInheritanceModifier = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.lbSerializationMode = new System.Windows.Forms.Label();
            this.cbAccess = new System.Windows.Forms.ComboBox();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tbBaseClass = new System.Windows.Forms.TextBox();
            this.tbContextNamespace = new System.Windows.Forms.TextBox();
            this.tbEntityNamespace = new System.Windows.Forms.TextBox();
            this.cbInheritanceModifier = new System.Windows.Forms.ComboBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbSerializationMode = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lbMappingMode = new System.Windows.Forms.Label();
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.chbResaveConnection = new System.Windows.Forms.CheckBox();
            this.cbMappingMode = new System.Windows.Forms.ComboBox();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.chbReadOnlyComputedColumns = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lbAccess
            // 
            this.lbAccess.AutoSize = true;
            this.lbAccess.Location = new System.Drawing.Point(11, 145);
            this.lbAccess.Name = "lbAccess";
            this.lbAccess.Size = new System.Drawing.Size(44, 13);
            this.lbAccess.TabIndex = 9;
            this.lbAccess.Text = "&Access:";
            this.toolTip.SetToolTip(this.lbAccess, "Specifies the access level of the DataContext class.");
            // 
            // lbBaseClass
            // 
            this.lbBaseClass.AutoSize = true;
            this.lbBaseClass.Location = new System.Drawing.Point(11, 52);
            this.lbBaseClass.Name = "lbBaseClass";
            this.lbBaseClass.Size = new System.Drawing.Size(62, 13);
            this.lbBaseClass.TabIndex = 3;
            this.lbBaseClass.Text = "&Base Class:";
            this.toolTip.SetToolTip(this.lbBaseClass, "Base Class for the data context.");
            // 
            // lbContextNamespace
            // 
            this.lbContextNamespace.AutoSize = true;
            this.lbContextNamespace.Location = new System.Drawing.Point(11, 83);
            this.lbContextNamespace.Name = "lbContextNamespace";
            this.lbContextNamespace.Size = new System.Drawing.Size(108, 13);
            this.lbContextNamespace.TabIndex = 5;
            this.lbContextNamespace.Text = "&Context Namespace:";
            this.toolTip.SetToolTip(this.lbContextNamespace, "Specifies the namespace of the generated DataContext class.");
            // 
            // lbEntityNamespace
            // 
            this.lbEntityNamespace.AutoSize = true;
            this.lbEntityNamespace.Location = new System.Drawing.Point(11, 114);
            this.lbEntityNamespace.Name = "lbEntityNamespace";
            this.lbEntityNamespace.Size = new System.Drawing.Size(97, 13);
            this.lbEntityNamespace.TabIndex = 7;
            this.lbEntityNamespace.Text = "&Entity Namespace:";
            this.toolTip.SetToolTip(this.lbEntityNamespace, "Specifies the namespace of the generated entity classes.");
            // 
            // lbInheritanceModifier
            // 
            this.lbInheritanceModifier.AutoSize = true;
            this.lbInheritanceModifier.Location = new System.Drawing.Point(11, 207);
            this.lbInheritanceModifier.Name = "lbInheritanceModifier";
            this.lbInheritanceModifier.Size = new System.Drawing.Size(107, 13);
            this.lbInheritanceModifier.TabIndex = 13;
            this.lbInheritanceModifier.Text = "&Inheritance Modifier:";
            this.toolTip.SetToolTip(this.lbInheritanceModifier, "The item\'s inheritance modifier.");
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(11, 22);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(38, 13);
            this.lbName.TabIndex = 1;
            this.lbName.Text = "&Name:";
            this.toolTip.SetToolTip(this.lbName, "Name of the data context.");
            // 
            // lbSerializationMode
            // 
            this.lbSerializationMode.AutoSize = true;
            this.lbSerializationMode.Location = new System.Drawing.Point(11, 176);
            this.lbSerializationMode.Name = "lbSerializationMode";
            this.lbSerializationMode.Size = new System.Drawing.Size(97, 13);
            this.lbSerializationMode.TabIndex = 11;
            this.lbSerializationMode.Text = "&Serialization Mode:";
            this.toolTip.SetToolTip(this.lbSerializationMode, "Controls the generation of DataContract/DataMember attributes used for serializat" +
                    "ion of entities.");
            // 
            // cbAccess
            // 
            this.cbAccess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccess.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "Access", true));
            this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccess.FormattingEnabled = true;
            this.cbAccess.Location = new System.Drawing.Point(129, 142);
            this.cbAccess.Name = "cbAccess";
            this.cbAccess.Size = new System.Drawing.Size(321, 21);
            this.cbAccess.TabIndex = 10;
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(EntityDeveloper.Linq.LinqContextModel);
            // 
            // tbBaseClass
            // 
            this.tbBaseClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBaseClass.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "BaseClass", true));
            this.tbBaseClass.Location = new System.Drawing.Point(129, 49);
            this.tbBaseClass.Name = "tbBaseClass";
            this.tbBaseClass.Size = new System.Drawing.Size(321, 21);
            this.tbBaseClass.TabIndex = 4;
            // 
            // tbContextNamespace
            // 
            this.tbContextNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbContextNamespace.Location = new System.Drawing.Point(129, 80);
            this.tbContextNamespace.Name = "tbContextNamespace";
            this.tbContextNamespace.Size = new System.Drawing.Size(321, 21);
            this.tbContextNamespace.TabIndex = 6;
            this.tbContextNamespace.Leave += new System.EventHandler(this.TextBox_DoNotValidateOnLoad);
            this.tbContextNamespace.Validating += new System.ComponentModel.CancelEventHandler(this.tbContextNamespace_Validating);
            // 
            // tbEntityNamespace
            // 
            this.tbEntityNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEntityNamespace.Location = new System.Drawing.Point(129, 111);
            this.tbEntityNamespace.Name = "tbEntityNamespace";
            this.tbEntityNamespace.Size = new System.Drawing.Size(321, 21);
            this.tbEntityNamespace.TabIndex = 8;
            this.tbEntityNamespace.Leave += new System.EventHandler(this.TextBox_DoNotValidateOnLoad);
            this.tbEntityNamespace.Validating += new System.ComponentModel.CancelEventHandler(this.tbEntityNamespace_Validating);
            // 
            // cbInheritanceModifier
            // 
            this.cbInheritanceModifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInheritanceModifier.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "InheritanceModifier", true));
            this.cbInheritanceModifier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInheritanceModifier.FormattingEnabled = true;
            this.cbInheritanceModifier.Location = new System.Drawing.Point(129, 204);
            this.cbInheritanceModifier.Name = "cbInheritanceModifier";
            this.cbInheritanceModifier.Size = new System.Drawing.Size(321, 21);
            this.cbInheritanceModifier.TabIndex = 14;
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "Name", true));
            this.tbName.Location = new System.Drawing.Point(129, 18);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(321, 21);
            this.tbName.TabIndex = 2;
            this.tbName.Leave += new System.EventHandler(this.TextBox_DoNotValidateOnLoad);
            this.tbName.Validating += new System.ComponentModel.CancelEventHandler(this.tbName_Validating);
            // 
            // cbSerializationMode
            // 
            this.cbSerializationMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSerializationMode.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "SerializationMode", true));
            this.cbSerializationMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSerializationMode.FormattingEnabled = true;
            this.cbSerializationMode.Location = new System.Drawing.Point(129, 173);
            this.cbSerializationMode.Name = "cbSerializationMode";
            this.cbSerializationMode.Size = new System.Drawing.Size(321, 21);
            this.cbSerializationMode.TabIndex = 12;
            // 
            // lbMappingMode
            // 
            this.lbMappingMode.AutoSize = true;
            this.lbMappingMode.Location = new System.Drawing.Point(11, 238);
            this.lbMappingMode.Name = "lbMappingMode";
            this.lbMappingMode.Size = new System.Drawing.Size(80, 13);
            this.lbMappingMode.TabIndex = 15;
            this.lbMappingMode.Text = "&Mapping Mode:";
            this.toolTip.SetToolTip(this.lbMappingMode, "Determines how the mapping and model are preprocessed at build time.");
            // 
            // chbPreserveSchemaName
            // 
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(129, 263);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
            this.chbPreserveSchemaName.TabIndex = 17;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // chbConnectionStringInAppConfig
            // 
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(129, 327);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 20;
            this.chbConnectionStringInAppConfig.Text = "Sa&ve connection settings in {0} as:";
            this.toolTip.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
            this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
            // 
            // chbUseDatabaseComments
            // 
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(129, 285);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
            this.chbUseDatabaseComments.TabIndex = 18;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // chbResaveConnection
            // 
            this.chbResaveConnection.AutoSize = true;
            this.chbResaveConnection.Location = new System.Drawing.Point(149, 374);
            this.chbResaveConnection.Name = "chbResaveConnection";
            this.chbResaveConnection.Size = new System.Drawing.Size(246, 17);
            this.chbResaveConnection.TabIndex = 22;
            this.chbResaveConnection.Text = "Re&write connection string during regeneration";
            this.toolTip.SetToolTip(this.chbResaveConnection, "Determines whether connection settings should be rewritten in the configuration " +
                    "file every time the generation process is run.");
            this.chbResaveConnection.UseVisualStyleBackColor = true;
            // 
            // cbMappingMode
            // 
            this.cbMappingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMappingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMappingMode.FormattingEnabled = true;
            this.cbMappingMode.Location = new System.Drawing.Point(129, 235);
            this.cbMappingMode.Name = "cbMappingMode";
            this.cbMappingMode.Size = new System.Drawing.Size(321, 21);
            this.cbMappingMode.TabIndex = 16;
            // 
            // tbConnectionStringName
            // 
            this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbConnectionStringName.Location = new System.Drawing.Point(149, 347);
            this.tbConnectionStringName.Name = "tbConnectionStringName";
            this.tbConnectionStringName.Size = new System.Drawing.Size(301, 21);
            this.tbConnectionStringName.TabIndex = 21;
            // 
            // chbReadOnlyComputedColumns
            // 
            this.chbReadOnlyComputedColumns.AutoSize = true;
            this.chbReadOnlyComputedColumns.Location = new System.Drawing.Point(129, 306);
            this.chbReadOnlyComputedColumns.Name = "chbReadOnlyComputedColumns";
            this.chbReadOnlyComputedColumns.Size = new System.Drawing.Size(166, 17);
            this.chbReadOnlyComputedColumns.TabIndex = 19;
            this.chbReadOnlyComputedColumns.Text = "&Read-only computed columns";
            this.chbReadOnlyComputedColumns.UseVisualStyleBackColor = true;
            // 
            // LinqModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.chbReadOnlyComputedColumns);
            this.Controls.Add(this.chbResaveConnection);
            this.Controls.Add(this.chbUseDatabaseComments);
            this.Controls.Add(this.tbConnectionStringName);
            this.Controls.Add(this.chbConnectionStringInAppConfig);
            this.Controls.Add(this.chbPreserveSchemaName);
            this.Controls.Add(this.cbMappingMode);
            this.Controls.Add(this.lbMappingMode);
            this.Controls.Add(this.lbAccess);
            this.Controls.Add(this.cbAccess);
            this.Controls.Add(this.lbBaseClass);
            this.Controls.Add(this.tbBaseClass);
            this.Controls.Add(this.lbContextNamespace);
            this.Controls.Add(this.tbContextNamespace);
            this.Controls.Add(this.lbEntityNamespace);
            this.Controls.Add(this.tbEntityNamespace);
            this.Controls.Add(this.lbInheritanceModifier);
            this.Controls.Add(this.cbInheritanceModifier);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lbSerializationMode);
            this.Controls.Add(this.cbSerializationMode);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.Linq_ModelProperties_Model;
            this.Name = "LinqModelPropertiesFrame";
            this.Size = new System.Drawing.Size(461, 390);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        private System.ComponentModel.IContainer components;
		private ComboBox cbAccess;
		private TextBox tbBaseClass;
		private TextBox tbContextNamespace;
		private TextBox tbEntityNamespace;
		private ComboBox cbInheritanceModifier;
		private TextBox tbName;
		private ComboBox cbSerializationMode;
		/// <summary>
		/// Holds the model being edited; its initial DataSource is the LinqContextModel type, which
		/// only gives the bindings a schema.
		/// </summary>
		private BindingSource bindingSource;
		private Label lbAccess;
		private Label lbBaseClass;
		private Label lbContextNamespace;
		private Label lbEntityNamespace;
		private Label lbInheritanceModifier;
		private Label lbName;
		private Label lbSerializationMode;
        private ToolTip toolTip;
        private ComboBox cbMappingMode;
        private Label lbMappingMode;
        /// <summary>
        /// These check boxes and the connection name box are protected, so derived frames can reach
        /// them.
        /// </summary>
        protected CheckBox chbPreserveSchemaName;
        protected TextBox tbConnectionStringName;
        protected CheckBox chbConnectionStringInAppConfig;
        protected CheckBox chbUseDatabaseComments;
        protected CheckBox chbResaveConnection;
        protected CheckBox chbReadOnlyComputedColumns;
	}
}
