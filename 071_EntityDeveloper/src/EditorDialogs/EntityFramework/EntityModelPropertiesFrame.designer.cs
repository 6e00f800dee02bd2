#pragma warning disable 1591


namespace EntityDeveloper.EditorDialogs.EntityFramework
{
	partial class EntityModelPropertiesFrame
	{
        private System.Collections.Generic.Dictionary<string, System.Enum> metadataArtifactProcessings = new System.Collections.Generic.Dictionary<string, System.Enum>();
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		
		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityDeveloper.EditorDialogs.EntityFramework.EntityModelPropertiesFrame));
            System.Windows.Forms.Label entityContainerLabel;
            System.Windows.Forms.Label namespaceLabel;
            System.Windows.Forms.Label metadataArtifactProcessingLabel;
            this.tbEntityConteinerName = new System.Windows.Forms.TextBox();
            this.tbNamespace = new System.Windows.Forms.TextBox();
            this.chbValidateOnBuild = new System.Windows.Forms.CheckBox();
            this.metadataArtifactProcessingComboBox = new System.Windows.Forms.ComboBox();
            this.chbViewGeneration = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbAccess = new System.Windows.Forms.Label();
            this.chbLazyLoadingEnabled = new System.Windows.Forms.CheckBox();
            this.cbDetectManyToMany = new System.Windows.Forms.CheckBox();
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.chbDetectFunctionBasedColumnDefault = new System.Windows.Forms.CheckBox();
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
            this.chbIncludeForeignKeysInModel = new System.Windows.Forms.CheckBox();
            this.cbAccess = new System.Windows.Forms.ComboBox();
            this.cbEfVersion = new System.Windows.Forms.ComboBox();
            this.lbEfVersion = new System.Windows.Forms.Label();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.chbResaveConnection = new System.Windows.Forms.CheckBox();
            entityContainerLabel = new System.Windows.Forms.Label();
            namespaceLabel = new System.Windows.Forms.Label();
            metadataArtifactProcessingLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // entityContainerLabel
            // 
            entityContainerLabel.AutoSize = true;
            entityContainerLabel.Location = new System.Drawing.Point(10, 52);
            entityContainerLabel.Name = "entityContainerLabel";
            entityContainerLabel.Size = new System.Drawing.Size(89, 13);
            entityContainerLabel.TabIndex = 3;
            entityContainerLabel.Text = "&Entity Container:";
            this.toolTip1.SetToolTip(entityContainerLabel, "The entity container contains all instances of entities for the Entity Data Model.");
            // 
            // namespaceLabel
            // 
            namespaceLabel.AutoSize = true;
            namespaceLabel.Location = new System.Drawing.Point(10, 82);
            namespaceLabel.Name = "namespaceLabel";
            namespaceLabel.Size = new System.Drawing.Size(66, 13);
            namespaceLabel.TabIndex = 5;
            namespaceLabel.Text = "&Namespace:";
            this.toolTip1.SetToolTip(namespaceLabel, "The namespace for the Entity Data Model.");
            // 
            // metadataArtifactProcessingLabel
            // 
            metadataArtifactProcessingLabel.AutoSize = true;
            metadataArtifactProcessingLabel.Location = new System.Drawing.Point(10, 113);
            metadataArtifactProcessingLabel.Name = "metadataArtifactProcessingLabel1";
            metadataArtifactProcessingLabel.Size = new System.Drawing.Size(150, 13);
            metadataArtifactProcessingLabel.TabIndex = 7;
            metadataArtifactProcessingLabel.Text = "&Metadata Artifact Processing:";
            this.toolTip1.SetToolTip(metadataArtifactProcessingLabel, "Determines how the mapping and model files are processed at build time.");
            // 
            // tbEntityConteinerName
            // 
            this.tbEntityConteinerName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEntityConteinerName.Location = new System.Drawing.Point(166, 49);
            this.tbEntityConteinerName.Name = "tbEntityConteinerName";
            this.tbEntityConteinerName.Size = new System.Drawing.Size(289, 21);
            this.tbEntityConteinerName.TabIndex = 4;
            // 
            // tbNamespace
            // 
            this.tbNamespace.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNamespace.Location = new System.Drawing.Point(166, 79);
            this.tbNamespace.Name = "tbNamespace";
            this.tbNamespace.Size = new System.Drawing.Size(289, 21);
            this.tbNamespace.TabIndex = 6;
            // 
            // chbValidateOnBuild
            // 
            this.chbValidateOnBuild.AutoSize = true;
            this.chbValidateOnBuild.Location = new System.Drawing.Point(166, 247);
            this.chbValidateOnBuild.Name = "chbValidateOnBuild";
            this.chbValidateOnBuild.Size = new System.Drawing.Size(106, 17);
            this.chbValidateOnBuild.TabIndex = 14;
            this.chbValidateOnBuild.Text = "Validate On &Build";
            this.toolTip1.SetToolTip(this.chbValidateOnBuild, "Determines if the system validates the model at build time.");
            this.chbValidateOnBuild.UseVisualStyleBackColor = true;
            // 
            // metadataArtifactProcessingComboBox
            // 
            this.metadataArtifactProcessingComboBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metadataArtifactProcessingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.metadataArtifactProcessingComboBox.FormattingEnabled = true;
            this.metadataArtifactProcessingComboBox.Location = new System.Drawing.Point(166, 110);
            this.metadataArtifactProcessingComboBox.Name = "metadataArtifactProcessingComboBox";
            this.metadataArtifactProcessingComboBox.Size = new System.Drawing.Size(289, 21);
            this.metadataArtifactProcessingComboBox.TabIndex = 8;
            // 
            // chbViewGeneration
            // 
            this.chbViewGeneration.AutoSize = true;
            this.chbViewGeneration.Location = new System.Drawing.Point(166, 222);
            this.chbViewGeneration.Name = "chbViewGeneration";
            this.chbViewGeneration.Size = new System.Drawing.Size(104, 17);
            this.chbViewGeneration.TabIndex = 13;
            this.chbViewGeneration.Text = "&View Generation";
            this.toolTip1.SetToolTip(this.chbViewGeneration, resources.GetString("chbViewGeneration.ToolTip"));
            this.chbViewGeneration.UseVisualStyleBackColor = true;
            // 
            // lbAccess
            // 
            this.lbAccess.AutoSize = true;
            this.lbAccess.Location = new System.Drawing.Point(10, 143);
            this.lbAccess.Name = "lbAccess";
            this.lbAccess.Size = new System.Drawing.Size(44, 13);
            this.lbAccess.TabIndex = 9;
            this.lbAccess.Text = "&Access:";
            this.toolTip1.SetToolTip(this.lbAccess, "Specifies the access level of the DataContext class.");
            // 
            // chbLazyLoadingEnabled
            // 
            this.chbLazyLoadingEnabled.AutoSize = true;
            this.chbLazyLoadingEnabled.Location = new System.Drawing.Point(166, 273);
            this.chbLazyLoadingEnabled.Name = "chbLazyLoadingEnabled";
            this.chbLazyLoadingEnabled.Size = new System.Drawing.Size(129, 17);
            this.chbLazyLoadingEnabled.TabIndex = 15;
            this.chbLazyLoadingEnabled.Text = "&Lazy Loading Enabled";
            this.toolTip1.SetToolTip(this.chbLazyLoadingEnabled, "Determines whether related objects are loaded automatically when a navigation prop" +
                    "erty is accessed.");
            this.chbLazyLoadingEnabled.UseVisualStyleBackColor = true;
            // 
            // cbDetectManyToMany
            // 
            this.cbDetectManyToMany.AutoSize = true;
            this.cbDetectManyToMany.Location = new System.Drawing.Point(166, 323);
            this.cbDetectManyToMany.Name = "cbDetectManyToMany";
            this.cbDetectManyToMany.Size = new System.Drawing.Size(192, 17);
            this.cbDetectManyToMany.TabIndex = 17;
            this.cbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.toolTip1.SetToolTip(this.cbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatica" +
                    "lly.");
            this.cbDetectManyToMany.UseVisualStyleBackColor = true;
            // 
            // chbPreserveSchemaName
            // 
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(166, 298);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(188, 17);
            this.chbPreserveSchemaName.TabIndex = 16;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip1.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            // 
            // chbConnectionStringInAppConfig
            // 
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(166, 398);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(194, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 20;
            this.chbConnectionStringInAppConfig.Text = "&Save connection settings in {0} as:";
            this.toolTip1.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in {0}.");
            this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
            // 
            // chbDetectFunctionBasedColumnDefault
            // 
            this.chbDetectFunctionBasedColumnDefault.AutoSize = true;
            this.chbDetectFunctionBasedColumnDefault.Location = new System.Drawing.Point(166, 197);
            this.chbDetectFunctionBasedColumnDefault.Name = "chbDetectFunctionBasedColumnDefault";
            this.chbDetectFunctionBasedColumnDefault.Size = new System.Drawing.Size(235, 17);
            this.chbDetectFunctionBasedColumnDefault.TabIndex = 12;
            this.chbDetectFunctionBasedColumnDefault.Text = "Detect &function-based column default value";
            this.toolTip1.SetToolTip(this.chbDetectFunctionBasedColumnDefault, "Defines whether the columns having a function-based default value are interpreted" +
                    " as Identity.");
            this.chbDetectFunctionBasedColumnDefault.UseVisualStyleBackColor = true;
            // 
            // chbUseDatabaseComments
            // 
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(166, 373);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(143, 17);
            this.chbUseDatabaseComments.TabIndex = 19;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip1.SetToolTip(this.chbUseDatabaseComments, resources.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            // 
            // chbDetectTPTInheritance
            // 
            this.chbDetectTPTInheritance.AutoSize = true;
            this.chbDetectTPTInheritance.Location = new System.Drawing.Point(166, 348);
            this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
            this.chbDetectTPTInheritance.Size = new System.Drawing.Size(194, 17);
            this.chbDetectTPTInheritance.TabIndex = 18;
            this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
            this.toolTip1.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automati" +
                    "cally.");
            this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
            // 
            // chbIncludeForeignKeysInModel
            // 
            this.chbIncludeForeignKeysInModel.AutoSize = true;
            this.chbIncludeForeignKeysInModel.Location = new System.Drawing.Point(166, 172);
            this.chbIncludeForeignKeysInModel.Name = "chbIncludeForeignKeysInModel";
            this.chbIncludeForeignKeysInModel.Size = new System.Drawing.Size(220, 17);
            this.chbIncludeForeignKeysInModel.TabIndex = 11;
            this.chbIncludeForeignKeysInModel.Text = "&Include foreign key columns in the model";
            this.toolTip1.SetToolTip(this.chbIncludeForeignKeysInModel, "Specify whether to include foreign key columns in the model. Not available for Ent" +
                    "ity Framework 1.");
            this.chbIncludeForeignKeysInModel.UseVisualStyleBackColor = true;
            // 
            // cbAccess
            // 
            this.cbAccess.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccess.FormattingEnabled = true;
            this.cbAccess.Location = new System.Drawing.Point(166, 140);
            this.cbAccess.Name = "cbAccess";
            this.cbAccess.Size = new System.Drawing.Size(289, 21);
            this.cbAccess.TabIndex = 10;
            // 
            // cbEfVersion
            // 
            this.cbEfVersion.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbEfVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEfVersion.FormattingEnabled = true;
            this.cbEfVersion.Location = new System.Drawing.Point(166, 19);
            this.cbEfVersion.Name = "cbEfVersion";
            this.cbEfVersion.Size = new System.Drawing.Size(289, 21);
            this.cbEfVersion.TabIndex = 2;
            this.cbEfVersion.SelectedIndexChanged += new System.EventHandler(this.cbEfVersion_SelectedIndexChanged);
            // 
            // lbEfVersion
            // 
            this.lbEfVersion.AutoSize = true;
            this.lbEfVersion.Location = new System.Drawing.Point(10, 22);
            this.lbEfVersion.Name = "lbEfVersion";
            this.lbEfVersion.Size = new System.Drawing.Size(133, 13);
            this.lbEfVersion.TabIndex = 1;
            this.lbEfVersion.Text = "Entity &Framework version:";
            // 
            // tbConnectionStringName
            // 
            this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbConnectionStringName.Location = new System.Drawing.Point(184, 419);
            this.tbConnectionStringName.Name = "tbConnectionStringName";
            this.tbConnectionStringName.Size = new System.Drawing.Size(271, 21);
            this.tbConnectionStringName.TabIndex = 21;
            // 
            // chbResaveConnection
            // 
            this.chbResaveConnection.AutoSize = true;
            this.chbResaveConnection.Location = new System.Drawing.Point(184, 446);
            this.chbResaveConnection.Name = "chbResaveConnection";
            this.chbResaveConnection.Size = new System.Drawing.Size(246, 17);
            this.chbResaveConnection.TabIndex = 22;
            this.chbResaveConnection.Text = "Re&write connection string during regeneration";
            this.toolTip1.SetToolTip(this.chbResaveConnection, "Determines whether connection settings should be rewritten in the configuration fi" +
                    "le every time the generation process is run.");
            this.chbResaveConnection.UseVisualStyleBackColor = true;
            // 
            // EntityModelPropertiesFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.chbResaveConnection);
            this.Controls.Add(this.chbDetectTPTInheritance);
            this.Controls.Add(this.chbUseDatabaseComments);
            this.Controls.Add(this.chbDetectFunctionBasedColumnDefault);
            this.Controls.Add(this.tbConnectionStringName);
            this.Controls.Add(this.chbConnectionStringInAppConfig);
            this.Controls.Add(this.chbPreserveSchemaName);
            this.Controls.Add(this.cbDetectManyToMany);
            this.Controls.Add(this.chbIncludeForeignKeysInModel);
            this.Controls.Add(this.cbEfVersion);
            this.Controls.Add(this.lbEfVersion);
            this.Controls.Add(this.chbLazyLoadingEnabled);
            this.Controls.Add(this.lbAccess);
            this.Controls.Add(this.cbAccess);
            this.Controls.Add(this.chbViewGeneration);
            this.Controls.Add(metadataArtifactProcessingLabel);
            this.Controls.Add(this.metadataArtifactProcessingComboBox);
            this.Controls.Add(entityContainerLabel);
            this.Controls.Add(this.tbEntityConteinerName);
            this.Controls.Add(namespaceLabel);
            this.Controls.Add(this.tbNamespace);
            this.Controls.Add(this.chbValidateOnBuild);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityModelPropertiesDialog;
            this.Name = "EntityModelPropertiesFrame";
            this.Size = new System.Drawing.Size(467, 472);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		
		#endregion
		
        private System.Windows.Forms.CheckBox chbValidateOnBuild;
        private System.Windows.Forms.TextBox tbNamespace;
        private System.Windows.Forms.ComboBox metadataArtifactProcessingComboBox;
        private System.Windows.Forms.TextBox tbEntityConteinerName;
        private System.Windows.Forms.CheckBox chbViewGeneration;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lbAccess;
        private System.Windows.Forms.ComboBox cbAccess;
        private System.Windows.Forms.CheckBox chbLazyLoadingEnabled;
        private System.Windows.Forms.CheckBox chbIncludeForeignKeysInModel;
		private System.Windows.Forms.ComboBox cbEfVersion;
		private System.Windows.Forms.Label lbEfVersion;
        private System.Windows.Forms.CheckBox cbDetectManyToMany;
        private System.Windows.Forms.CheckBox chbPreserveSchemaName;
        private System.Windows.Forms.CheckBox chbConnectionStringInAppConfig;
        private System.Windows.Forms.TextBox tbConnectionStringName;
        private System.Windows.Forms.CheckBox chbDetectFunctionBasedColumnDefault;
        private System.Windows.Forms.CheckBox chbUseDatabaseComments;
        private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
        protected System.Windows.Forms.CheckBox chbResaveConnection;
	}
}

#pragma warning restore 1591
