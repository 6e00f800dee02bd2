/*
 * Edits one association between two relation-property ends inside a dialog frame, changing the
 * association object in place. On Load it picks default classes for empty ends, builds a property
 * frame for each end, and wires their events. It also fills the join-table, schema and component
 * controls and binds a column-mapping grid to the association. Frame events then redo join-table
 * visibility and refresh the grid. The table textbox uses its italic font as the flag for
 * auto-named mode. AcceptChanges reads the frames created in Load, so it must not run before Load;
 * it checks names and the primary key, then writes or clears the join-table settings.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using EntityDeveloper.EditorDialogs;
using System.Linq;

namespace EntityDeveloper.NHibernate.Dialogs {
  public class HibernateAssociationFrame: BaseDialogFrame {

    /// <summary>
    /// The association being edited; the grid, the component combo and AcceptChanges all write
    /// straight into this object.
    /// </summary>
    private HibernateAssociation modifiedAssociation;
    private HibernateRelationPropertyFrame parentPropertiesFrame;
    private HibernateRelationPropertyFrame childPropertiesFrame;
    private HibernateColumnMappingGrid associationColumnsGrid;

    private bool isNewAssociation = false;
    public HibernateAssociation ModifiedAssociation
    {
      get { return modifiedAssociation; }
      set { modifiedAssociation = value; }
    }

    public bool IsNewAssociation
    {
      get { return isNewAssociation; }
      set { isNewAssociation = value; }
    }

    /// <summary>
    /// With large system fonts the frame starts at 600x450 instead of the designer size.
    /// </summary>
    public HibernateAssociationFrame(): base("Association Editor") {
      InitializeComponent();
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      if( StartupInfo.IsLargeFonts() )
        this.Size = new Size(600, 450);
    }

    /// <summary>
    /// Validates both ends and writes the join-table settings; throws EDApplicationException when
    /// the owning class has no primary-key property.
    /// </summary>
    public override void AcceptChanges()
    {
      CheckPropertyFromTextBox(ModifiedAssociation.Parent, "Name", parentPropertiesFrame.tbPropertyName, null);
      CheckPropertyFromTextBox(ModifiedAssociation.Child, "Name", childPropertiesFrame.tbPropertyName, null);

      parentPropertiesFrame.Check();
      childPropertiesFrame.Check();
      // use special convention: parent is "belong to" end, child is "has many/one" end
      // may be conventions are different in some places, so is a little bit difficult to arrange
      // the key columns - pk, fk from primary table to foregn
      // don't change storing parent/child in association
      HibernateRelationProperty Parent = (HibernateRelationProperty)ModifiedAssociation.Parent;
      HibernateRelationProperty Child = (HibernateRelationProperty)ModifiedAssociation.Child;

      // Only the local variables swap, so the association keeps its own parent/child order. For
      // example, with Parent Zero and Child One, Parent afterwards refers to the stored child end,
      // and that class gets the primary-key check.
      if (Child.Multiplicity == Multiplicity.One && (Parent.Multiplicity == Multiplicity.Zero || Child.Constrained))
      {
        HibernateRelationProperty t = Parent;
        Parent = Child;
        Child = t;
      }

      // Complex types skip the primary-key check; only a Class end is tested.
      if (Parent.RelationClass is Class)
        if (((Class)Parent.RelationClass).AllProperties.Any(property => property.PrimaryKey) == false)
          throw new EDApplicationException(string.Format("The class '{0}' should have primary key.", Parent.RelationClass.Name));

      // Check one-to-many/many-to-one
      if( ((ModifiedAssociation.Parent.Multiplicity == Multiplicity.One &&
				   ModifiedAssociation.Child.Multiplicity == Multiplicity.Zero && 
				   ModifiedAssociation.Parent.RelationClass is Class && 
				   ModifiedAssociation.Child.RelationClass is ComplexType ) || 
          (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Zero &&
          ModifiedAssociation.Child.Multiplicity == Multiplicity.One &&
          ModifiedAssociation.Parent.RelationClass is ComplexType &&
          ModifiedAssociation.Child.RelationClass is Class) ||
          // Check many-to-many
          (ModifiedAssociation.Parent.Multiplicity == Multiplicity.Zero &&
          ModifiedAssociation.Child.Multiplicity == Multiplicity.Zero &&
          !(ModifiedAssociation.Parent.RelationClass is ComplexType) && 
          !(ModifiedAssociation.Child.RelationClass is ComplexType))))
      {
        // This branch is taken for a Class one-end against a ComplexType many-end in either order,
        // or for many-to-many without complex types. It tests the stored ends, not the swapped
        // locals. In auto-name mode GetJoinTable gives "" rather than the grey suggested name.
        ModifiedAssociation.Table = GetJoinTable();
        ModifiedAssociation.Schema = tbSchema.Text;
        // The "(None)" entry is the only string item, so choosing it stores null.
        if( cbManyToManyComponent.SelectedItem is string )
          ModifiedAssociation.ManyToManyComponent = null;
        else
          ModifiedAssociation.ManyToManyComponent = (HibernateComplexType)cbManyToManyComponent.SelectedItem;
      }
      else
      {
        // For every other shape, table, schema and component are cleared so no stale join-table
        // data stays.
        ModifiedAssociation.Table = null;
        ModifiedAssociation.Schema = null;
        ModifiedAssociation.ManyToManyComponent = null;
      }
    }

    /// <summary>
    /// The order matters: end classes are filled before the frames are built, and the frames before
    /// SetJoinTable, which reads their name boxes.
    /// </summary>
    private void frmHibernateAssociation_Load(object sender, System.EventArgs e)
    {
      // Defaults: with classes A and B, parent gets A and child gets B. With only A, both get A.
      // With no classes, parent stays null and child gets the first complex type, or null if there
      // is none.
      if ( ModifiedAssociation.Parent.RelationClass == null )
          ModifiedAssociation.Parent.RelationClass = Model.Classes.FirstOrDefault();
      if ( ModifiedAssociation.Child.RelationClass == null )
      {
          if ( Model.Classes.Count > 0 )
            ModifiedAssociation.Child.RelationClass = Model.Classes.Count > 1 ? Model.Classes[1] : Model.Classes.FirstOrDefault();
          else
            ModifiedAssociation.Child.RelationClass = Model.ComplexTypes.FirstOrDefault();
      }

      parentPropertiesFrame = CreateFrameForProperty((HibernateRelationProperty)modifiedAssociation.Parent);
      childPropertiesFrame = CreateFrameForProperty((HibernateRelationProperty)modifiedAssociation.Child);

      pnEnd1.Controls.Add(parentPropertiesFrame);
      pnEnd2.Controls.Add(childPropertiesFrame);

      SetJoinTable( ModifiedAssociation.Table );
      tbSchema.Text = ModifiedAssociation.Schema;

      // "(None)" sits among the complex types as a sentinel; the combo is Sorted, so its position
      // follows the sort.
      cbManyToManyComponent.Items.Clear();
      cbManyToManyComponent.Items.Add("(None)");
      cbManyToManyComponent.Items.AddRange(ModifiedAssociation.Model.ComplexTypes.ToArray());

      if( ModifiedAssociation.ManyToManyComponent == null )
        cbManyToManyComponent.SelectedItem = "(None)";
      else
        cbManyToManyComponent.SelectedItem = ModifiedAssociation.ManyToManyComponent;

      // The grid's data source is the association itself; mapping and component changes call
      // RefreshDataSource to show new columns.
      associationColumnsGrid = new HibernateColumnMappingGrid();
      associationColumnsGrid.Dock = DockStyle.Fill;
      associationColumnsGrid.DataSource = modifiedAssociation;
      pnGrid.Controls.Add(associationColumnsGrid);

      // A null frame suffices because the handler only recomputes visibility from the association.
      Frame_MultiplicityChanged(null);

      if (StartupInfo.IsLargeFonts())
          tbTable.Width = lbSchema.Location.X - tbTable.Location.X - 10;
    }

    /// <summary>
    /// Builds the frame for one end and hooks it up. Its mapping, multiplicity and opposite events
    /// drive the grid, join-table visibility and the other frame. Typing in its name box
    /// regenerates the auto table name.
    /// </summary>
    private HibernateRelationPropertyFrame CreateFrameForProperty(HibernateRelationProperty property)
    {
      HibernateRelationPropertyFrame frame = new HibernateRelationPropertyFrame(property);
      frame.ShowComplexTypes = true;
      frame.Dock = DockStyle.Top;

      frame.MappingChanged += new HibernateRelationPropertyFrame.FrameChangedHandler(Frame_PropertyMappingChanged);
      frame.MultiplicityChanged += new HibernateRelationPropertyFrame.FrameChangedHandler(Frame_MultiplicityChanged);
      frame.OppositeChanged += new HibernateRelationPropertyFrame.FrameChangedHandler(UpdateRelationUI);

      frame.SizeChanged += new EventHandler(AssociationFrame_FrameSizeChanged);

      frame.tbPropertyName.TextChanged += new EventHandler(PropertyNameEdit_TextChanged);
      return frame;
    }

    /// <summary>
    /// Sizes the ends panel to the taller frame plus 47 pixels of group-box margins. For example,
    /// frames of 200 and 230 give 277. It then relayouts the columns panel.
    /// </summary>
    void AssociationFrame_FrameSizeChanged(object sender, EventArgs e)
    {
      int scrollHeight = parentPropertiesFrame.Height;
      if (childPropertiesFrame.Height > scrollHeight)
        scrollHeight = childPropertiesFrame.Height;

      pnEnds.Height = scrollHeight + 9 + 20 + 9 + 9;
      frmHibernateAssociation_Resize(null, null);
    }

    /// <summary>
    /// Unlike table and schema, the component is written to the association at once, so the grid
    /// can show its columns. The grid refreshes only on a real change.
    /// </summary>
    private void ComboBox_ManyToManyComponent_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      HibernateComplexType newValue = null;
      if( cbManyToManyComponent.SelectedItem is HibernateComplexType )
        newValue = (HibernateComplexType)cbManyToManyComponent.SelectedItem;

      if( ModifiedAssociation.ManyToManyComponent != newValue )
      {
        ModifiedAssociation.ManyToManyComponent = newValue;
        if( associationColumnsGrid != null )
          associationColumnsGrid.RefreshDataSource();
      }
    }

    /// <summary>
    /// When one end's opposite setting changes, the other frame redraws, because each frame's UI
    /// depends on the opposite end.
    /// </summary>
    private void UpdateRelationUI(HibernateRelationPropertyFrame frame)
    {
      if (frame == parentPropertiesFrame)
          childPropertiesFrame.UpdateUI();

      if (frame == childPropertiesFrame)
          parentPropertiesFrame.UpdateUI();
    }

    private void Frame_PropertyMappingChanged(HibernateRelationPropertyFrame frame)
    {
      UpdateJoinTableUI();
      if( associationColumnsGrid != null )
        associationColumnsGrid.RefreshDataSource();
    }

    private void Frame_MultiplicityChanged(HibernateRelationPropertyFrame frame)
    {
      UpdateJoinTableUI();
    }

    /// <summary>
    /// The join-table panel shows for many-to-many between non-complex types, or when a ComplexType
    /// end is generated with Zero multiplicity. The component label and combo show only in the
    /// first case.
    /// </summary>
    private void UpdateJoinTableUI()
    {
      pnJoinTable.Visible = (modifiedAssociation.Parent.Multiplicity == Multiplicity.Zero && 
            modifiedAssociation.Child.Multiplicity == Multiplicity.Zero && 
            modifiedAssociation.Parent.RelationClass is ComplexType == false &&
            modifiedAssociation.Child.RelationClass is ComplexType == false) ||
            (modifiedAssociation.Parent.RelationClass is ComplexType && 
            modifiedAssociation.Parent.Generate && modifiedAssociation.Parent.Multiplicity == Multiplicity.Zero) ||
            (modifiedAssociation.Child.RelationClass is ComplexType && 
            modifiedAssociation.Child.Generate && modifiedAssociation.Child.Multiplicity == Multiplicity.Zero);

      lbManyToManyComponent.Visible = modifiedAssociation.Parent.Multiplicity == Multiplicity.Zero && 
            modifiedAssociation.Child.Multiplicity == Multiplicity.Zero &&
            modifiedAssociation.Parent.RelationClass is ComplexType == false &&
            modifiedAssociation.Child.RelationClass is ComplexType == false;

      cbManyToManyComponent.Visible = modifiedAssociation.Parent.Multiplicity == Multiplicity.Zero && 
            modifiedAssociation.Child.Multiplicity == Multiplicity.Zero &&
            modifiedAssociation.Parent.RelationClass is ComplexType == false &&
            modifiedAssociation.Child.RelationClass is ComplexType == false;

      frmHibernateAssociation_Resize(null, null);
    }

    /// <summary>
    /// Only in auto mode does the grey table name follow edits to either property name.
    /// </summary>
    private void PropertyNameEdit_TextChanged(object sender, EventArgs e)
    {
      if( tbTable.Font.Italic )
      {
          tbTable.Text = modifiedAssociation.ComposeTableName(parentPropertiesFrame.tbPropertyName.Text, 
            childPropertiesFrame.tbPropertyName.Text);
      }
    }

    /// <summary>
    /// The columns panel fills whatever height is left below the docked panels.
    /// </summary>
    private void frmHibernateAssociation_Resize(object sender, System.EventArgs e)
    {
      pnColumns.Height = ClientSize.Height - pnColumns.Top;
      if (StartupInfo.IsLargeFonts())
          pnGrid.Height = pnColumns.Height - 30;
    }

    /// <summary>
    /// The italic grey text is only a suggestion, so auto mode reports an empty name.
    /// </summary>
    private string GetJoinTable()
    {
      if( tbTable.Font.Italic )
        return "";
      return tbTable.Text;
    }

    /// <summary>
    /// A null or empty name switches to auto mode and shows the composed name; otherwise the stored
    /// name shows in normal font.
    /// </summary>
    private void SetJoinTable(string tableName)
    {
      if( String.IsNullOrEmpty( tableName ) )
        EditTableSwitchMode(true);
      else
      {
        EditTableSwitchMode(false);
        tbTable.Text = tableName;
      }
    }

    /// <summary>
    /// The font style is the only record of the mode, and each branch acts only when the mode
    /// really changes. Leaving auto mode blanks the box so the user types a new name.
    /// </summary>
    private void EditTableSwitchMode(bool isAutoGenerateMode)
    {
      if( isAutoGenerateMode )
      {
        if( !tbTable.Font.Italic )
        {
          tbTable.Font = new Font(tbTable.Font, FontStyle.Italic);
          tbTable.ForeColor = Color.Gray;
          tbTable.Text = ModifiedAssociation.ComposeTableName(parentPropertiesFrame.tbPropertyName.Text, 
              childPropertiesFrame.tbPropertyName.Text);
        }
      }
      else
      {
        if( tbTable.Font.Italic )
        {
          tbTable.Font = new Font(tbTable.Font, FontStyle.Regular);
          tbTable.ForeColor = SystemColors.WindowText;
          tbTable.Text = "";
        }
      }
    }

    /// <summary>
    /// Focusing the box switches to manual mode and clears the suggestion.
    /// </summary>
    private void tbTable_Enter(object sender, System.EventArgs e)
    {
      EditTableSwitchMode(false);
    }

    /// <summary>
    /// Leaving the box empty returns to auto mode, so an empty manual name is never kept.
    /// </summary>
    private void tbTable_Leave(object sender, System.EventArgs e)
    {
      if( tbTable.Text == "" )
        EditTableSwitchMode(true);
    }

    /// <summary>
    /// Disposes designer components; the frames and the grid are child controls and go with the
    /// control tree.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }

    #region Windows Forms designer generated code

    private System.ComponentModel.IContainer components;
    private FixedPanel pnJoinTable;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox tbTable;
    private System.Windows.Forms.GroupBox gbEnd2;
    private System.Windows.Forms.Label lbManyToManyComponent;
    private System.Windows.Forms.ComboBox cbManyToManyComponent;
    private FixedPanel pnEnd2;
    private FixedPanel pnEnd1;
    private System.Windows.Forms.GroupBox gbEnd1;
    private System.Windows.Forms.TableLayoutPanel pnEnds;
    private FixedPanel pnColumns;
    private FixedPanel pnGrid;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox tbSchema;
    private System.Windows.Forms.Label lbSchema;

    /// <summary>
    /// Designer layout: pnEnds holds the two end group boxes in two 50% columns. The Location
    /// values place pnEnds first, then pnJoinTable, then pnColumns, all docked to the top.
    /// </summary>
    private void InitializeComponent()
    {
            this.pnJoinTable = new FixedPanel();
            this.tbSchema = new System.Windows.Forms.TextBox();
            this.lbSchema = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTable = new System.Windows.Forms.TextBox();
            this.lbManyToManyComponent = new System.Windows.Forms.Label();
            this.cbManyToManyComponent = new System.Windows.Forms.ComboBox();
            this.gbEnd2 = new System.Windows.Forms.GroupBox();
            this.pnEnd2 = new FixedPanel();
            this.pnEnd1 = new FixedPanel();
            this.gbEnd1 = new System.Windows.Forms.GroupBox();
            this.pnEnds = new System.Windows.Forms.TableLayoutPanel();
            this.pnColumns = new FixedPanel();
            this.pnGrid = new FixedPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.pnJoinTable.SuspendLayout();
            this.gbEnd2.SuspendLayout();
            this.gbEnd1.SuspendLayout();
            this.pnEnds.SuspendLayout();
            this.pnColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnJoinTable
            // 
            this.pnJoinTable.Controls.Add(this.tbSchema);
            this.pnJoinTable.Controls.Add(this.lbSchema);
            this.pnJoinTable.Controls.Add(this.label2);
            this.pnJoinTable.Controls.Add(this.tbTable);
            this.pnJoinTable.Controls.Add(this.lbManyToManyComponent);
            this.pnJoinTable.Controls.Add(this.cbManyToManyComponent);
            this.pnJoinTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnJoinTable.Location = new System.Drawing.Point(0, 272);
            this.pnJoinTable.Name = "pnJoinTable";
            this.pnJoinTable.Size = new System.Drawing.Size(600, 32);
            this.pnJoinTable.TabIndex = 1;
            // 
            // tbSchema
            // 
            this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSchema.Location = new System.Drawing.Point(261, 3);
            this.tbSchema.Name = "tbSchema";
            this.tbSchema.Size = new System.Drawing.Size(100, 21);
            this.tbSchema.TabIndex = 3;
            // 
            // lbSchema
            // 
            this.lbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSchema.AutoSize = true;
            this.lbSchema.Location = new System.Drawing.Point(207, 6);
            this.lbSchema.Name = "lbSchema";
            this.lbSchema.Size = new System.Drawing.Size(48, 13);
            this.lbSchema.TabIndex = 2;
            this.lbSchema.Text = "Schema:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Join Table:";
            // 
            // tbTable
            // 
            this.tbTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTable.Location = new System.Drawing.Point(75, 3);
            this.tbTable.Name = "tbTable";
            this.tbTable.Size = new System.Drawing.Size(120, 21);
            this.tbTable.TabIndex = 1;
            this.tbTable.Leave += new System.EventHandler(this.tbTable_Leave);
            this.tbTable.Enter += new System.EventHandler(this.tbTable_Enter);
            // 
            // lbManyToManyComponent
            // 
            this.lbManyToManyComponent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbManyToManyComponent.AutoSize = true;
            this.lbManyToManyComponent.Location = new System.Drawing.Point(376, 6);
            this.lbManyToManyComponent.Name = "lbManyToManyComponent";
            this.lbManyToManyComponent.Size = new System.Drawing.Size(66, 13);
            this.lbManyToManyComponent.TabIndex = 4;
            this.lbManyToManyComponent.Text = "&Component:";
            // 
            // cbManyToManyComponent
            // 
            this.cbManyToManyComponent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbManyToManyComponent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbManyToManyComponent.Location = new System.Drawing.Point(445, 3);
            this.cbManyToManyComponent.Name = "cbManyToManyComponent";
            this.cbManyToManyComponent.Size = new System.Drawing.Size(146, 21);
            this.cbManyToManyComponent.Sorted = true;
            this.cbManyToManyComponent.TabIndex = 5;
            this.cbManyToManyComponent.SelectedIndexChanged += new System.EventHandler(this.ComboBox_ManyToManyComponent_SelectedIndexChanged);
            // 
            // gbEnd2
            // 
            this.gbEnd2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEnd2.Controls.Add(this.pnEnd2);
            this.gbEnd2.Location = new System.Drawing.Point(309, 9);
            this.gbEnd2.Name = "gbEnd2";
            this.gbEnd2.Size = new System.Drawing.Size(282, 254);
            this.gbEnd2.TabIndex = 1;
            this.gbEnd2.TabStop = false;
            this.gbEnd2.Text = "End &2";
            // 
            // pnEnd2
            // 
            this.pnEnd2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnEnd2.Location = new System.Drawing.Point(6, 20);
            this.pnEnd2.Name = "pnEnd2";
            this.pnEnd2.Size = new System.Drawing.Size(267, 225);
            this.pnEnd2.TabIndex = 0;
            // 
            // pnEnd1
            // 
            this.pnEnd1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnEnd1.Location = new System.Drawing.Point(6, 20);
            this.pnEnd1.Name = "pnEnd1";
            this.pnEnd1.Size = new System.Drawing.Size(267, 225);
            this.pnEnd1.TabIndex = 0;
            // 
            // gbEnd1
            // 
            this.gbEnd1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEnd1.Controls.Add(this.pnEnd1);
            this.gbEnd1.Location = new System.Drawing.Point(9, 9);
            this.gbEnd1.Name = "gbEnd1";
            this.gbEnd1.Size = new System.Drawing.Size(282, 254);
            this.gbEnd1.TabIndex = 0;
            this.gbEnd1.TabStop = false;
            this.gbEnd1.Text = "End &1";
            // 
            // pnEnds
            // 
            this.pnEnds.ColumnCount = 2;
            this.pnEnds.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnEnds.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnEnds.Controls.Add(this.gbEnd1, 0, 0);
            this.pnEnds.Controls.Add(this.gbEnd2, 1, 0);
            this.pnEnds.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnEnds.Location = new System.Drawing.Point(0, 0);
            this.pnEnds.Name = "pnEnds";
            this.pnEnds.RowCount = 1;
            this.pnEnds.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnEnds.Size = new System.Drawing.Size(600, 272);
            this.pnEnds.TabIndex = 0;
            // 
            // pnColumns
            // 
            this.pnColumns.Controls.Add(this.pnGrid);
            this.pnColumns.Controls.Add(this.label1);
            this.pnColumns.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnColumns.Location = new System.Drawing.Point(0, 304);
            this.pnColumns.Name = "pnColumns";
            this.pnColumns.Size = new System.Drawing.Size(600, 193);
            this.pnColumns.TabIndex = 2;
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Columns mapping:";
            // 
            // HibernateAssociationFrame
            // 
            this.Controls.Add(this.pnColumns);
            this.Controls.Add(this.pnJoinTable);
            this.Controls.Add(this.pnEnds);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.SelfMaintainedAssociation;
            this.Name = "HibernateAssociationFrame";
            this.Size = new System.Drawing.Size(600, 550);
            this.Load += new System.EventHandler(this.frmHibernateAssociation_Load);
            this.Resize += new System.EventHandler(this.frmHibernateAssociation_Resize);
            this.pnJoinTable.ResumeLayout(false);
            this.pnJoinTable.PerformLayout();
            this.gbEnd2.ResumeLayout(false);
            this.gbEnd1.ResumeLayout(false);
            this.pnEnds.ResumeLayout(false);
            this.pnColumns.ResumeLayout(false);
            this.pnColumns.PerformLayout();
            this.ResumeLayout(false);

    }
    #endregion
  }
}
