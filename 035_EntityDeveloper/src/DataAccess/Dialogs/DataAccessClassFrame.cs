/*
 * Edits the data-access settings of one DataAccessClass: table, schema, access kind, cache
 * strategy, concurrency mode and three flags, on top of what the ClassFrame base shows.
 * InitControlsValues copies the class into the controls and AcceptChanges copies them back, each
 * after calling its base version. The enum-backed combo boxes hold member names as strings, filled
 * in the constructor and converted with ToString and Enum.Parse. The table box has two modes, told
 * apart only by its italic font. Italic gray shows a default table name derived from the class
 * name and is saved as an empty string, while regular text is the user's own name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using EntityDeveloper.DataAccess.Serialization;
using EntityDeveloper.Common;
using EntityDeveloper.EditorDialogs;
using System.Drawing;

namespace EntityDeveloper.DataAccess.Dialogs
{
	/// <summary>
	/// Defines a DataAccess class editor dialog
	/// </summary>
	public class DataAccessClassFrame : ClassFrame
	{
		#region Controls

		IContainer components;
        /// <summary>
        /// The italic state of this box's font is the only record of placeholder mode; GetTable,
        /// ItalicTable and tbName_TextChanged all test it.
        /// </summary>
        private System.Windows.Forms.TextBox tbTable;
        private Label label1;
        private CheckBox chkUpdateSchema;
        private CheckBox chkDeleteOrphans;
        private TextBox tbSchema;
        private Label label7;
        private Label lbKind;
        private ComboBox cbAccessKind;
        private CheckBox chkCascadeDelete;
        private Label lbCacheStrategy;
        private ComboBox cbCacheStrategy;
        private Label lbConcurrencyMode;
        private ComboBox cbConcurrencyMode;
		#endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccessClassFrame"/> class.
        /// </summary>
        public DataAccessClassFrame()
		{
			InitializeComponent();

			// Items are enum member names, so the selection made in InitControlsValues and the
			// parsing in AcceptChanges both depend on strings matching these names exactly.
			cbConcurrencyMode.Items.AddRange(
				Enum.GetNames(typeof(DataAccessConcurrencyMode)) );
			cbCacheStrategy.Items.AddRange(
				Enum.GetNames(typeof(DataAccessCacheStrategy)) );
			cbAccessKind.Items.AddRange(
				Enum.GetNames(typeof(DataAccessKind)) );
		}
		#endregion

        #region Properties

        /// <summary>
        /// Gets or sets the modified class.
        /// </summary>
        /// <value>The modified class.</value>
        public new DataAccessClass ModifiedClass
		{
			get
			{
				// The cast throws InvalidCastException if the base holds a class that is not a
				// DataAccessClass.
				return (DataAccessClass)base.ModifiedClass;
			}
			set
			{
				base.ModifiedClass = value;
			}
		}
        #endregion

        protected override void InitControlsValues()
		{
			base.InitControlsValues();

			DataAccessClass entity = ModifiedClass;

            // An empty or null table switches the box to placeholder mode, which fills it at once
            // from the current class name.
            InitTable(entity.Table);

            tbSchema.Text = entity.Schema;
            chkDeleteOrphans.Checked = entity.DeleteOrphans;
            chkUpdateSchema.Checked = entity.UpdateSchema;
            
            cbAccessKind.SelectedItem = entity.AccessKind.ToString();
            cbCacheStrategy.SelectedItem = entity.CacheStrategy.ToString();
            cbConcurrencyMode.SelectedItem = entity.ConcurrencyMode.ToString();

            // The nullable CascadeDelete maps onto the three-state box: null becomes
            // Indeterminate, which the CheckStateChanged handler labels as the default.
            if (entity.CascadeDelete == null)
            {
                chkCascadeDelete.CheckState = CheckState.Indeterminate;
            }
            else
            {
                chkCascadeDelete.Checked = (bool)entity.CascadeDelete;
            }
		}

        /// <summary>
        /// Accepts the changes.
        /// </summary>
        public override void AcceptChanges()
		{
			base.AcceptChanges();

			DataAccessClass entity = ModifiedClass;

			// GetTable yields an empty string while the box shows the derived placeholder, so the
			// default name is not written to the class.
			entity.Table = GetTable();
            entity.Schema = tbSchema.Text;
			entity.DeleteOrphans = chkDeleteOrphans.Checked;
			entity.UpdateSchema = chkUpdateSchema.Checked;

			// Each combo needs a selected item here; with a null selection Enum.Parse throws
			// ArgumentNullException.
			entity.AccessKind = (DataAccessKind)Enum.
				Parse(typeof(DataAccessKind), 
				(string)cbAccessKind.SelectedItem);
			entity.CacheStrategy = (DataAccessCacheStrategy)Enum.
				Parse(typeof(DataAccessCacheStrategy), 
				(string)cbCacheStrategy.SelectedItem);
			entity.ConcurrencyMode = (DataAccessConcurrencyMode)Enum.
				Parse(typeof(DataAccessConcurrencyMode), 
				(string)cbConcurrencyMode.SelectedItem);

			// Inverse of the mapping in InitControlsValues: a class loaded with null and left
			// Indeterminate stores null again.
			switch (chkCascadeDelete.CheckState)
			{
				case CheckState.Checked: entity.CascadeDelete = true;
					break;
				case CheckState.Indeterminate: entity.CascadeDelete = null;
					break;
				case CheckState.Unchecked: entity.CascadeDelete = false;
					break;
			}
		}

		protected override PropertyMappingsViewGrid CreatePropertyGrid()
		{
			return new DataAccessColumnMappingGrid();
		}

        string GetTable()
        {
            if (tbTable.Font.Italic)
            {
                return "";
            }
            else
            {
                return tbTable.Text;
            }
        }
        void InitTable(string table)
        {
            if (string.IsNullOrEmpty(table))
            {
                ItalicTable(true);
            }
            else 
            {
                // ItalicTable(false) clears the text when leaving placeholder mode, so the name
                // must be assigned after it, not before.
                ItalicTable(false);
                tbTable.Text = table;
            }
        }

        void ItalicTable(bool italic)
        {
            if (italic)
            {
                if (!tbTable.Font.Italic)
                {
                    tbTable.Font = new Font(tbTable.Font, FontStyle.Italic);
                    tbTable.ForeColor = Color.Gray;
                    // The handler only fills the box while the font is italic, so it must run
                    // after the font change; it ignores its sender and args, so nulls are passed.
                    tbName_TextChanged(null, null);
                }
            }
            else
            {
                if (tbTable.Font.Italic)
                {
                    tbTable.Font = new Font(tbTable.Font, FontStyle.Regular);
                    tbTable.ForeColor = SystemColors.WindowText;
                    // Drops the placeholder text so the user starts typing into an empty box
                    // instead of the derived name.
                    tbTable.Text = "";
                }
            }
        }

        private void chkCascadeDelete_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateCascadeDelete();
        }
        void UpdateCascadeDelete()
        {
            if (chkCascadeDelete.CheckState == CheckState.Indeterminate)
            {
                // Indeterminate shows "Cascade &Delete (Default)", while Checked and Unchecked
                // show the plain label; the & marks the mnemonic key.
                string defaultValue = " (Default)";
                chkCascadeDelete.Text = "Cascade &Delete" 
                    + string.Format(defaultValue);
            }
            else
            {
                chkCascadeDelete.Text = "Cascade &Delete";
            }
        }

        private void tbName_TextChanged(object sender, EventArgs e)
        {
            // The default table is re-derived only in placeholder mode, so a name the user typed
            // is not overwritten when the class name changes. Only the first output of
            // ParseClassName is passed on.
            if (tbTable.Font.Italic)
            {
                string type, name, nspace;
                BaseClass.ParseClassName(tbName.Text, out type, out name, out nspace);
                tbTable.Text = ModifiedClass.GetDefaultTableName(type);
            }
        }

        private void tbTable_Enter(object sender, EventArgs e)
        {
            // Entering the box leaves placeholder mode, which clears the derived text for typing.
            ItalicTable(false);
        }

        private void tbTable_Leave(object sender, EventArgs e)
        {
            // An empty box on leave returns to the derived default, which GetTable then saves as
            // an empty string.
            if (tbTable.Text == "")
            {
                ItalicTable(true);
            }
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed 
		/// resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and 
		/// unmanaged resources; false to release only unmanaged 
		/// resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.tbTable = new System.Windows.Forms.TextBox();
            this.chkDeleteOrphans = new System.Windows.Forms.CheckBox();
            this.chkUpdateSchema = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbSchema = new System.Windows.Forms.TextBox();
            this.cbAccessKind = new System.Windows.Forms.ComboBox();
            this.lbKind = new System.Windows.Forms.Label();
            this.lbConcurrencyMode = new System.Windows.Forms.Label();
            this.cbConcurrencyMode = new System.Windows.Forms.ComboBox();
            this.lbCacheStrategy = new System.Windows.Forms.Label();
            this.cbCacheStrategy = new System.Windows.Forms.ComboBox();
            this.chkCascadeDelete = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.srcClass)).BeginInit();
            this.pnTop.SuspendLayout();
            this.pnProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbInheritance
            // 
            this.cbInheritance.Location = new System.Drawing.Point(412, 36);
            this.cbInheritance.Size = new System.Drawing.Size(147, 21);
            this.cbInheritance.TabIndex = 14;
            // 
            // lbInheritance
            // 
            this.lbInheritance.Location = new System.Drawing.Point(297, 39);
            this.lbInheritance.TabIndex = 13;
            // 
            // cbAccess
            // 
            this.cbAccess.Location = new System.Drawing.Point(412, 9);
            this.cbAccess.Size = new System.Drawing.Size(147, 21);
            this.cbAccess.TabIndex = 12;
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(82, 9);
            this.tbName.Size = new System.Drawing.Size(194, 21);
            this.tbName.TabIndex = 1;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // lbAccess
            // 
            this.lbAccess.Location = new System.Drawing.Point(297, 9);
            this.lbAccess.Size = new System.Drawing.Size(49, 13);
            this.lbAccess.TabIndex = 11;
            this.lbAccess.Text = "&Modifier:";
            // 
            // pnTop
            // 
            this.pnTop.Controls.Add(this.chkCascadeDelete);
            this.pnTop.Controls.Add(this.lbCacheStrategy);
            this.pnTop.Controls.Add(this.cbCacheStrategy);
            this.pnTop.Controls.Add(this.lbConcurrencyMode);
            this.pnTop.Controls.Add(this.cbConcurrencyMode);
            this.pnTop.Controls.Add(this.lbKind);
            this.pnTop.Controls.Add(this.cbAccessKind);
            this.pnTop.Controls.Add(this.tbTable);
            this.pnTop.Controls.Add(this.tbSchema);
            this.pnTop.Controls.Add(this.label7);
            this.pnTop.Controls.Add(this.label1);
            this.pnTop.Controls.Add(this.chkUpdateSchema);
            this.pnTop.Controls.Add(this.chkDeleteOrphans);
            this.pnTop.Size = new System.Drawing.Size(571, 193);
            this.pnTop.TabIndex = 0;
            this.pnTop.Controls.SetChildIndex(this.chkDeleteOrphans, 0);
            this.pnTop.Controls.SetChildIndex(this.chkUpdateSchema, 0);
            this.pnTop.Controls.SetChildIndex(this.lbName, 0);
            this.pnTop.Controls.SetChildIndex(this.lbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.cbInheritance, 0);
            this.pnTop.Controls.SetChildIndex(this.label1, 0);
            this.pnTop.Controls.SetChildIndex(this.label7, 0);
            this.pnTop.Controls.SetChildIndex(this.tbSchema, 0);
            this.pnTop.Controls.SetChildIndex(this.tbTable, 0);
            this.pnTop.Controls.SetChildIndex(this.tbName, 0);
            this.pnTop.Controls.SetChildIndex(this.cbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.lbAccess, 0);
            this.pnTop.Controls.SetChildIndex(this.cbAccessKind, 0);
            this.pnTop.Controls.SetChildIndex(this.lbKind, 0);
            this.pnTop.Controls.SetChildIndex(this.cbConcurrencyMode, 0);
            this.pnTop.Controls.SetChildIndex(this.lbConcurrencyMode, 0);
            this.pnTop.Controls.SetChildIndex(this.cbCacheStrategy, 0);
            this.pnTop.Controls.SetChildIndex(this.lbCacheStrategy, 0);
            this.pnTop.Controls.SetChildIndex(this.chkCascadeDelete, 0);
            // 
            // lbName
            // 
            this.lbName.TabIndex = 0;
            // 
            // lbProperty
            // 
            this.lbProperty.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "&Table:";
            // 
            // tbTable
            // 
            this.tbTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTable.Location = new System.Drawing.Point(82, 36);
            this.tbTable.Name = "tbTable";
            this.tbTable.Size = new System.Drawing.Size(194, 21);
            this.tbTable.TabIndex = 3;
            this.tbTable.Enter += new System.EventHandler(this.tbTable_Enter);
            this.tbTable.Leave += new System.EventHandler(this.tbTable_Leave);
            // 
            // chkDeleteOrphans
            // 
            this.chkDeleteOrphans.AutoSize = true;
            this.chkDeleteOrphans.Location = new System.Drawing.Point(82, 165);
            this.chkDeleteOrphans.Name = "chkDeleteOrphans";
            this.chkDeleteOrphans.Size = new System.Drawing.Size(101, 17);
            this.chkDeleteOrphans.TabIndex = 10;
            this.chkDeleteOrphans.Text = "Delete &Orphans";
            this.chkDeleteOrphans.UseVisualStyleBackColor = true;
            // 
            // chkUpdateSchema
            // 
            this.chkUpdateSchema.AutoSize = true;
            this.chkUpdateSchema.Location = new System.Drawing.Point(82, 142);
            this.chkUpdateSchema.Name = "chkUpdateSchema";
            this.chkUpdateSchema.Size = new System.Drawing.Size(101, 17);
            this.chkUpdateSchema.TabIndex = 9;
            this.chkUpdateSchema.Text = "&Update Schema";
            this.chkUpdateSchema.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 66);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(48, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "&Schema:";
            // 
            // tbSchema
            // 
            this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSchema.Location = new System.Drawing.Point(82, 63);
            this.tbSchema.Name = "tbSchema";
            this.tbSchema.Size = new System.Drawing.Size(194, 21);
            this.tbSchema.TabIndex = 5;
            // 
            // cbAccessKind
            // 
            this.cbAccessKind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAccessKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccessKind.FormattingEnabled = true;
            this.cbAccessKind.Location = new System.Drawing.Point(82, 90);
            this.cbAccessKind.Name = "cbAccessKind";
            this.cbAccessKind.Size = new System.Drawing.Size(194, 21);
            this.cbAccessKind.TabIndex = 7;
            // 
            // lbKind
            // 
            this.lbKind.AutoSize = true;
            this.lbKind.Location = new System.Drawing.Point(9, 93);
            this.lbKind.Name = "lbKind";
            this.lbKind.Size = new System.Drawing.Size(67, 13);
            this.lbKind.TabIndex = 6;
            this.lbKind.Text = "Access &Kind:";
            // 
            // lbConcurrencyMode
            // 
            this.lbConcurrencyMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbConcurrencyMode.AutoSize = true;
            this.lbConcurrencyMode.Location = new System.Drawing.Point(297, 93);
            this.lbConcurrencyMode.Name = "lbConcurrencyMode";
            this.lbConcurrencyMode.Size = new System.Drawing.Size(101, 13);
            this.lbConcurrencyMode.TabIndex = 17;
            this.lbConcurrencyMode.Text = "Co&ncurrency Mode:";
            // 
            // cbConcurrencyMode
            // 
            this.cbConcurrencyMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbConcurrencyMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConcurrencyMode.FormattingEnabled = true;
            this.cbConcurrencyMode.Location = new System.Drawing.Point(412, 90);
            this.cbConcurrencyMode.Name = "cbConcurrencyMode";
            this.cbConcurrencyMode.Size = new System.Drawing.Size(147, 21);
            this.cbConcurrencyMode.TabIndex = 18;
            // 
            // lbCacheStrategy
            // 
            this.lbCacheStrategy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbCacheStrategy.AutoSize = true;
            this.lbCacheStrategy.Location = new System.Drawing.Point(297, 66);
            this.lbCacheStrategy.Name = "lbCacheStrategy";
            this.lbCacheStrategy.Size = new System.Drawing.Size(86, 13);
            this.lbCacheStrategy.TabIndex = 15;
            this.lbCacheStrategy.Text = "&Cache Strategy:";
            // 
            // cbCacheStrategy
            // 
            this.cbCacheStrategy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCacheStrategy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCacheStrategy.FormattingEnabled = true;
            this.cbCacheStrategy.Location = new System.Drawing.Point(412, 63);
            this.cbCacheStrategy.Name = "cbCacheStrategy";
            this.cbCacheStrategy.Size = new System.Drawing.Size(147, 21);
            this.cbCacheStrategy.TabIndex = 16;
            // 
            // chkCascadeDelete
            // 
            this.chkCascadeDelete.AutoSize = true;
            this.chkCascadeDelete.Location = new System.Drawing.Point(82, 119);
            this.chkCascadeDelete.Name = "chkCascadeDelete";
            this.chkCascadeDelete.Size = new System.Drawing.Size(101, 17);
            this.chkCascadeDelete.TabIndex = 8;
            this.chkCascadeDelete.Text = "Cascade &Delete";
            this.chkCascadeDelete.ThreeState = true;
            this.chkCascadeDelete.UseVisualStyleBackColor = true;
            this.chkCascadeDelete.CheckStateChanged += new System.EventHandler(this.chkCascadeDelete_CheckStateChanged);
            // 
            // DataAccessClassFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.HelpKeyword = HelpKeywords.DataAccess_ClassFrame;
            this.Name = "DataAccessClassFrame";
            this.Size = new System.Drawing.Size(571, 440);
            ((System.ComponentModel.ISupportInitialize)(this.srcClass)).EndInit();
            this.pnTop.ResumeLayout(false);
            this.pnTop.PerformLayout();
            this.pnProperties.ResumeLayout(false);
            this.pnProperties.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
    }
}
