namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
	partial class RelationFrame
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbParent = new System.Windows.Forms.GroupBox();
			this.cbName1 = new System.Windows.Forms.ComboBox();
			this.cbMultiplicity1 = new System.Windows.Forms.ComboBox();
			System.Windows.Forms.Label lbEntityType1 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbMultiplicity1 = new System.Windows.Forms.Label();
			this.gbChild = new System.Windows.Forms.GroupBox();
			this.cbName2 = new System.Windows.Forms.ComboBox();
			this.cbMultiplicity2 = new System.Windows.Forms.ComboBox();
			System.Windows.Forms.Label lbEntityType2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label lbMultiplicity2 = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.dgViewColumns = new System.Windows.Forms.DataGridView();
			this.ParentColumns = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ChildColumns = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.lbRelationColumns = new System.Windows.Forms.Label();
			this.lbDeleteAction = new System.Windows.Forms.Label();
			this.cbDeleteAction = new System.Windows.Forms.ComboBox();
			System.Windows.Forms.Label lbName = new System.Windows.Forms.Label();
			gbParent.SuspendLayout();
			this.gbChild.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgViewColumns)).BeginInit();
			this.SuspendLayout();
			// 
			// lbMultiplicity1
			// 
			lbMultiplicity1.AutoSize = true;
			lbMultiplicity1.Location = new System.Drawing.Point(10, 58);
			lbMultiplicity1.Name = "lbMultiplicity1";
			lbMultiplicity1.Size = new System.Drawing.Size(60, 13);
			lbMultiplicity1.TabIndex = 2;
			lbMultiplicity1.Text = "&Multiplicity:";
			// 
			// lbEntityType1
			// 
			lbEntityType1.AutoSize = true;
			lbEntityType1.Location = new System.Drawing.Point(10, 26);
			lbEntityType1.Name = "lbName1";
			lbEntityType1.Size = new System.Drawing.Size(72, 13);
			lbEntityType1.TabIndex = 0;
			lbEntityType1.Text = "Storage &Entity:";
			// 
			// lbMultiplicity2
			// 
			lbMultiplicity2.AutoSize = true;
			lbMultiplicity2.Location = new System.Drawing.Point(10, 58);
			lbMultiplicity2.Name = "lbMultiplicity2";
			lbMultiplicity2.Size = new System.Drawing.Size(60, 13);
			lbMultiplicity2.TabIndex = 2;
			lbMultiplicity2.Text = "&Multiplicity:";
			// 
			// lbEntityType2
			// 
			lbEntityType2.AutoSize = true;
			lbEntityType2.Location = new System.Drawing.Point(10, 26);
			lbEntityType2.Name = "lbName2";
			lbEntityType2.Size = new System.Drawing.Size(63, 13);
			lbEntityType2.TabIndex = 0;
			lbEntityType2.Text = "Storage &Entity:";
			// 
			// lbName
			// 
			lbName.AutoSize = true;
			lbName.Location = new System.Drawing.Point(10, 13);
			lbName.Name = "lbName";
			lbName.Size = new System.Drawing.Size(61, 13);
			lbName.TabIndex = 0;
			lbName.Text = "Co&nstraint:";
			// 
			// gbParent
			// 
			this.gbParent.Controls.Add(this.cbName1);
			this.gbParent.Controls.Add(this.cbMultiplicity1);
			this.gbParent.Controls.Add(lbEntityType1);
			this.gbParent.Controls.Add(lbMultiplicity1);
			this.gbParent.Location = new System.Drawing.Point(10, 42);
			this.gbParent.Name = "gbParent";
			this.gbParent.Size = new System.Drawing.Size(261, 86);
			this.gbParent.TabIndex = 4;
			this.gbParent.TabStop = false;
			this.gbParent.Text = "End &1";
			// 
			// cbName1
			// 
			this.cbName1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.cbName1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbName1.Location = new System.Drawing.Point(95, 23);
			this.cbName1.Name = "cbName1";
			this.cbName1.Size = new System.Drawing.Size(152, 21);
			this.cbName1.Sorted = true;
			this.cbName1.TabIndex = 1;
			this.cbName1.SelectedIndexChanged += new System.EventHandler(this.cbName1_SelectedIndexChanged);
			// 
			// cbMultiplicity1
			// 
			this.cbMultiplicity1.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.cbMultiplicity1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMultiplicity1.FormattingEnabled = true;
			this.cbMultiplicity1.Location = new System.Drawing.Point(95, 55);
			this.cbMultiplicity1.Name = "cbMultiplicity1";
			this.cbMultiplicity1.Size = new System.Drawing.Size(152, 21);
			this.cbMultiplicity1.TabIndex = 3;
			this.cbMultiplicity1.SelectedIndexChanged += new System.EventHandler(this.cbMultiplicity1_SelectedIndexChanged);
			// 
			// gbChild
			// 
			this.gbChild.Controls.Add(this.cbName2);
			this.gbChild.Controls.Add(this.cbMultiplicity2);
			this.gbChild.Controls.Add(lbEntityType2);
			this.gbChild.Controls.Add(lbMultiplicity2);
			this.gbChild.Location = new System.Drawing.Point(280, 42);
			this.gbChild.Name = "gbChild";
			this.gbChild.Size = new System.Drawing.Size(261, 86);
			this.gbChild.TabIndex = 5;
			this.gbChild.TabStop = false;
			this.gbChild.Text = "End &2";
			// 
			// cbName2
			// 
			this.cbName2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.cbName2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbName2.Location = new System.Drawing.Point(95, 23);
			this.cbName2.Name = "cbName2";
			this.cbName2.Size = new System.Drawing.Size(152, 21);
			this.cbName2.Sorted = true;
			this.cbName2.TabIndex = 1;
			this.cbName2.SelectedIndexChanged += new System.EventHandler(this.cbName2_SelectedIndexChanged);
			// 
			// cbMultiplicity2
			// 
			this.cbMultiplicity2.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.cbMultiplicity2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMultiplicity2.FormattingEnabled = true;
			this.cbMultiplicity2.Location = new System.Drawing.Point(95, 55);
			this.cbMultiplicity2.Name = "cbMultiplicity2";
			this.cbMultiplicity2.Size = new System.Drawing.Size(152, 21);
			this.cbMultiplicity2.TabIndex = 3;
			this.cbMultiplicity2.SelectedIndexChanged += new System.EventHandler(this.cbMultiplicity2_SelectedIndexChanged);
			// 
			// tbName
			// 
			this.tbName.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) );
			this.tbName.Location = new System.Drawing.Point(105, 10);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(166, 21);
			this.tbName.TabIndex = 1;
			// 
			// dgViewColumns
			// 
			this.dgViewColumns.AllowUserToResizeRows = false;
			this.dgViewColumns.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
								| System.Windows.Forms.AnchorStyles.Left )
							| System.Windows.Forms.AnchorStyles.Right ) ) ) );
			this.dgViewColumns.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgViewColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgViewColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentColumns,
            this.ChildColumns});
			this.dgViewColumns.Location = new System.Drawing.Point(10, 152);
			this.dgViewColumns.MultiSelect = false;
			this.dgViewColumns.Name = "dgViewColumns";
			this.dgViewColumns.RowHeadersVisible = false;
			this.dgViewColumns.Size = new System.Drawing.Size(531, 131);
			this.dgViewColumns.TabIndex = 7;
			this.dgViewColumns.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewColumns_CellValueChanged);
			this.dgViewColumns.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgViewColumns_EditingControlShowing);
			this.dgViewColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgViewColumns_KeyDown);
			// 
			// ParentColumns
			// 
			this.ParentColumns.DisplayStyleForCurrentCellOnly = true;
			this.ParentColumns.HeaderText = "Columns";
			this.ParentColumns.Name = "ParentColumns";
			// 
			// ChildColumns
			// 
			this.ChildColumns.DisplayStyleForCurrentCellOnly = true;
			this.ChildColumns.HeaderText = "Columns";
			this.ChildColumns.Name = "ChildColumns";
			// 
			// lbRelationColumns
			// 
			this.lbRelationColumns.AutoSize = true;
			this.lbRelationColumns.Location = new System.Drawing.Point(10, 136);
			this.lbRelationColumns.Name = "lbRelationColumns";
			this.lbRelationColumns.Size = new System.Drawing.Size(104, 13);
			this.lbRelationColumns.TabIndex = 6;
			this.lbRelationColumns.Text = "C&onstraint Columns:";
			// 
			// lbDeleteAction
			// 
			this.lbDeleteAction.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right )));
			this.lbDeleteAction.AutoSize = true;
			this.lbDeleteAction.Location = new System.Drawing.Point(281, 13);
			this.lbDeleteAction.Name = "lbDeleteAction";
			this.lbDeleteAction.Size = new System.Drawing.Size(75, 13);
			this.lbDeleteAction.TabIndex = 2;
			this.lbDeleteAction.Text = "&Delete Action:";
			// 
			// cbDeleteAction
			// 
			this.cbDeleteAction.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right )));
			this.cbDeleteAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDeleteAction.FormattingEnabled = true;
			this.cbDeleteAction.Location = new System.Drawing.Point(363, 10);
			this.cbDeleteAction.Name = "cbDeleteAction";
			this.cbDeleteAction.Size = new System.Drawing.Size(178, 21);
			this.cbDeleteAction.TabIndex = 3;
			// 
			// RelationFrame
			// 
			this.Controls.Add(this.cbDeleteAction);
			this.Controls.Add(this.lbDeleteAction);
			this.Controls.Add(this.dgViewColumns);
			this.Controls.Add(this.lbRelationColumns);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.gbChild);
			this.Controls.Add(this.gbParent);
			this.Controls.Add(lbName);
			this.MinimumSize = new System.Drawing.Size(555, 286);
			this.Name = "RelationFrame";
			this.Size = new System.Drawing.Size(555, 286);
			this.HelpKeyword = EntityDeveloper.HelpKeywords.SE_Associations;
			this.Resize += new System.EventHandler(this.RelationFrame_Resize);
			gbParent.ResumeLayout(false);
			gbParent.PerformLayout();
			this.gbChild.ResumeLayout(false);
			this.gbChild.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgViewColumns)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

		private System.Windows.Forms.GroupBox gbParent;
		private System.Windows.Forms.ComboBox cbMultiplicity1;
		private System.Windows.Forms.GroupBox gbChild;
		private System.Windows.Forms.ComboBox cbMultiplicity2;
		private System.Windows.Forms.ComboBox cbName1;
		private System.Windows.Forms.ComboBox cbName2;
		private System.Windows.Forms.TextBox tbName;
		protected System.Windows.Forms.DataGridView dgViewColumns;
		protected System.Windows.Forms.Label lbRelationColumns;
		private System.Windows.Forms.DataGridViewComboBoxColumn ParentColumns;
		private System.Windows.Forms.DataGridViewComboBoxColumn ChildColumns;
		private System.Windows.Forms.Label lbDeleteAction;
		private System.Windows.Forms.ComboBox cbDeleteAction;
	}
}
