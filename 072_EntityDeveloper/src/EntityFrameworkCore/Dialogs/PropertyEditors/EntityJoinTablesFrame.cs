/*
 * Dialog frame that edits the join tables of one EntityClass. Assigning Class loads
 * Class.JoinTables into a list box. Selecting an entry binds it to a property grid and to a
 * key-column mapping grid. Add, Remove, Up and Down change Class.JoinTables and the list box items
 * in the same way, so both keep one order and the same indexes. AcceptChanges rejects the edit
 * when two join tables share a Name. Class must be set before the buttons or the list are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs.PropertyEditors
{
  public class EntityJoinTablesFrame : EntityDeveloper.EditorDialogs.BaseDialogFrame
  {
    private EntityClass _class;
    private EntityColumnMappingGrid propGrid;
    private System.ComponentModel.IContainer components = null;
    private Label label1;
    private SplitContainer splitContainer1;
    private Button btDown;
    private Button btUp;
    private Button btRemove;
    private Button btAdd;
    private ListBox lbJoinTables;
    private PropertyGrid critGrid;
    private Label label2;
    private SplitContainer splitContainer2;
    private Label label3;
    private FixedPanel panGrid;

    public EntityJoinTablesFrame()
      : base("Join Tables Editor")
    {
      this.InitializeComponent();
      this.btUp.Image = EntityDeveloper.Properties.Resources.ArrowUp;
      this.btDown.Image = EntityDeveloper.Properties.Resources.ArrowDown;

      // The mapping grid is created in code after InitializeComponent, because its parent panel
      // must already exist.
      propGrid = new EntityColumnMappingGrid();
      propGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      propGrid.Dock = DockStyle.Fill;
      propGrid.Parent = this.panGrid;

      this.HelpKeyword = HelpKeywords.EntityFxJoinTablesEditor;
    }

    public EntityClass Class
    {
      get { return this._class; }
      set
      {
        // Assigning the same class again does nothing. A different class loads its join tables
        // into the list.
        if (this._class != value)
        {
          this._class = value;
          this.InitControlsValues();
        }
      }
    }

    protected void InitControlsValues()
    {
      this.lbJoinTables.Items.AddRange(this.Class.JoinTables.ToArray());
      // Selecting index 0 raises SelectedIndexChanged, which binds both grids. An empty list
      // raises no selection event, so the mapping grid is cleared here and the buttons are updated
      // directly.
      if (this.lbJoinTables.Items.Count > 0)
        this.lbJoinTables.SelectedIndex = 0;
      else
        this.propGrid.DataSource = null;
      this.UpdateButtons();
    }

    public override void AcceptChanges()
    {
      // Duplicates are found by grouping on Name with ordinary string equality. For example, two
      // tables named "Orders" form a group of 2, and an exception is thrown.
      base.AcceptChanges();
      // Check of table names
      var joinTable = this.Class.JoinTables.GroupBy(jt => jt.Name).FirstOrDefault(c => c.Count() > 1);
      if (joinTable != null)
      {
        throw new EDApplicationException("Table names should be different");
      }
    }

    private void lbJoinTables_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Both grids and the button states follow the current selection. No selection gives null
      // sources.
      this.critGrid.SelectedObject = this.lbJoinTables.SelectedItem;
      EntityJoinTable joinTable = (EntityJoinTable)this.lbJoinTables.SelectedItem;
      this.propGrid.DataSource = joinTable;
      this.UpdateButtons();
    }

    private void btAdd_Click(object sender, EventArgs e)
    {
      // Finds the smallest n, starting at 1, such that no join table's Table equals "Table"+n,
      // ignoring case. If "Table1" and "table2" exist, the new table gets "Table3".
      int index = 1;
      while (this.Class.JoinTables.FirstOrDefault(jt => string.Equals(jt.Table, "Table" + index, StringComparison.CurrentCultureIgnoreCase)) != null)
          index++;
      EntityJoinTable attribute = new EntityJoinTable(this.Class);
      attribute.Table = "Table" + index;
      this.Class.JoinTables.Add(attribute);
      this.lbJoinTables.Items.Add(attribute);
      // Selecting the new item raises the selection handler, which binds the grids and updates the
      // buttons.
      this.lbJoinTables.SelectedItem = attribute;
    }

    private void btRemove_Click(object sender, EventArgs e)
    {
      EntityJoinTable attribute = (EntityJoinTable)this.lbJoinTables.SelectedItem;
      if (attribute != null)
      {
        this.Class.JoinTables.Remove(attribute);
        // The index is read before RemoveAt. The item that slides into that slot is then selected,
        // or the previous one if the last item was removed. For example, removing index 2 of 3
        // items selects index 1.
        int idx = this.lbJoinTables.SelectedIndex;
        this.lbJoinTables.Items.RemoveAt(idx);
        if (this.lbJoinTables.Items.Count > 0)
        {
          if (idx < this.lbJoinTables.Items.Count)
            this.lbJoinTables.SelectedIndex = idx;
          else
            this.lbJoinTables.SelectedIndex = idx - 1;
        }
      }
    }
    
    private void UpdateButtons()
    {
      // Up is enabled for every entry but the first, and Down for every entry but the last. With 3
      // items and index 2 selected, Down is disabled.
      this.btRemove.Enabled = this.lbJoinTables.SelectedItem != null;
      int index = this.lbJoinTables.SelectedIndex;
      this.btUp.Enabled = index > 0;
      this.btDown.Enabled = index >= 0 && index < this.lbJoinTables.Items.Count - 1;
    }

    private void btUp_Click(object sender, EventArgs e)
    {
      int index = this.lbJoinTables.SelectedIndex;
      if (index > 0)
      {
        // The item is taken before removal. The model list and the list box are moved identically,
        // which relies on both having the same order.
        EntityJoinTable attr = (EntityJoinTable)this.lbJoinTables.SelectedItem;
        this.Class.JoinTables.RemoveAt(index);
        this.Class.JoinTables.Insert(index - 1, attr);
        this.lbJoinTables.Items.RemoveAt(index);
        this.lbJoinTables.Items.Insert(index - 1, attr);
        this.lbJoinTables.SelectedIndex = index - 1;
      }
    }

    private void btDown_Click(object sender, EventArgs e)
    {
      int index = this.lbJoinTables.SelectedIndex;
      if (index >= 0 && index < this.lbJoinTables.Items.Count - 1)
      {
        EntityJoinTable attr = (EntityJoinTable)this.lbJoinTables.SelectedItem;
        this.Class.JoinTables.RemoveAt(index);
        this.Class.JoinTables.Insert(index + 1, attr);
        this.lbJoinTables.Items.RemoveAt(index);
        this.lbJoinTables.Items.Insert(index + 1, attr);
        this.lbJoinTables.SelectedIndex = index + 1;
      }
    }

      private void critGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
      {
          // Clearing DisplayMember and setting it again makes the list box re-read Name, so a
          // renamed table shows its new name.
          this.lbJoinTables.DisplayMember = "";
          this.lbJoinTables.DisplayMember = "Name";
      }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// The top splitter holds the list with its buttons next to the property grid. The bottom part
    /// holds the key-column panel.
    /// </summary>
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
      this.critGrid = new PropertyGrid();
      this.label3 = new Label();
      this.panGrid = new FixedPanel();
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
      this.label1.Location = new System.Drawing.Point(9, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Join Tables:";
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = Orientation.Horizontal;
      this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
      this.splitContainer1.Panel2.Controls.Add(this.label3);
      this.splitContainer1.Panel2.Controls.Add(this.panGrid);
      this.splitContainer1.Size = new System.Drawing.Size(594, 440);
      this.splitContainer1.SplitterDistance = 316;
      this.splitContainer1.TabIndex = 1;
      // 
      // splitContainer2
      // 
      this.splitContainer2.Dock = DockStyle.Fill;
      this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitContainer2.Location = new System.Drawing.Point(0, 0);
      this.splitContainer2.Name = "splitContainer2";
      this.splitContainer2.Panel1.Controls.Add(this.btDown);
      this.splitContainer2.Panel1.Controls.Add(this.btRemove);
      this.splitContainer2.Panel1.Controls.Add(this.label1);
      this.splitContainer2.Panel1.Controls.Add(this.btAdd);
      this.splitContainer2.Panel1.Controls.Add(this.btUp);
      this.splitContainer2.Panel1.Controls.Add(this.lbJoinTables);
      this.splitContainer2.Panel1MinSize = 220;
      this.splitContainer2.Panel2.Controls.Add(this.label2);
      this.splitContainer2.Panel2.Controls.Add(this.critGrid);
      this.splitContainer2.Size = new System.Drawing.Size(594, 316);
      this.splitContainer2.SplitterDistance = 220;
      this.splitContainer2.TabIndex = 2;
      // 
      // btDown
      // 
      this.btDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btDown.Location = new System.Drawing.Point(189, 57);
      this.btDown.Name = "btDown";
      this.btDown.Size = new System.Drawing.Size(23, 23);
      this.btDown.TabIndex = 5;
      this.btDown.UseVisualStyleBackColor = true;
      this.btDown.Click += new EventHandler(this.btDown_Click);
      // 
      // btRemove
      // 
      this.btRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btRemove.Location = new System.Drawing.Point(108, 287);
      this.btRemove.Name = "btRemove";
      this.btRemove.Size = new System.Drawing.Size(75, 23);
      this.btRemove.TabIndex = 3;
      this.btRemove.Text = "Remove";
      this.btRemove.UseVisualStyleBackColor = true;
      this.btRemove.Click += new EventHandler(this.btRemove_Click);
      // 
      // btAdd
      // 
      this.btAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.btAdd.Location = new System.Drawing.Point(12, 287);
      this.btAdd.Name = "btAdd";
      this.btAdd.Size = new System.Drawing.Size(75, 23);
      this.btAdd.TabIndex = 2;
      this.btAdd.Text = "Add";
      this.btAdd.UseVisualStyleBackColor = true;
      this.btAdd.Click += new EventHandler(this.btAdd_Click);
      // 
      // btUp
      // 
      this.btUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btUp.Location = new System.Drawing.Point(189, 28);
      this.btUp.Name = "btUp";
      this.btUp.Size = new System.Drawing.Size(23, 23);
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
      this.lbJoinTables.Location = new System.Drawing.Point(12, 26);
      this.lbJoinTables.Name = "lbJoinTables";
      this.lbJoinTables.Size = new System.Drawing.Size(171, 253);
      this.lbJoinTables.TabIndex = 1;
      this.lbJoinTables.SelectedIndexChanged += new EventHandler(this.lbJoinTables_SelectedIndexChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(3, 7);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(60, 13);
      this.label2.TabIndex = 0;
      this.label2.Text = "Properties:";
      // 
      // critGrid
      // 
      this.critGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.critGrid.Location = new System.Drawing.Point(6, 26);
      this.critGrid.Name = "propertyGrid";
      this.critGrid.Size = new System.Drawing.Size(352, 284);
      this.critGrid.TabIndex = 1;
      this.critGrid.ToolbarVisible = false;
      this.critGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.critGrid_PropertyValueChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(9, 5);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(72, 13);
      this.label3.TabIndex = 1;
      this.label3.Text = "Key Columns:";
      // 
      // panGrid
      // 
      this.panGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.panGrid.Location = new System.Drawing.Point(12, 24);
      this.panGrid.Name = "panel1";
      this.panGrid.Size = new System.Drawing.Size(570, 87);
      this.panGrid.TabIndex = 0;
      // 
      // EntityJoinTablesFrame
      // 
      this.Controls.Add(this.splitContainer1);
      this.Name = "EntityJoinTablesFrame";
      this.Size = new System.Drawing.Size(594, 440);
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
  }
 
}
