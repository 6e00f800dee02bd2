namespace EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails { 
	partial class EntityAssociationMappingFrame {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityAssociationMappingFrame));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpDefault = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lbClasses = new System.Windows.Forms.Label();
            this.dgwConditions = new System.Windows.Forms.DataGridView();
            this.clConditionImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.clConditionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clConditionOperator = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clConditionMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbConditions = new System.Windows.Forms.Label();
            this.lbRoles = new System.Windows.Forms.Label();
            this.lsbRoles = new System.Windows.Forms.ListBox();
            this.cbEntities = new System.Windows.Forms.ComboBox();
            this.lbRolesMappings = new System.Windows.Forms.Label();
            this.dgRolesMappings = new System.Windows.Forms.DataGridView();
            this.clImage1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.clProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.clColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clColumnObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clPropertyObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpQueryView = new System.Windows.Forms.TabPage();
            this.parser = new VelneNo.Syntax.Parser();
            this.tbQueryView = new VelneNo.Editor.SyntaxEdit(this.components);
            this.textSource = new VelneNo.Editor.TextSource.TextSource(this.components);
            this.lbQueryView = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tpDefault.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwConditions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgRolesMappings)).BeginInit();
            this.tpQueryView.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpDefault);
            this.tabControl.Controls.Add(this.tpQueryView);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(705, 300);
            this.tabControl.TabIndex = 0;
            // 
            // tpDefault
            // 
            this.tpDefault.Controls.Add(this.splitContainer1);
            this.tpDefault.Location = new System.Drawing.Point(4, 22);
            this.tpDefault.Name = "tpDefault";
            this.tpDefault.Padding = new System.Windows.Forms.Padding(3);
            this.tpDefault.Size = new System.Drawing.Size(697, 274);
            this.tpDefault.TabIndex = 0;
            this.tpDefault.Text = "Default";
            this.tpDefault.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lbClasses);
            this.splitContainer1.Panel1.Controls.Add(this.dgwConditions);
            this.splitContainer1.Panel1.Controls.Add(this.lbConditions);
            this.splitContainer1.Panel1.Controls.Add(this.lbRoles);
            this.splitContainer1.Panel1.Controls.Add(this.lsbRoles);
            this.splitContainer1.Panel1.Controls.Add(this.cbEntities);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lbRolesMappings);
            this.splitContainer1.Panel2.Controls.Add(this.dgRolesMappings);
            this.splitContainer1.Size = new System.Drawing.Size(691, 268);
            this.splitContainer1.SplitterDistance = 265;
            this.splitContainer1.TabIndex = 7;
            // 
            // lbClasses
            // 
            this.lbClasses.AutoSize = true;
            this.lbClasses.Location = new System.Drawing.Point(4, 4);
            this.lbClasses.Name = "lbClasses";
            this.lbClasses.Size = new System.Drawing.Size(80, 13);
            this.lbClasses.TabIndex = 0;
            this.lbClasses.Text = "Mapped &Entity:";
            // 
            // dgwConditions
            // 
            this.dgwConditions.AllowUserToAddRows = false;
            this.dgwConditions.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.dgwConditions.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgwConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgwConditions.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgwConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clConditionImage,
            this.clConditionColumn,
            this.clConditionOperator,
            this.clConditionMappingObj});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgwConditions.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgwConditions.Location = new System.Drawing.Point(7, 179);
            this.dgwConditions.MultiSelect = false;
            this.dgwConditions.Name = "dgwConditions";
            this.dgwConditions.RowHeadersVisible = false;
            this.dgwConditions.RowTemplate.Height = 24;
            this.dgwConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwConditions.Size = new System.Drawing.Size(254, 86);
            this.dgwConditions.TabIndex = 5;
            this.dgwConditions.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgwConditions_UserDeletingRow);
            this.dgwConditions.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgwConditions_EditingControlShowing);
            // 
            // clConditionImage
            // 
            this.clConditionImage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clConditionImage.HeaderText = "";
            this.clConditionImage.Image = global::EntityDeveloper.Properties.Resources.Condition;
            this.clConditionImage.Name = "clConditionImage";
            this.clConditionImage.ReadOnly = true;
            this.clConditionImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clConditionImage.Width = 5;
            // 
            // clConditionColumn
            // 
            this.clConditionColumn.AutoComplete = false;
            this.clConditionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clConditionColumn.DataPropertyName = "Column";
            this.clConditionColumn.DisplayStyleForCurrentCellOnly = true;
            this.clConditionColumn.HeaderText = "Column";
            this.clConditionColumn.Name = "clConditionColumn";
            this.clConditionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // clConditionOperator
            // 
            this.clConditionOperator.DataPropertyName = "Operator";
            this.clConditionOperator.HeaderText = "Operator";
            this.clConditionOperator.Name = "clConditionOperator";
            this.clConditionOperator.ReadOnly = true;
            this.clConditionOperator.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clConditionOperator.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clConditionMappingObj
            // 
            this.clConditionMappingObj.DataPropertyName = "ConditionMapping";
            this.clConditionMappingObj.HeaderText = "ConditionMapping";
            this.clConditionMappingObj.Name = "clConditionMappingObj";
            this.clConditionMappingObj.Visible = false;
            // 
            // lbConditions
            // 
            this.lbConditions.AutoSize = true;
            this.lbConditions.Location = new System.Drawing.Point(4, 159);
            this.lbConditions.Name = "lbConditions";
            this.lbConditions.Size = new System.Drawing.Size(61, 13);
            this.lbConditions.TabIndex = 4;
            this.lbConditions.Text = "&Conditions:";
            // 
            // lbRoles
            // 
            this.lbRoles.AutoSize = true;
            this.lbRoles.Location = new System.Drawing.Point(4, 53);
            this.lbRoles.Name = "lbRoles";
            this.lbRoles.Size = new System.Drawing.Size(37, 13);
            this.lbRoles.TabIndex = 1;
            this.lbRoles.Text = "&Roles:";
            // 
            // lsbRoles
            // 
            this.lsbRoles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsbRoles.IntegralHeight = false;
            this.lsbRoles.Location = new System.Drawing.Point(7, 73);
            this.lsbRoles.Name = "lsbRoles";
            this.lsbRoles.Size = new System.Drawing.Size(254, 82);
            this.lsbRoles.TabIndex = 1;
            this.lsbRoles.SelectedIndexChanged += new System.EventHandler(this.lsbRoles_SelectedIndexChanged);
            // 
            // cbEntities
            // 
            this.cbEntities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbEntities.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEntities.Location = new System.Drawing.Point(7, 24);
            this.cbEntities.Name = "cbEntities";
            this.cbEntities.Size = new System.Drawing.Size(254, 21);
            this.cbEntities.Sorted = true;
            this.cbEntities.TabIndex = 0;
            this.cbEntities.SelectedValueChanged += new System.EventHandler(this.cbEntities_SelectedValueChanged);
            // 
            // lbRolesMappings
            // 
            this.lbRolesMappings.AutoSize = true;
            this.lbRolesMappings.Location = new System.Drawing.Point(2, 4);
            this.lbRolesMappings.Name = "lbRolesMappings";
            this.lbRolesMappings.Size = new System.Drawing.Size(85, 13);
            this.lbRolesMappings.TabIndex = 2;
            this.lbRolesMappings.Text = "Roles &Mappings:";
            // 
            // dgRolesMappings
            // 
            this.dgRolesMappings.AllowUserToAddRows = false;
            this.dgRolesMappings.AllowUserToResizeRows = false;
            this.dgRolesMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgRolesMappings.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgRolesMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgRolesMappings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clImage1,
            this.clProperty,
            this.clImage2,
            this.clColumn,
            this.clColumnObj,
            this.clPropertyObj});
            this.dgRolesMappings.Location = new System.Drawing.Point(2, 24);
            this.dgRolesMappings.MultiSelect = false;
            this.dgRolesMappings.Name = "dgRolesMappings";
            this.dgRolesMappings.RowHeadersVisible = false;
            this.dgRolesMappings.RowTemplate.Height = 24;
            this.dgRolesMappings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgRolesMappings.Size = new System.Drawing.Size(417, 241);
            this.dgRolesMappings.TabIndex = 3;
            this.dgRolesMappings.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgRolesMappings_EditingControlShowing);
            // 
            // clImage1
            // 
            this.clImage1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clImage1.HeaderText = "";
            this.clImage1.Image = global::EntityDeveloper.Properties.Resources.Property;
            this.clImage1.Name = "clImage1";
            this.clImage1.ReadOnly = true;
            this.clImage1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clImage1.Width = 5;
            // 
            // clProperty
            // 
            this.clProperty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clProperty.DataPropertyName = "Property";
            this.clProperty.HeaderText = "Property";
            this.clProperty.Name = "clProperty";
            this.clProperty.ReadOnly = true;
            // 
            // clImage2
            // 
            this.clImage2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clImage2.HeaderText = "";
            this.clImage2.Image = global::EntityDeveloper.Properties.Resources.Column;
            this.clImage2.Name = "clImage2";
            this.clImage2.ReadOnly = true;
            this.clImage2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clImage2.Width = 5;
            // 
            // clColumn
            // 
            this.clColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clColumn.DataPropertyName = "Column";
            this.clColumn.DisplayStyleForCurrentCellOnly = true;
            this.clColumn.HeaderText = "Column";
            this.clColumn.Name = "clColumn";
            // 
            // clColumnObj
            // 
            this.clColumnObj.DataPropertyName = "ColumnObj";
            this.clColumnObj.HeaderText = "ColumnObj";
            this.clColumnObj.Name = "clColumnObj";
            this.clColumnObj.Visible = false;
            // 
            // clPropertyObj
            // 
            this.clPropertyObj.DataPropertyName = "PropertyObj";
            this.clPropertyObj.HeaderText = "PropertyObj";
            this.clPropertyObj.Name = "clPropertyObj";
            this.clPropertyObj.Visible = false;
            // 
            // tpQueryView
            // 
            this.tpQueryView.Controls.Add(this.tbQueryView);
            this.tpQueryView.Controls.Add(this.lbQueryView);
            this.tpQueryView.Location = new System.Drawing.Point(4, 22);
            this.tpQueryView.Name = "tpQueryView";
            this.tpQueryView.Padding = new System.Windows.Forms.Padding(3);
            this.tpQueryView.Size = new System.Drawing.Size(697, 274);
            this.tpQueryView.TabIndex = 1;
            this.tpQueryView.Text = "Query View";
            this.tpQueryView.UseVisualStyleBackColor = true;
            // 
            // tbQueryView
            // 
            this.tbQueryView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbQueryView.BackColor = System.Drawing.SystemColors.Window;
            this.tbQueryView.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.tbQueryView.Font = new System.Drawing.Font("Courier New", 10F);
            this.tbQueryView.Location = new System.Drawing.Point(10, 27);
            this.tbQueryView.Name = "tbQueryView";
            this.tbQueryView.Size = new System.Drawing.Size(681, 241);
            this.tbQueryView.TabIndex = 3;
            this.tbQueryView.TextChanged += new System.EventHandler(this.tbQueryView_TextChanged);
            // 
            // parser
            // 
            this.parser.DefaultState = 0;
            this.parser.Enabled = true;
            this.parser.XmlScheme = resources.GetString("parser.XmlScheme");
            // 
            // textSource
            // 
            this.textSource.Lexer = this.parser;
            this.textSource.Text = "";
            // 
            // lbQueryView
            // 
            this.lbQueryView.AutoSize = true;
            this.lbQueryView.Location = new System.Drawing.Point(7, 7);
            this.lbQueryView.Name = "lbQueryView";
            this.lbQueryView.Size = new System.Drawing.Size(41, 13);
            this.lbQueryView.TabIndex = 2;
            this.lbQueryView.Text = "&Query:";
            // 
            // EntityAssociationMappingFrame
            // 
            this.Controls.Add(this.tabControl);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.dlg_mapping_association;
            this.MinimumSize = new System.Drawing.Size(705, 300);
            this.Name = "EntityAssociationMappingFrame";
            this.Size = new System.Drawing.Size(705, 300);
            this.tabControl.ResumeLayout(false);
            this.tpDefault.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwConditions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgRolesMappings)).EndInit();
            this.tpQueryView.ResumeLayout(false);
            this.tpQueryView.PerformLayout();
            this.ResumeLayout(false);

        }

		#endregion

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tpDefault;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Label lbClasses;
		private System.Windows.Forms.DataGridView dgwConditions;
		private System.Windows.Forms.DataGridViewImageColumn clConditionImage;
		private System.Windows.Forms.DataGridViewComboBoxColumn clConditionColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn clConditionOperator;
		private System.Windows.Forms.DataGridViewTextBoxColumn clConditionMappingObj;
		private System.Windows.Forms.Label lbConditions;
		private System.Windows.Forms.Label lbRoles;
		private System.Windows.Forms.ListBox lsbRoles;
		private System.Windows.Forms.ComboBox cbEntities;
		private System.Windows.Forms.Label lbRolesMappings;
		private System.Windows.Forms.DataGridView dgRolesMappings;
		private System.Windows.Forms.DataGridViewImageColumn clImage1;
		private System.Windows.Forms.DataGridViewTextBoxColumn clProperty;
		private System.Windows.Forms.DataGridViewImageColumn clImage2;
		private System.Windows.Forms.DataGridViewComboBoxColumn clColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn clColumnObj;
		private System.Windows.Forms.DataGridViewTextBoxColumn clPropertyObj;
		private System.Windows.Forms.TabPage tpQueryView;
		protected System.Windows.Forms.Control tbQueryView;
		protected System.Windows.Forms.Label lbQueryView;
		private VelneNo.Syntax.Parser parser;
		private VelneNo.Editor.TextSource.TextSource textSource;
	}
}
