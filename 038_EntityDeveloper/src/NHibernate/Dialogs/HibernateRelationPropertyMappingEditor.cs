using DevExpress.XtraTreeList;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System;

namespace EntityDeveloper.NHibernate.Dialogs {
	/// <summary>
	/// Provides an interface for editing the mapping of a navigation property
	/// </summary>
	internal partial class HibernateRelationPropertyMappingEditor : BaseDialogFrame
	{
		private HibernateRelationProperty torelation;
		private HibernateColumnMappingGrid grid;
		private HibernateClass model;
		
		private PropertyMappingKey key;
		private HibernateRelationPropertyMappingValue mapping;
		private HibernateRelationPropertyMappingObject value;
		private ColumnMappingState state;

		public HibernateRelationPropertyMappingObject GetMappingObject() {
			return this.value;
		}

		private void SetMappingObject(HibernateRelationPropertyMappingObject value) {
			this.value = value;
		}

		public ColumnMappingState GetMappingState() {
			return this.state;
		}

		private void SetMappingState(ColumnMappingState value) {
			this.state = value;
		}

		public HibernateRelationPropertyMappingEditor(RelationPropertyRow row)
			: base("Navigation Property Mapping Editor") {
			InitializeComponent();
            // mapping is null when no specific source exists for this key. In that case a
            // one-to-one pair starts from a new object seeded with the association's Table and
            // Schema, and every other pair falls back to GetSource.
            mapping = ((HibernateRelationProperty)row.GetRelationProperty()).RelationPropertyMapping.SpecificSource[row.GetMappingKey()];
            if (row.GetRelationProperty().Multiplicity == Multiplicity.One
                && row.GetRelationProperty().OppositeRelationProperty.Multiplicity == Multiplicity.One)
            {
                if (mapping == null)
                    SetMappingObject(new HibernateRelationPropertyMappingObject()
                    {
                        Table = ((HibernateAssociation)row.GetRelationProperty().Association).Table,
                        Schema = ((HibernateAssociation)row.GetRelationProperty().Association).Schema
                    });
                else
                    SetMappingObject(mapping.Mapping);
            }
            else
                if (mapping != null)
                    SetMappingObject(mapping.Mapping);
                else
                    SetMappingObject(((HibernateRelationProperty)row.GetRelationProperty()).RelationPropertyMapping.GetSource(row.GetMappingKey()));
			model = (HibernateClass)row.GetMappedClass();
			key = new PropertyMappingKey(row.GetMappingKey().PropertyPath, row.GetRelationProperty());
			// torelation is the opposite end, so torelation.OppositeRelationProperty is the row's
			// own relation property again.
			torelation = (HibernateRelationProperty)row.GetRelationProperty().OppositeRelationProperty;
		} // HibernateRelationPropertyMappingEditor

		/// <summary>
		/// The order matters. MappingState is written to an existing mapping before
		/// ValidateSelection runs, so it stays changed when validation throws. Table and Schema are
		/// only touched after validation passes.
		/// </summary>
		public override void AcceptChanges() {
			// Index 0 is "Custom mapping" and 1 is "No mapping", as listed in InitializeComponent.
			// Reordering those items inverts this test and the one in cbMode_SelectedIndexChanged.
			SetMappingState(cbMappingMode.SelectedIndex == 0 ? ColumnMappingState.OwnMapping : ColumnMappingState.NoMapping);
            if(mapping != null)
                mapping.MappingState = GetMappingState();
			ValidateSelection();

			if (torelation.Multiplicity == Multiplicity.One 
                && torelation.OppositeRelationProperty.Multiplicity == Multiplicity.One)
            {
                // JoinTable returns "" while the placeholder is shown, so an untouched box stores
                // "" and not the composed name the placeholder displays.
                GetMappingObject().Table = JoinTable;
                GetMappingObject().Schema = tbSchema.Text;
            } else
            {
                // Only a one-to-one pair keeps a table and schema. For any other multiplicity both
                // are cleared to null.
                GetMappingObject().Table = null;
                GetMappingObject().Schema = null;
            }
		} // AcceptChanges

        private void cbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
			SetMappingState(cbMappingMode.SelectedIndex == 0 ? ColumnMappingState.OwnMapping : ColumnMappingState.NoMapping);
            UpdateControlStates();
        }

		private void HibernateRelationPropertyMappingFrame_Load(object sender, System.EventArgs e) {
            // Setting SelectedIndex raises cbMode_SelectedIndexChanged, which runs
            // UpdateControlStates before the grid exists. UpdateGrig tolerates that because it
            // checks for a null grid.
            if (mapping != null && mapping.MappingState == ColumnMappingState.NoMapping)
                cbMappingMode.SelectedIndex = 1;
            else
			    cbMappingMode.SelectedIndex = 0;
			rbPrimaryKey.Text = string.Format("Primary key of {0}", model.Name);
			rbProperty.Text = string.Format("Unique property of {0}", model.Name);
			cbProperty.Items.Clear();
			// Candidates for the unique reference exclude primary keys, version properties and
			// properties whose Type is torelation's RelationClass.
			foreach (HibernateProperty p in model.AllProperties)
				if (!p.PrimaryKey
                    && !p.Version
                    && p.Type != torelation.RelationClass)
					cbProperty.Items.Add(p);
			if (GetMappingObject() != null && GetMappingObject().PropertyRef != null) {
				rbProperty.Checked = true;
				cbProperty.SelectedItem = GetMappingObject().PropertyRef;
			} else
				rbPrimaryKey.Checked = true;
            if (GetMappingObject() != null)
            {
                // An empty or null Table switches the box to the italic placeholder instead of
                // showing an empty name.
                JoinTable = GetMappingObject().Table;
                tbSchema.Text = GetMappingObject().Schema;
            }
            grid = new HibernateColumnMappingGrid();
            grid.Dock = DockStyle.Fill;
			// The grid works on the same mapping object the checkboxes and combo edit. That is why
			// their handlers only call UpdateGrig to show the change.
			grid.DataSource = new RelationPropertyRoot(grid, model, torelation, key, GetMappingObject());
			pnGrid.Controls.Add(grid);
            pnJoinTable.Visible = torelation.Multiplicity == Multiplicity.One 
                && torelation.OppositeRelationProperty.Multiplicity == Multiplicity.One;
            // Called directly so pnColumns fills the client area below its top. For example, a
            // client height of 350 with the top at 230 gives 120.
            HibernateColumnMappingGrid_Resize(null, null);
			UpdateControlStates();
			this.cbConstrained.Checked = GetMappingObject().Constrained;
			// Called by hand because setting Checked to the value it already has raises no
			// CheckedChanged. Without the call, cbSeparateFK would keep its designer state for a
			// non-constrained mapping.
			cbConstrained_CheckedChanged(null, null);
		} // HibernateRelationPropertyMappingFrame_Load
        
        private void UpdateGrig()
        {
            if (grid != null)
                grid.RefreshDataSource();
        }

		public void UpdateControlStates () {
			HibernateRelationProperty from = (HibernateRelationProperty)torelation.OppositeRelationProperty;
            pnConstrained.Visible = torelation.Multiplicity == Multiplicity.One 
                && from.Multiplicity == Multiplicity.One;
			// Reads the mapping object without a check, so it must be non-null whenever this runs,
			// including from Load and cbMode_SelectedIndexChanged.
			cbConstrained.Checked = GetMappingObject().Constrained;
            // FK
			pnForeignKey.Visible = from.Multiplicity == Multiplicity.One;

            // The height is the lowest bottom edge among visible children, and hidden ones count
            // as 0. With visible bottoms of 35, 85 and 185 the height becomes 185. Controls always
            // holds the five panels, so Max never sees an empty sequence.
            Height = Controls.Cast<Control>().Max(c => c.Visible ? c.Bottom : 0);

			// No mapping only disables the panels. Their values and the mapping object stay as
			// they are.
			if (GetMappingState() == ColumnMappingState.NoMapping) {
				pnForeignKey.Enabled = false;
				pnTop.Enabled = false;
				pnConstrained.Enabled = false;
				pnGrid.Enabled = false;
				pnJoinTable.Enabled = false;
			} else {
				pnForeignKey.Enabled = true;
				pnTop.Enabled = true;
				pnConstrained.Enabled = true;
				pnGrid.Enabled = true;
				pnJoinTable.Enabled = true;
			}
		} // UpdateControlStates

		private void cbConstrained_CheckedChanged(object sender, EventArgs e) {
			bool constrained = cbConstrained.Checked;
			// The comparison keeps a re-assignment of the same value from refreshing the grid.
			if (constrained != GetMappingObject().Constrained) {
				GetMappingObject().Constrained = constrained;
				UpdateGrig();
			}
			if (GetMappingObject().Constrained) {
				cbSeparateFK.Enabled = true;
				cbSeparateFK.Checked = GetMappingObject().SeparateFK;
			} else {
				// Unchecking Constrained also unchecks cbSeparateFK. That raises
				// cbSeparateFK_CheckedChanged, which clears SeparateFK on the mapping object too.
				cbSeparateFK.Enabled = false;
				cbSeparateFK.Checked = false;
			}
		} // cbConstrained_CheckedChanged

		private void IsUniqueProperty_CheckedChanged(object sender, EventArgs e) {
			cbProperty.Enabled = rbProperty.Checked;
			// Choosing Primary Key sets the index to -1. This raises
			// PrimaryKeyProperty_SelectedIndexChanged, which sets PropertyRef to null.
			if (!cbProperty.Enabled) cbProperty.SelectedIndex = -1;
		} // IsUniqueProperty_CheckedChanged

		private void PrimaryKeyProperty_SelectedIndexChanged(object sender, EventArgs e) {
			HibernateProperty property = (HibernateProperty)cbProperty.SelectedItem;
			if (property != GetMappingObject().PropertyRef) {
				GetMappingObject().PropertyRef = property;
				UpdateGrig();
			}
		} // PrimaryKeyProperty_SelectedIndexChanged

		private void cbSeparateFK_CheckedChanged(object sender, EventArgs e) {
			bool separatefk= cbSeparateFK.Checked;
			if (separatefk != GetMappingObject().SeparateFK) {
				GetMappingObject().SeparateFK = separatefk;
				UpdateGrig();
			}
		} // cbSeparateFK_CheckedChanged

		public void ValidateSelection() {
            // The rule applies only while the foreign key panel is visible. Focus moves to the
            // combo before the exception, so the caller reports the message with the field
            // focused.
            if (pnForeignKey.Visible && rbProperty.Checked && cbProperty.SelectedItem == null) {
				cbProperty.Focus();
				throw new EDApplicationException("Property is not selected");
			}
		} // ValidateSelection

        #region join table
		private void HibernateColumnMappingGrid_Resize(object sender, System.EventArgs e) {
			pnColumns.Height = ClientSize.Height - pnColumns.Top;
		} // HibernateColumnMappingGrid_Resize

        private string JoinTable
        {
            get
            {
                // The italic font marks the placeholder. While it is italic the getter returns ""
                // whatever text the box shows.
                if (tbTable.Font.Italic)
                    return "";
                else
                    return tbTable.Text;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    UsePlaceholder(true);
                else
                {
                    // This must come before the Text assignment, because leaving placeholder mode
                    // empties the box.
                    UsePlaceholder(false);
                    tbTable.Text = value;
                }
            }
        }

        private void UsePlaceholder(bool usePlaceholder)
        {
            if (usePlaceholder)
            {
                // Guarded by the font style, so repeated calls don't rebuild the font or overwrite
                // the text.
                if (!tbTable.Font.Italic)
                {
                    tbTable.Font = new System.Drawing.Font(tbTable.Font, System.Drawing.FontStyle.Italic);
                    tbTable.ForeColor = System.Drawing.Color.Gray;
                    // The placeholder shows the name the association composes from torelation's
                    // name and its opposite's name.
                    tbTable.Text = ((HibernateAssociation)torelation.Association).ComposeTableName(torelation.Name, torelation.OppositeRelationProperty.Name);
                }
            }
            else
            {
                if (tbTable.Font.Italic)
                {
                    tbTable.Font = new System.Drawing.Font(tbTable.Font, System.Drawing.FontStyle.Regular);
                    tbTable.ForeColor = System.Drawing.SystemColors.WindowText;
                    tbTable.Text = "";
                }
            }
        }

        private void tbTable_Enter(object sender, System.EventArgs e)
        {
            UsePlaceholder(false);
        }
        private void tbTable_Leave(object sender, System.EventArgs e)
        {
            // Leaving the box empty restores the placeholder, and entering it clears the
            // placeholder through tbTable_Enter.
            if (tbTable.Text == "")
                UsePlaceholder(true);
        }
        #endregion


        #region Form's Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        } // Dispose

		private IContainer components = null;
		private Label lbMappingMode;
		private ComboBox cbMappingMode;
		private FixedPanel pnColumns;
		private FixedPanel pnTop;
        private CheckBox cbConstrained;
		private FixedPanel pnConstrained;
		private Label lbForeignKey;
		private FixedPanel pnForeignKey;
        private ComboBox cbProperty;
        private RadioButton rbProperty;
        private RadioButton rbPrimaryKey;
        private CheckBox cbSeparateFK;
        private FixedPanel pnJoinTable;
        private TextBox tbSchema;
        private Label lbSchema;
        private Label lbTable;
        private TextBox tbTable;
        private FixedPanel pnGrid;
        private Label lbMappingsGrid;

		private void InitializeComponent () {
			this.lbMappingMode = new System.Windows.Forms.Label();
			this.cbMappingMode = new System.Windows.Forms.ComboBox();
            this.pnConstrained = new FixedPanel();
			this.pnTop = new FixedPanel();
			this.cbConstrained = new System.Windows.Forms.CheckBox();
			this.pnForeignKey = new FixedPanel();
            this.lbForeignKey = new System.Windows.Forms.Label();
            this.cbProperty = new System.Windows.Forms.ComboBox();
            this.rbProperty = new System.Windows.Forms.RadioButton();
            this.rbPrimaryKey = new System.Windows.Forms.RadioButton();
			this.cbSeparateFK = new System.Windows.Forms.CheckBox();
			this.pnJoinTable = new FixedPanel();
            this.tbSchema = new System.Windows.Forms.TextBox();
            this.lbSchema = new System.Windows.Forms.Label();
            this.lbTable = new System.Windows.Forms.Label();
            this.tbTable = new System.Windows.Forms.TextBox();
            this.pnGrid = new FixedPanel();
            this.pnColumns = new FixedPanel();
            this.lbMappingsGrid = new System.Windows.Forms.Label();
			this.pnJoinTable.SuspendLayout();
			this.pnColumns.SuspendLayout();
			this.pnConstrained.SuspendLayout();
			this.pnTop.SuspendLayout();
			this.pnForeignKey.SuspendLayout();
			this.SuspendLayout();
			//
			// lbMappingMode
			//
			this.lbMappingMode.AutoSize = true;
			this.lbMappingMode.Location = new System.Drawing.Point(10, 10);
			this.lbMappingMode.Name = "lbMappingMode";
			this.lbMappingMode.Size = new System.Drawing.Size(51, 13);
			this.lbMappingMode.TabIndex = 1;
			this.lbMappingMode.Text = "&Mapping:";
			//
			// cbMappingMode
			//
			this.cbMappingMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.cbMappingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMappingMode.FormattingEnabled = true;
			this.cbMappingMode.Items.AddRange(new object[] {
            "Custom mapping",
            "No mapping"});
			this.cbMappingMode.Location = new System.Drawing.Point(70, 10);
			this.cbMappingMode.Name = "cbMappingMode";
			this.cbMappingMode.Size = new System.Drawing.Size(155, 21);
			this.cbMappingMode.TabIndex = 2;
			this.cbMappingMode.SelectedIndexChanged += new System.EventHandler(this.cbMode_SelectedIndexChanged);
			//
			// pnTop
			//
			this.pnTop.Controls.Add(this.lbMappingMode);
			this.pnTop.Controls.Add(this.cbMappingMode);
			this.pnTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnTop.Name = "pnTop";
			this.pnTop.Size = new System.Drawing.Size(280, 35);
			this.pnTop.TabIndex = 0;
			//
			// pnConstrained
			//
			this.pnConstrained.Controls.Add(this.cbConstrained);
            this.pnConstrained.Controls.Add(this.cbSeparateFK);
			this.pnConstrained.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnConstrained.Name = "pnConstrained";
            this.pnConstrained.Size = new System.Drawing.Size(280, 50);
            this.pnConstrained.TabIndex = 1;
			//
			// cbConstrained
			//
			this.cbConstrained.AutoSize = true;
			this.cbConstrained.Location = new System.Drawing.Point(10, 10);
			this.cbConstrained.Name = "cbConstrained";
			this.cbConstrained.Size = new System.Drawing.Size(82, 17);
			this.cbConstrained.TabIndex = 0;
			this.cbConstrained.Text = "Constrained";
			this.cbConstrained.UseVisualStyleBackColor = true;
			this.cbConstrained.CheckedChanged += new System.EventHandler(this.cbConstrained_CheckedChanged);
			//
			// cbSeparateFK
			//
			this.cbSeparateFK.AutoSize = true;
			this.cbSeparateFK.Location = new System.Drawing.Point(30, 30);
			this.cbSeparateFK.Name = "cbSeparateFK";
			this.cbSeparateFK.Size = new System.Drawing.Size(128, 17);
			this.cbSeparateFK.TabIndex = 1;
			this.cbSeparateFK.Text = "Separate Foreign Key";
			this.cbSeparateFK.UseVisualStyleBackColor = true;
			this.cbSeparateFK.CheckedChanged += new System.EventHandler(this.cbSeparateFK_CheckedChanged);
			//
			// pnForeignKey
			//
            this.pnForeignKey.Controls.Add(this.lbForeignKey);
            this.pnForeignKey.Controls.Add(this.cbProperty);
            this.pnForeignKey.Controls.Add(this.rbProperty);
            this.pnForeignKey.Controls.Add(this.rbPrimaryKey);
            this.pnForeignKey.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnForeignKey.Name = "pnForeignKey";
            this.pnForeignKey.Size = new System.Drawing.Size(280, 100);
            this.pnForeignKey.TabIndex = 2;
            //
            // lbForeignKey
            //
            this.lbForeignKey.AutoSize = true;
            this.lbForeignKey.Location = new System.Drawing.Point(10, 10);
            this.lbForeignKey.Name = "lbForeignKey";
            this.lbForeignKey.Size = new System.Drawing.Size(118, 13);
            this.lbForeignKey.TabIndex = 24;
            this.lbForeignKey.Text = "Foreign key references:";
            //
            // cbProperty
            //
            this.cbProperty.DisplayMember = "Name";
            this.cbProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProperty.Enabled = false;
            this.cbProperty.FormattingEnabled = true;
            this.cbProperty.Location = new System.Drawing.Point(25, 72);
            this.cbProperty.Name = "cbProperty";
            this.cbProperty.Size = new System.Drawing.Size(200, 21);
            this.cbProperty.TabIndex = 23;
            this.cbProperty.SelectedIndexChanged += new System.EventHandler(this.PrimaryKeyProperty_SelectedIndexChanged);
            //
            // rbProperty
            //
            this.rbProperty.AutoSize = true;
            this.rbProperty.Location = new System.Drawing.Point(10, 49);
            this.rbProperty.Name = "rbProperty";
            this.rbProperty.Size = new System.Drawing.Size(101, 17);
            this.rbProperty.TabIndex = 22;
            this.rbProperty.Text = "Unique Property";
            this.rbProperty.UseVisualStyleBackColor = true;
            this.rbProperty.CheckedChanged += new System.EventHandler(this.IsUniqueProperty_CheckedChanged);
            //
            // rbPrimaryKey
            //
            this.rbPrimaryKey.AutoSize = true;
            this.rbPrimaryKey.Checked = true;
            this.rbPrimaryKey.Location = new System.Drawing.Point(10, 26);
            this.rbPrimaryKey.Name = "rbPrimaryKey";
            this.rbPrimaryKey.Size = new System.Drawing.Size(80, 17);
            this.rbPrimaryKey.TabIndex = 21;
            this.rbPrimaryKey.TabStop = true;
            this.rbPrimaryKey.Text = "Primary Key";
            this.rbPrimaryKey.UseVisualStyleBackColor = true;
            this.rbPrimaryKey.CheckedChanged += new System.EventHandler(this.IsUniqueProperty_CheckedChanged);
            //
			// pnJoinTable
			//
            this.pnJoinTable.Controls.Add(this.tbSchema);
            this.pnJoinTable.Controls.Add(this.lbSchema);
            this.pnJoinTable.Controls.Add(this.lbTable);
            this.pnJoinTable.Controls.Add(this.tbTable);
			this.pnJoinTable.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnJoinTable.Name = "pnJoinTable";
			this.pnJoinTable.Size = new System.Drawing.Size(600, 45);
			this.pnJoinTable.TabIndex = 3;
			//
			// tbSchema
			//
            this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbSchema.Location = new System.Drawing.Point(400, 10);
			this.tbSchema.Name = "tbSchema";
			this.tbSchema.Size = new System.Drawing.Size(100, 21);
			this.tbSchema.TabIndex = 3;
			//
			// lbSchema
			//
            this.lbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSchema.AutoSize = true;
			this.lbSchema.Location = new System.Drawing.Point(350, 13);
			this.lbSchema.Name = "lbSchema";
			this.lbSchema.Size = new System.Drawing.Size(48, 13);
			this.lbSchema.TabIndex = 2;
			this.lbSchema.Text = "Schema:";
			//
			// lbTable
			//
			this.lbTable.AutoSize = true;
			this.lbTable.Location = new System.Drawing.Point(10, 13);
			this.lbTable.Name = "lbTable";
			this.lbTable.Size = new System.Drawing.Size(59, 13);
			this.lbTable.TabIndex = 0;
			this.lbTable.Text = "Join Table:";
			//
			// tbTable
			//
            this.tbTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
			this.tbTable.Location = new System.Drawing.Point(75, 10);
			this.tbTable.Name = "tbTable";
			this.tbTable.Size = new System.Drawing.Size(250, 21);
			this.tbTable.TabIndex = 1;
            this.tbTable.Enter += new System.EventHandler(this.tbTable_Enter);
            this.tbTable.Leave += new System.EventHandler(this.tbTable_Leave);
			//
			// pnColumns
			//
			this.pnColumns.Controls.Add(this.pnGrid);
			this.pnColumns.Controls.Add(this.lbMappingsGrid);
			this.pnColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnColumns.Name = "pnColumns";
			this.pnColumns.Size = new System.Drawing.Size(600, 193);
			this.pnColumns.TabIndex = 4;
			//
			// pnGrid
			//
			this.pnGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			 | System.Windows.Forms.AnchorStyles.Left)
			 | System.Windows.Forms.AnchorStyles.Right)));
			this.pnGrid.Location = new System.Drawing.Point(12, 19);
			this.pnGrid.Name = "pnGrid";
			this.pnGrid.Size = new System.Drawing.Size(579, 162);
			this.pnGrid.TabIndex = 1;
			//
			// lbMappingsGrid
			//
			this.lbMappingsGrid.AutoSize = true;
			this.lbMappingsGrid.Location = new System.Drawing.Point(9, 3);
			this.lbMappingsGrid.Name = "lbMappingsGrid";
			this.lbMappingsGrid.Size = new System.Drawing.Size(94, 13);
			this.lbMappingsGrid.TabIndex = 0;
			this.lbMappingsGrid.Text = "Columns mapping:";
			//
			// HibernateRelationPropertyMappingEditor
			//
			this.Controls.Add(this.pnColumns);
            this.Controls.Add(this.pnJoinTable);
			this.Controls.Add(this.pnForeignKey);
			this.Controls.Add(this.pnConstrained);
			this.Controls.Add(this.pnTop);
			this.Name = "HibernateRelationPropertyMappingFrame";
			this.Size = new System.Drawing.Size(500, 350);
			this.MinimumSize = new System.Drawing.Size(500, 350);
			this.Load += new System.EventHandler(this.HibernateRelationPropertyMappingFrame_Load);
			this.pnColumns.ResumeLayout(false);
			this.pnColumns.PerformLayout();
            this.pnJoinTable.ResumeLayout(false);
            this.pnJoinTable.PerformLayout();
			this.pnConstrained.ResumeLayout(false);
			this.pnConstrained.PerformLayout();
			this.pnTop.ResumeLayout(false);
			this.pnForeignKey.ResumeLayout(false);
			this.pnForeignKey.PerformLayout();
			this.ResumeLayout(false);
        } // InitializeComponent
        #endregion
	} // HibernateRelationPropertyMappingEditor
} // EntityDeveloper.NHibernate.Dialogs
