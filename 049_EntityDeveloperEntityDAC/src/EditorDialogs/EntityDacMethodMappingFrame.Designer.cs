namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    partial class EntityDacMethodMappingFrame
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if ( disposing && (components != null) )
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
            this.cbBehavior = new System.Windows.Forms.ComboBox();
            this.lbBehavior = new System.Windows.Forms.Label();
            this.lbMethod = new System.Windows.Forms.Label();
            this.cbMethod = new System.Windows.Forms.ComboBox();
            this.gbCustomize = new System.Windows.Forms.GroupBox();
            this.lbReturn = new System.Windows.Forms.Label();
            this.cbReturn = new System.Windows.Forms.ComboBox();
            this.dgParametersMapping = new System.Windows.Forms.DataGridView();
            this.clParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.clProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clVersion = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clArgumentMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbCustomize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).BeginInit();
            this.SuspendLayout();
            // 
            // cbBehavior
            // 
            this.cbBehavior.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBehavior.FormattingEnabled = true;
            this.cbBehavior.Location = new System.Drawing.Point( 13, 26 );
            this.cbBehavior.Name = "cbBehavior";
            this.cbBehavior.Size = new System.Drawing.Size( 368, 21 );
            this.cbBehavior.TabIndex = 2;
            this.cbBehavior.SelectedIndexChanged += new System.EventHandler( this.cbBehavior_SelectedIndexChanged );
            // 
            // lbBehavior
            // 
            this.lbBehavior.AutoSize = true;
            this.lbBehavior.Location = new System.Drawing.Point( 10, 10 );
            this.lbBehavior.Name = "lbBehavior";
            this.lbBehavior.Size = new System.Drawing.Size( 53, 13 );
            this.lbBehavior.TabIndex = 1;
            this.lbBehavior.Text = "&Behavior:";
            // 
            // lbMethod
            // 
            this.lbMethod.AutoSize = true;
            this.lbMethod.Location = new System.Drawing.Point( 6, 17 );
            this.lbMethod.Name = "lbMethod";
            this.lbMethod.Size = new System.Drawing.Size( 47, 13 );
            this.lbMethod.TabIndex = 1;
            this.lbMethod.Text = "&Method:";
            // 
            // cbMethod
            // 
            this.cbMethod.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMethod.Location = new System.Drawing.Point( 10, 33 );
            this.cbMethod.Name = "cbMethod";
            this.cbMethod.Size = new System.Drawing.Size( 348, 21 );
            this.cbMethod.Sorted = true;
            this.cbMethod.TabIndex = 2;
            this.cbMethod.SelectedValueChanged += new System.EventHandler( this.cbMethod_SelectedValueChanged );
            // 
            // gbCustomize
            // 
            this.gbCustomize.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gbCustomize.Controls.Add( this.lbReturn );
            this.gbCustomize.Controls.Add( this.cbReturn );
            this.gbCustomize.Controls.Add( this.dgParametersMapping );
            this.gbCustomize.Controls.Add( this.cbMethod );
            this.gbCustomize.Controls.Add( this.lbMethod );
            this.gbCustomize.Location = new System.Drawing.Point( 13, 53 );
            this.gbCustomize.Name = "gbCustomize";
            this.gbCustomize.Size = new System.Drawing.Size( 368, 301 );
            this.gbCustomize.TabIndex = 3;
            this.gbCustomize.TabStop = false;
            this.gbCustomize.Text = "&Customize";
            // 
            // lbReturn
            // 
            this.lbReturn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbReturn.AutoSize = true;
            this.lbReturn.Enabled = false;
            this.lbReturn.Location = new System.Drawing.Point( 7, 264 );
            this.lbReturn.Name = "lbReturn";
            this.lbReturn.Size = new System.Drawing.Size( 47, 13 );
            this.lbReturn.TabIndex = 4;
            this.lbReturn.Text = "&Return :";
            // 
            // cbReturn
            // 
            this.cbReturn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbReturn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReturn.Enabled = false;
            this.cbReturn.Location = new System.Drawing.Point( 60, 261 );
            this.cbReturn.Name = "cbReturn";
            this.cbReturn.Size = new System.Drawing.Size( 298, 21 );
            this.cbReturn.TabIndex = 5;
            this.cbReturn.SelectedValueChanged += new System.EventHandler( this.cbReturn_SelectedValueChanged );
            // 
            // dgParametersMapping
            // 
            this.dgParametersMapping.AllowUserToAddRows = false;
            this.dgParametersMapping.AllowUserToDeleteRows = false;
            this.dgParametersMapping.AllowUserToResizeRows = false;
            this.dgParametersMapping.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgParametersMapping.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgParametersMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgParametersMapping.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.clParameter,
            this.clImage2,
            this.clProperty,
            this.clVersion,
            this.clArgumentMappingObj} );
            this.dgParametersMapping.Enabled = false;
            this.dgParametersMapping.Location = new System.Drawing.Point( 10, 64 );
            this.dgParametersMapping.MultiSelect = false;
            this.dgParametersMapping.Name = "dgParametersMapping";
            this.dgParametersMapping.RowHeadersVisible = false;
            this.dgParametersMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgParametersMapping.Size = new System.Drawing.Size( 348, 186 );
            this.dgParametersMapping.TabIndex = 3;
            this.dgParametersMapping.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler( this.dgParametersMapping_RowPrePaint );
            this.dgParametersMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler( this.dgParametersMapping_EditingControlShowing );
            // 
            // clParameter
            // 
            this.clParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clParameter.DataPropertyName = "Parameter";
            this.clParameter.HeaderText = "Method Argument";
            this.clParameter.Name = "clParameter";
            this.clParameter.ReadOnly = true;
            this.clParameter.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clParameter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clImage2
            // 
            this.clImage2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clImage2.HeaderText = "";
            this.clImage2.Image = global::EntityDeveloper.Properties.Resources.Property;
            this.clImage2.Name = "clImage2";
            this.clImage2.ReadOnly = true;
            this.clImage2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clImage2.Width = 5;
            // 
            // clProperty
            // 
            this.clProperty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clProperty.DataPropertyName = "Property";
            this.clProperty.DisplayStyleForCurrentCellOnly = true;
            this.clProperty.HeaderText = "Property";
            this.clProperty.Name = "clProperty";
            this.clProperty.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // clVersion
            // 
            this.clVersion.DataPropertyName = "Version";
            this.clVersion.DisplayStyleForCurrentCellOnly = true;
            this.clVersion.HeaderText = "Version";
            this.clVersion.Name = "clVersion";
            // 
            // clArgumentMappingObj
            // 
            this.clArgumentMappingObj.DataPropertyName = "ArgumentMappingObj";
            this.clArgumentMappingObj.HeaderText = "ArgumentMapping";
            this.clArgumentMappingObj.Name = "clArgumentMappingObj";
            this.clArgumentMappingObj.Visible = false;
            // 
            // EntityDacMethodMappingFrame
            // 
            this.Controls.Add( this.gbCustomize );
            this.Controls.Add( this.cbBehavior );
            this.Controls.Add( this.lbBehavior );
            this.Name = "EntityDacMethodMappingFrame";
            this.Size = new System.Drawing.Size( 395, 359 );
            this.gbCustomize.ResumeLayout( false );
            this.gbCustomize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ComboBox cbBehavior;
        private System.Windows.Forms.Label lbBehavior;
        private System.Windows.Forms.Label lbMethod;
        private System.Windows.Forms.ComboBox cbMethod;
        private System.Windows.Forms.GroupBox gbCustomize;
        private System.Windows.Forms.DataGridView dgParametersMapping;
        private System.Windows.Forms.Label lbReturn;
        private System.Windows.Forms.ComboBox cbReturn;
        private System.Windows.Forms.DataGridViewTextBoxColumn clParameter;
        private System.Windows.Forms.DataGridViewImageColumn clImage2;
        private System.Windows.Forms.DataGridViewComboBoxColumn clProperty;
        private System.Windows.Forms.DataGridViewComboBoxColumn clVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn clArgumentMappingObj;
    }
}
