/*
 * Edits the ordered join tables of a data access class. A list box holds the same objects as
 * Class.JoinTables, and the selected table is shown both in a property grid and in a column
 * mapping grid. The Add, Remove, Up and Down buttons change the class collection and the list box
 * at the same index, so the two stay aligned position for position. Changes of selection rebind
 * both grids and update which buttons are enabled. Setting Class fills the list, and AcceptChanges
 * rejects duplicate table names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.DataAccess.Dialogs.PropertyEditors
{
    public class DataAccessJoinTablesFrame : BaseDialogFrame
    {
        public DataAccessJoinTablesFrame() : base("Join Tables Editor")
        {
            InitializeComponent();
            this.btUp.Image = Properties.Resources.ArrowUp;
            this.btDown.Image = Properties.Resources.ArrowDown;

            // The column mapping grid is created here in code, not in InitializeComponent, and
            // fills panel1 below the list.
            _grid = new DataAccessColumnMappingGrid();
            _grid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            _grid.Dock = DockStyle.Fill;
            _grid.Parent = panel1;
            HelpKeyword = HelpKeywords.DataAccessPropertyEditorJoinTables;
        }

        private DataAccessClass _class;
        private DataAccessColumnMappingGrid _grid;

        public DataAccessClass Class
        {
            get { return _class; }
            set
            {
                // Assigning the same class again does not reload the list.
                if (_class != value)
                {
                    _class = value;
                    InitControlsValues();
                }
            }
        }

        protected void InitControlsValues()
        {
            // The list items are the model's own join table objects, so edits made in either grid
            // change the class directly. Selecting index 0 raises SelectedIndexChanged, which
            // binds the grids.
            lbJoinTables.Items.AddRange(Class.JoinTables.ToArray());
            if (lbJoinTables.Items.Count > 0)
            {
                lbJoinTables.SelectedIndex = 0;
            }
            else
            {
                _grid.DataSource = null;
            }
            // This explicit call is needed for an empty list, where no selection event is raised
            // to update the buttons.
            UpdateButtons();
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            // Names are grouped with the default string equality, so "Orders" and "orders" do not
            // count as duplicates. The first group with more than one member is enough to reject
            // the edit.
            var firstDupp = Class.JoinTables.GroupBy(t => t.Name).FirstOrDefault(t => t.Count() > 1);
            if (firstDupp != null)
            {
                throw new EDApplicationException("Table names should be different");
            }
        }

        #region Event handlers

        private void lbJoinTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, SelectedItem is null, so the cast yields null and both grids are
            // cleared.
            propertyGrid.SelectedObject = lbJoinTables.SelectedItem;
            var jt = (DataAccessJoinTable)lbJoinTables.SelectedItem;
            _grid.DataSource = jt;
            UpdateButtons();
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            // The loop looks for the smallest free "TableN" name and compares it with Table values
            // regardless of case. For example, if "Table1" and "table2" exist, "Table3" is chosen.
            var jt = new DataAccessJoinTable(Class);
            int count = 1;
            while (true)
            {
                string name = "Table" + count;
                if (Class.JoinTables.FirstOrDefault(t => string.Equals(t.Table, name, StringComparison.CurrentCultureIgnoreCase)) == null)
                {
                    break;
                }
                count++;
            }
            jt.Table = "Table" + count;

            Class.JoinTables.Add(jt);
            lbJoinTables.Items.Add(jt);
            // Selecting the new item raises SelectedIndexChanged, which binds the grids to it and
            // updates the buttons.
            lbJoinTables.SelectedItem = jt;
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            var discriminator = (DataAccessJoinTable)lbJoinTables.SelectedItem;
            if (discriminator != null)
            {
                Class.JoinTables.Remove(discriminator);
                // After removal, the same index is selected again so that the next item takes the
                // removed one's place. If the last item was removed, the previous one is selected
                // instead. For example, removing index 2 of 3 items selects index 1.
                int index = lbJoinTables.SelectedIndex;
                lbJoinTables.Items.RemoveAt(index);
                if (lbJoinTables.Items.Count > 0)
                {
                    if (index < lbJoinTables.Items.Count)
                    {
                        lbJoinTables.SelectedIndex = index;
                    }
                    else
                    {
                        lbJoinTables.SelectedIndex = index - 1;
                    }
                }
            }
        }

        private void UpdateButtons()
        {
            // Up is enabled only when the selection is not first, and Down only when it is not
            // last. For example, with 3 items and index 2 selected, Up is enabled and Down is
            // disabled.
            btRemove.Enabled = lbJoinTables.SelectedItem != null;
            int index = lbJoinTables.SelectedIndex;
            btUp.Enabled = index > 0;
            btDown.Enabled = index >= 0 && index < lbJoinTables.Items.Count - 1;
        }

        private void btUp_Click(object sender, EventArgs e)
        {
            int index = lbJoinTables.SelectedIndex;
            if (index > 0)
            {
                // The item is taken before RemoveAt. The same remove and insert is done on the
                // collection and on the list so that their order matches, and then the moved item
                // is selected again.
                var dis = (DataAccessJoinTable)lbJoinTables.SelectedItem;
                Class.JoinTables.RemoveAt(index);
                Class.JoinTables.Insert(index - 1, dis);
                lbJoinTables.Items.RemoveAt(index);
                lbJoinTables.Items.Insert(index - 1, dis);
                lbJoinTables.SelectedIndex = index - 1;
            }
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            int index = lbJoinTables.SelectedIndex;
            if (index >= 0 && index < lbJoinTables.Items.Count - 1)
            {
                var dis = (DataAccessJoinTable)lbJoinTables.SelectedItem;
                Class.JoinTables.RemoveAt(index);
                Class.JoinTables.Insert(index + 1, dis);
                lbJoinTables.Items.RemoveAt(index);
                lbJoinTables.Items.Insert(index + 1, dis);
                lbJoinTables.SelectedIndex = index + 1;
            }
        }

        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Clearing DisplayMember and setting it again makes the list box re-read Name, so a
            // table renamed in the grid shows its new text.
            lbJoinTables.DisplayMember = "";
            lbJoinTables.DisplayMember = "Name";
        }

        #endregion

        #region Designer

        private IContainer components;
        private Label label1;
        private SplitContainer splitContainer1;
        private Button btDown;
        private Button btUp;
        private Button btRemove;
        private Button btAdd;
        private ListBox lbJoinTables;
        private PropertyGrid propertyGrid;
        private Label label2;
        private SplitContainer splitContainer2;
        private Label label3;
        private FixedPanel panel1;

        /// <summary>
        /// Releases the container of designer components before the base class disposes the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.splitContainer1 = new SplitContainer();
            this.splitContainer2 = new SplitContainer();
            this.btDown = new Button();
            this.btRemove = new Button();
            this.btAdd = new Button();
            this.btUp = new Button();
            this.lbJoinTables = new ListBox();
            this.label2 = new Label();
            this.propertyGrid = new PropertyGrid();
            this.label3 = new Label();
            this.panel1 = new FixedPanel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(64, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Join Tables:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.label3);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new Size(594, 440);
            this.splitContainer1.SplitterDistance = 316;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.btDown);
            this.splitContainer2.Panel1.Controls.Add(this.btRemove);
            this.splitContainer2.Panel1.Controls.Add(this.label1);
            this.splitContainer2.Panel1.Controls.Add(this.btAdd);
            this.splitContainer2.Panel1.Controls.Add(this.btUp);
            this.splitContainer2.Panel1.Controls.Add(this.lbJoinTables);
            this.splitContainer2.Panel1MinSize = 220;
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer2.Size = new Size(594, 316);
            this.splitContainer2.SplitterDistance = 220;
            this.splitContainer2.TabIndex = 2;
            // 
            // btDown
            // 
            this.btDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btDown.Location = new Point(189, 57);
            this.btDown.Name = "btDown";
            this.btDown.Size = new Size(23, 23);
            this.btDown.TabIndex = 5;
            this.btDown.UseVisualStyleBackColor = true;
            this.btDown.Click += new EventHandler(this.btDown_Click);
            // 
            // btRemove
            // 
            this.btRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btRemove.Location = new Point(108, 287);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new Size(75, 23);
            this.btRemove.TabIndex = 3;
            this.btRemove.Text = "Remove";
            this.btRemove.UseVisualStyleBackColor = true;
            this.btRemove.Click += new EventHandler(this.btRemove_Click);
            // 
            // btAdd
            // 
            this.btAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btAdd.Location = new Point(12, 287);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new Size(75, 23);
            this.btAdd.TabIndex = 2;
            this.btAdd.Text = "Add";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new EventHandler(this.btAdd_Click);
            // 
            // btUp
            // 
            this.btUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btUp.Location = new Point(189, 28);
            this.btUp.Name = "btUp";
            this.btUp.Size = new Size(23, 23);
            this.btUp.TabIndex = 4;
            this.btUp.UseVisualStyleBackColor = true;
            this.btUp.Click += new EventHandler(this.btUp_Click);
            // 
            // lbJoinTables
            // 
            this.lbJoinTables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbJoinTables.DisplayMember = "Name";
            this.lbJoinTables.FormattingEnabled = true;
            this.lbJoinTables.IntegralHeight = false;
            this.lbJoinTables.Location = new Point(12, 26);
            this.lbJoinTables.Name = "lbJoinTables";
            this.lbJoinTables.Size = new Size(171, 253);
            this.lbJoinTables.TabIndex = 1;
            this.lbJoinTables.SelectedIndexChanged += new EventHandler(this.lbJoinTables_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new Size(60, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Properties:";
            // 
            // propertyGrid
            // 
            this.propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propertyGrid.Location = new Point(6, 26);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new Size(352, 284);
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(9, 5);
            this.label3.Name = "label3";
            this.label3.Size = new Size(72, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Key Columns:";
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Location = new Point(12, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(570, 87);
            this.panel1.TabIndex = 0;
            // 
            // DataAccessJoinTablesFrame
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "DataAccessJoinTablesFrame";
            this.Size = new Size(594, 440);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
