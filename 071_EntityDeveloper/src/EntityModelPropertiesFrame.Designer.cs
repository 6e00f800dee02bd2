using System.Windows.Forms;

namespace EntityDeveloper
{
    internal partial class EntityModelPropertiesFrame
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(EntityModelPropertiesFrame));
            this.edDataContextName = new System.Windows.Forms.TextBox();
            this.lbDataContextClassName = new System.Windows.Forms.Label();
            this.edNamespace = new System.Windows.Forms.TextBox();
            this.lbNamespace = new System.Windows.Forms.Label();
            this.cbEfVersion = new System.Windows.Forms.ComboBox();
            this.lbEfVersion = new System.Windows.Forms.Label();
            this.chbIncludeForeignKeysInModel = new System.Windows.Forms.CheckBox();
            this.chbDetectManyToMany = new System.Windows.Forms.CheckBox();
            this.chbPreserveSchemaName = new System.Windows.Forms.CheckBox();
            this.chbConnectionStringInAppConfig = new System.Windows.Forms.CheckBox();
            this.chbMethodCreated = new System.Windows.Forms.CheckBox();
            this.tbConnectionStringName = new System.Windows.Forms.TextBox();
            this.chbDetectFunctionBasedColumnDefault = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.chbUseDatabaseComments = new System.Windows.Forms.CheckBox();
            this.chbDetectTPTInheritance = new System.Windows.Forms.CheckBox();
            this.cbTargetFramework = new ComboBox();
            this.lbTargetFramework = new Label();
            base.SuspendLayout();


            this.cbTargetFramework.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTargetFramework.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTargetFramework.FormattingEnabled = true;
            this.cbTargetFramework.Location = new System.Drawing.Point(326, 137);
            this.cbTargetFramework.Name = "cbTargetFramework";
            this.cbTargetFramework.Size = new System.Drawing.Size(154, 21);
            this.cbTargetFramework.TabIndex = 20;
            cbTargetFramework.SelectedIndexChanged += cbTargetFramework_SelectedIndexChanged;


            this.lbTargetFramework.AutoSize = true;
            this.lbTargetFramework.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbTargetFramework.Location = new System.Drawing.Point(323, 118);
            this.lbTargetFramework.Name = "lbTargetFramework";
            this.lbTargetFramework.Size = new System.Drawing.Size(113, 13);
            this.lbTargetFramework.TabIndex = 19;
            this.lbTargetFramework.Text = "Target &Framework:";


            this.edDataContextName.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edDataContextName.Location = new System.Drawing.Point(36, 85);
            this.edDataContextName.Name = "edDataContextName";
            this.edDataContextName.Size = new System.Drawing.Size(444, 20);
            this.edDataContextName.TabIndex = 17;
            this.lbDataContextClassName.AutoSize = true;
            this.lbDataContextClassName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbDataContextClassName.Location = new System.Drawing.Point(36, 65);
            this.lbDataContextClassName.Name = "lbDataContextClassName";
            this.lbDataContextClassName.Size = new System.Drawing.Size(227, 13);
            this.lbDataContextClassName.TabIndex = 18;
            this.lbDataContextClassName.Text = "Enter the name of the entity container:";
            this.edNamespace.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edNamespace.Location = new System.Drawing.Point(36, 35);
            this.edNamespace.Name = "edNamespace";
            this.edNamespace.Size = new System.Drawing.Size(444, 20);
            this.edNamespace.TabIndex = 15;
            this.lbNamespace.AutoSize = true;
            this.lbNamespace.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbNamespace.Location = new System.Drawing.Point(36, 15);
            this.lbNamespace.Name = "lbNamespace";
            this.lbNamespace.Size = new System.Drawing.Size(232, 13);
            this.lbNamespace.TabIndex = 16;
            this.lbNamespace.Text = "Enter the namespace for model objects:";
            this.cbEfVersion.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbEfVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEfVersion.FormattingEnabled = true;
            this.cbEfVersion.Location = new System.Drawing.Point(36, 137);
            this.cbEfVersion.Name = "cbEfVersion";
            this.cbEfVersion.Size = new System.Drawing.Size(170, 21);
            this.cbEfVersion.TabIndex = 18;
            this.cbEfVersion.SelectedIndexChanged += new System.EventHandler(this.cbEfVersion_SelectedIndexChanged);
            this.lbEfVersion.AutoSize = true;
            this.lbEfVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lbEfVersion.Location = new System.Drawing.Point(36, 118);
            this.lbEfVersion.Name = "lbEfVersion";
            this.lbEfVersion.Size = new System.Drawing.Size(155, 13);
            this.lbEfVersion.TabIndex = 16;
            this.lbEfVersion.Text = "Entity Framework version:";
            this.chbIncludeForeignKeysInModel.AutoSize = true;
            this.chbIncludeForeignKeysInModel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbIncludeForeignKeysInModel.Location = new System.Drawing.Point(36, 175);
            this.chbIncludeForeignKeysInModel.Name = "chbIncludeForeignKeysInModel";
            this.chbIncludeForeignKeysInModel.Size = new System.Drawing.Size(270, 17);
            this.chbIncludeForeignKeysInModel.TabIndex = 21;
            this.chbIncludeForeignKeysInModel.Text = "&Include foreign key columns into the model";
            this.chbIncludeForeignKeysInModel.UseVisualStyleBackColor = true;
            this.chbDetectManyToMany.AutoSize = true;
            this.chbDetectManyToMany.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbDetectManyToMany.Location = new System.Drawing.Point(36, 275);
            this.chbDetectManyToMany.Name = "chbDetectManyToMany";
            this.chbDetectManyToMany.Size = new System.Drawing.Size(224, 17);
            this.chbDetectManyToMany.TabIndex = 25;
            this.chbDetectManyToMany.Text = "&Detect Many-to-Many associations";
            this.toolTip.SetToolTip(this.chbDetectManyToMany, "Determines if Many-to-Many associations should be detected in the model automatic" +
                    "ally.");
            this.chbDetectManyToMany.UseVisualStyleBackColor = true;
            this.chbPreserveSchemaName.AutoSize = true;
            this.chbPreserveSchemaName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbPreserveSchemaName.Location = new System.Drawing.Point(36, 250);
            this.chbPreserveSchemaName.Name = "chbPreserveSchemaName";
            this.chbPreserveSchemaName.Size = new System.Drawing.Size(219, 17);
            this.chbPreserveSchemaName.TabIndex = 24;
            this.chbPreserveSchemaName.Text = "&Preserve schema name in storage";
            this.toolTip.SetToolTip(this.chbPreserveSchemaName, "Determines if database schema name should be preserved in the storage.");
            this.chbPreserveSchemaName.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.AutoSize = true;
            this.chbConnectionStringInAppConfig.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbConnectionStringInAppConfig.Location = new System.Drawing.Point(36, 350);
            this.chbConnectionStringInAppConfig.Name = "chbConnectionStringInAppConfig";
            this.chbConnectionStringInAppConfig.Size = new System.Drawing.Size(224, 17);
            this.chbConnectionStringInAppConfig.TabIndex = 28;
            this.chbConnectionStringInAppConfig.Text = "&Save connection settings in {0} as:";
            this.toolTip.SetToolTip(this.chbConnectionStringInAppConfig, "Determines if connection settings should be saved in config file.");
            this.chbConnectionStringInAppConfig.UseVisualStyleBackColor = true;
            this.chbConnectionStringInAppConfig.CheckedChanged += new System.EventHandler(this.chbConnectionStringInAppConfig_CheckedChanged);
            this.chbMethodCreated.AutoSize = true;
            this.chbMethodCreated.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbMethodCreated.Location = new System.Drawing.Point(36, 200);
            this.chbMethodCreated.Name = "chbMethdCreated";
            this.chbMethodCreated.Size = new System.Drawing.Size(374, 17);
            this.chbMethodCreated.TabIndex = 22;
            this.chbMethodCreated.Text = "I&mport selected stored procedures into the conceptual model";
            this.chbMethodCreated.UseVisualStyleBackColor = true;
            this.tbConnectionStringName.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbConnectionStringName.Location = new System.Drawing.Point(56, 370);
            this.tbConnectionStringName.Name = "tbConnectionStringName";
            this.tbConnectionStringName.Size = new System.Drawing.Size(424, 20);
            this.tbConnectionStringName.TabIndex = 29;
            this.chbDetectFunctionBasedColumnDefault.AutoSize = true;
            this.chbDetectFunctionBasedColumnDefault.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbDetectFunctionBasedColumnDefault.Location = new System.Drawing.Point(36, 225);
            this.chbDetectFunctionBasedColumnDefault.Name = "chbDetectFunctionBasedColumnDefault";
            this.chbDetectFunctionBasedColumnDefault.Size = new System.Drawing.Size(273, 17);
            this.chbDetectFunctionBasedColumnDefault.TabIndex = 23;
            this.chbDetectFunctionBasedColumnDefault.Text = "Detect &function-based column default value";
            this.toolTip.SetToolTip(this.chbDetectFunctionBasedColumnDefault, "Defines whether the columns having a function-based default value are interpreted" +
                    " as Identity.");
            this.chbDetectFunctionBasedColumnDefault.UseVisualStyleBackColor = true;
            this.chbUseDatabaseComments.AutoSize = true;
            this.chbUseDatabaseComments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbUseDatabaseComments.Location = new System.Drawing.Point(36, 325);
            this.chbUseDatabaseComments.Name = "chbUseDatabaseComments";
            this.chbUseDatabaseComments.Size = new System.Drawing.Size(166, 17);
            this.chbUseDatabaseComments.TabIndex = 27;
            this.chbUseDatabaseComments.Text = "&Use database comments";
            this.toolTip.SetToolTip(this.chbUseDatabaseComments, componentResourceManager.GetString("chbUseDatabaseComments.ToolTip"));
            this.chbUseDatabaseComments.UseVisualStyleBackColor = true;
            this.chbDetectTPTInheritance.AutoSize = true;
            this.chbDetectTPTInheritance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbDetectTPTInheritance.Location = new System.Drawing.Point(36, 300);
            this.chbDetectTPTInheritance.Name = "chbDetectTPTInheritance";
            this.chbDetectTPTInheritance.Size = new System.Drawing.Size(224, 17);
            this.chbDetectTPTInheritance.TabIndex = 26;
            this.chbDetectTPTInheritance.Text = "Detect &Table Per Type inheritances";
            this.toolTip.SetToolTip(this.chbDetectTPTInheritance, "Determines if Table Per Type inheritances should be detected in the model automat" +
                    "ically.");
            this.chbDetectTPTInheritance.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            
            base.Controls.Add(this.cbTargetFramework);
            base.Controls.Add(lbTargetFramework);


            base.Controls.Add(this.chbDetectTPTInheritance);
            base.Controls.Add(this.chbUseDatabaseComments);
            base.Controls.Add(this.chbDetectFunctionBasedColumnDefault);
            base.Controls.Add(this.tbConnectionStringName);
            base.Controls.Add(this.chbMethodCreated);
            base.Controls.Add(this.chbConnectionStringInAppConfig);
            base.Controls.Add(this.chbPreserveSchemaName);
            base.Controls.Add(this.chbDetectManyToMany);
            base.Controls.Add(this.chbIncludeForeignKeysInModel);
            base.Controls.Add(this.cbEfVersion);
            base.Controls.Add(this.lbEfVersion);
            base.Controls.Add(this.edDataContextName);
            base.Controls.Add(this.lbDataContextClassName);
            base.Controls.Add(this.edNamespace);
            base.Controls.Add(this.lbNamespace);
            base.HelpKeyword = HelpKeywords.EntityFramework_DbContext_ModelProperties;
            base.Name = "REWizEntityModelPropertiesFrame";
            base.Size = new System.Drawing.Size(507, 395);
            base.ResumeLayout(false);
            base.PerformLayout();
        }


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox edDataContextName;
        private System.Windows.Forms.Label lbDataContextClassName;
        private System.Windows.Forms.TextBox edNamespace;
        private System.Windows.Forms.Label lbNamespace;
        private System.Windows.Forms.ComboBox cbEfVersion;
        private System.Windows.Forms.Label lbEfVersion;
        private System.Windows.Forms.CheckBox chbIncludeForeignKeysInModel;
        private System.Windows.Forms.CheckBox chbDetectManyToMany;
        private System.Windows.Forms.CheckBox chbPreserveSchemaName;
        private System.Windows.Forms.CheckBox chbConnectionStringInAppConfig;
        private System.Windows.Forms.CheckBox chbMethodCreated;
        private System.Windows.Forms.TextBox tbConnectionStringName;
        private System.Windows.Forms.CheckBox chbDetectFunctionBasedColumnDefault;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox chbUseDatabaseComments;
        private System.Windows.Forms.CheckBox chbDetectTPTInheritance;
        private ComboBox cbTargetFramework;
        private Label lbTargetFramework;
    }
}
