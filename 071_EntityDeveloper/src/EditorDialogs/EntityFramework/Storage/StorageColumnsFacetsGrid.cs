/*
 * Shows a DevExpress tree list with one row for each column of a storage entity, where the type
 * facets (max length, Unicode, fixed length, precision, scale) can be edited. The grid runs in
 * virtual mode: assigning a StorageEntity to DataSource wraps it in EntityTreeData, whose child
 * nodes are ColumnTreeData objects, one per column. Cell reads and writes are routed by the grid
 * column's Name, so the names set on the columns must match the switch cases in ColumnTreeData.
 * When a row gets focus, each facet column is made editable or read-only from that row's CanBeEdit
 * flags, and read-only cells in the focused row are painted gray. The tlcObject column carries the
 * StorageColumn object itself, which SelectedObject and SetSelection use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Columns;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage {

  #region StorageColumnsFacetsGrid
  public class StorageColumnsFacetsGrid : TreeList, IColumnSelector {

    #region Constructors
    public StorageColumnsFacetsGrid()
      : this(null) {
    }
    /// <summary>
    /// Each facet column's Name string is also a case label in ColumnTreeData; renaming one here
    /// cuts it off from its data.
    /// </summary>
    protected TreeListColumn tlcMaxLength = new TreeListColumn();
    protected TreeListColumn tlcFixedLength = new TreeListColumn();
    protected TreeListColumn tlcUnicode = new TreeListColumn();
    protected TreeListColumn tlcPrecision = new TreeListColumn();
    protected TreeListColumn tlcScale = new TreeListColumn();
    protected System.Windows.Forms.ImageList imageList;
    /// <summary>
    /// Keeps whatever was last assigned, even when it is not a StorageEntity and so was never
    /// bound.
    /// </summary>
    private object dataSource;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcObject;
    private DevExpress.XtraTreeList.Columns.TreeListColumn tlcColumnName;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Initializes a new instance of <see cref="StorageColumnsFacetsGrid"/>.
    /// </summary>
    public StorageColumnsFacetsGrid(System.ComponentModel.IContainer container) {
      if(container != null) {
        container.Add(this);
      }
      InitializeComponent();
      // Becomes image index 0, which OnGetStateImage returns for every node.
      imageList.Images.Add(Properties.Resources.Column);

      LookAndFeel.UseDefaultLookAndFeel = false;
      LookAndFeel.UseWindowsXPTheme = true;

      tlcMaxLength.Caption = "Max Length";
      tlcMaxLength.FieldName = "MaxLength";
      tlcMaxLength.Name = "tlcMaxLength";
      tlcMaxLength.OptionsColumn.AllowMove = false;
      // The numeric facets are string cells so that "no value", stored as a negative number, can
      // be shown as an empty cell.
      tlcMaxLength.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
      tlcMaxLength.OptionsColumn.AllowSort = false;
      tlcMaxLength.OptionsColumn.ShowInCustomizationForm = false;
      tlcMaxLength.Visible = true;
      tlcMaxLength.VisibleIndex = 1;
      Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcMaxLength });

      tlcUnicode.Caption = "Unicode";
      tlcUnicode.FieldName = "Unicode";
      tlcUnicode.Name = "tlcUnicode";
      tlcUnicode.OptionsColumn.AllowMove = false;
      tlcUnicode.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
      tlcUnicode.OptionsColumn.AllowSort = false;
      tlcUnicode.OptionsColumn.ShowInCustomizationForm = false;
      tlcUnicode.Visible = true;
      tlcUnicode.VisibleIndex = 2;
      Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcUnicode });

      tlcFixedLength.Caption = "Fixed Length";
      tlcFixedLength.FieldName = "FixedLength";
      tlcFixedLength.Name = "tlcFixedLength";
      tlcFixedLength.OptionsColumn.AllowMove = false;
      tlcFixedLength.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Boolean;
      tlcFixedLength.OptionsColumn.AllowSort = false;
      tlcFixedLength.OptionsColumn.ShowInCustomizationForm = false;
      tlcFixedLength.Visible = true;
      tlcFixedLength.VisibleIndex = 3;
      Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcFixedLength });

      tlcPrecision.Caption = "Precision";
      tlcPrecision.FieldName = "Precision";
      tlcPrecision.Name = "tlcPrecision";
      tlcPrecision.OptionsColumn.AllowMove = false;
      tlcPrecision.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
      tlcPrecision.OptionsColumn.AllowSort = false;
      tlcPrecision.OptionsColumn.ShowInCustomizationForm = false;
      tlcPrecision.Visible = true;
      tlcPrecision.VisibleIndex = 3;
      Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcPrecision });

      tlcScale.Caption = "Scale";
      tlcScale.FieldName = "Scale";
      tlcScale.Name = "tlcScale";
      tlcScale.OptionsColumn.AllowMove = false;
      tlcScale.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
      tlcScale.OptionsColumn.AllowSort = false;
      tlcScale.OptionsColumn.ShowInCustomizationForm = false;
      tlcScale.Visible = true;
      tlcScale.VisibleIndex = 3;
      Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { tlcScale });

      // Edit rights depend on the focused row, so they are reset on every focus change.
      AfterFocusNode += new NodeEventHandler(OnAfterFocusNode);
      CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(OnCustomDrawNodeCell);

      OptionsSelection.InvertSelection = true;
    }
    #endregion

    #region Properties
    public object DataSource {
      get { return dataSource; }
      set {
        dataSource = value;
        // Only a StorageEntity is bound; any other value, null included, is stored but leaves the
        // grid's current data in place.
        if(value is StorageEntity) {
          base.DataSource = new EntityTreeData((StorageEntity)value, this);
        }
      }
    }
    /// <summary>
    /// Returns the object in the focused row's tlcObject cell, which for column rows is the
    /// StorageColumn, or null when no row has focus.
    /// </summary>
    public object SelectedObject {
      get { return FocusedNode == null ? null : FocusedNode.GetValue(tlcObject); }
    }
    #endregion

    /// <summary>
    /// Compares the top-level nodes by reference and focuses the first match; when nothing matches,
    /// focus stays where it was.
    /// </summary>
    public void SetSelection(StorageColumn colum) {
      foreach(TreeListNode node in Nodes) {
        if(node.GetValue(tlcObject) as StorageColumn == colum) {
          SetFocusedNode(node);
          break;
        }
      }
    }

    private void OnGetStateImage(object sender, GetStateImageEventArgs args) {
      args.NodeImageIndex = 0;
    }
    /// <summary>
    /// AllowEdit is set on the whole grid column, so it always reflects the row that has focus, not
    /// each row separately.
    /// </summary>
    private void OnAfterFocusNode(object sender, NodeEventArgs args) {
      StorageColumn column = args.Node.GetValue(tlcObject) as StorageColumn;
      if(column != null) {
        tlcMaxLength.OptionsColumn.AllowEdit = column.MaxLengthCanBeEdit;

        tlcFixedLength.OptionsColumn.AllowEdit = column.FixedLengthCanBeEdit;

        tlcUnicode.OptionsColumn.AllowEdit = column.UnicodeCanBeEdit;

        tlcPrecision.OptionsColumn.AllowEdit = column.PrecisionCanBeEdit;

        tlcScale.OptionsColumn.AllowEdit = column.ScaleCanBeEdit;
      }
    }
    /// <summary>
    /// Greys only the read-only cells of the focused row, so the user can see which facets of that
    /// column are fixed.
    /// </summary>
    private void OnCustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) {
      if(e.Focused && !e.Column.OptionsColumn.AllowEdit) {
        e.Appearance.BackColor = Color.LightGray;
      }
    }

    #region object Dispose()
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region object InitializeComponent()
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.imageList = new System.Windows.Forms.ImageList();
      this.tlcObject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.tlcColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // imageList
      // 
      this.imageList.ColorDepth = global::System.Windows.Forms.ColorDepth.Depth24Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // tlcObject
      // 
      this.tlcObject.Name = "tlcObject";
      // 
      // tlcColumnName
      // 
      this.tlcColumnName.Caption = "Name";
      this.tlcColumnName.FieldName = "Name";
      this.tlcColumnName.MinWidth = 70;
      this.tlcColumnName.Name = "tlcColumnName";
      this.tlcColumnName.OptionsColumn.AllowMove = false;
      this.tlcColumnName.OptionsColumn.AllowSort = false;
      this.tlcColumnName.OptionsColumn.ShowInCustomizationForm = false;
      this.tlcColumnName.Visible = true;
      this.tlcColumnName.VisibleIndex = 0;
      // 
      // StorageColumnsFacetsGrid
      // 
      this.Appearance.Row.Options.UseImage = true;
      this.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcObject,
            this.tlcColumnName});
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.OptionsMenu.EnableColumnMenu = false;
      this.OptionsMenu.EnableFooterMenu = false;
      this.OptionsView.ShowIndicator = false;
      this.OptionsView.ExpandButtonCentered = false;
      this.StateImageList = this.imageList;
      this.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.OnGetStateImage);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
  #endregion

  #region class EntityTreeData: IVirtualTreeListData
  /// <summary>
  /// Root of the virtual tree; it gives no cells of its own and only supplies the column rows.
  /// </summary>
  internal class EntityTreeData : TreeList.IVirtualTreeListData {

    private StorageColumnsFacetsGrid fGrid;

    public EntityTreeData(StorageEntity entity, StorageColumnsFacetsGrid grid) {
      fGrid = grid;
      SetEntity(entity);
    }
    StorageEntity entity;
    public StorageEntity GetEntity() {
      return entity;
    }
    private void SetEntity(StorageEntity value) {
      entity = value;
    }

    #region IVirtualTreeListData members

    public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) {
    }

    /// <summary>
    /// Builds a new list of wrappers on each call, so the rows show the entity's Columns collection
    /// as it is when the tree asks for them.
    /// </summary>
    public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info) {
      info.Children = new List<TreeList.IVirtualTreeListData>();

      foreach(StorageColumn column in GetEntity().Columns) {
        info.Children.Add(new ColumnTreeData(column, fGrid));
      }
    }

    public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) {
    }

    #endregion
  }
  #endregion

  #region class ColumnTreeData: IVirtualTreeListData
  /// <summary>
  /// One grid row; it reads and writes the wrapped StorageColumn directly, so edits apply to the
  /// model at once.
  /// </summary>
  internal class ColumnTreeData : TreeList.IVirtualTreeListData {

    private StorageColumnsFacetsGrid fGrid;

    public ColumnTreeData(StorageColumn column, StorageColumnsFacetsGrid grid) {
      fGrid = grid;
      SetColumn(column);
    }
    StorageColumn column;
    public StorageColumn GetColumn() {
      return column;
    }
    private void SetColumn(StorageColumn value) {
      column = value;
    }

    #region IVirtualTreeListData members

    public virtual void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) {
      // The case labels must equal the Name values given to the grid columns; any other column
      // gets no cell data.
      switch(info.Column.Name) {
        case "tlcObject":
          info.CellData = GetColumn();
          break;
        case "tlcColumnName":
          info.CellData = GetColumn().Name;
          break;
        case "tlcMaxLength":
          // A negative length means "not set" and shows as an empty cell; for example, -1 becomes
          // "" and 50 becomes "50".
          info.CellData = GetColumn().MaxLength < 0 ? "" : GetColumn().MaxLength.ToString();
          break;
        case "tlcFixedLength":
          info.CellData = GetColumn().FixedLength;
          break;
        case "tlcUnicode":
          info.CellData = GetColumn().Unicode;
          break;
        case "tlcPrecision":
          info.CellData = GetColumn().Precision < 0 ? "" : GetColumn().Precision.ToString();
          break;
        case "tlcScale":
          info.CellData = GetColumn().Scale < 0 ? "" : GetColumn().Scale.ToString();
          break;
      }
    }

    public virtual void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info) {
    }

    /// <summary>
    /// The tlcObject column is not handled, so the row's object cannot be replaced through the
    /// grid.
    /// </summary>
    public virtual void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) {
      switch(info.Column.Name) {
        case "tlcColumnName":
          GetColumn().Name = info.NewCellData.ToString();
          break;
        case "tlcMaxLength":
          // Clearing a numeric cell stores -1, the same "not set" value that shows as empty, so
          // clearing and re-reading gives an empty cell again.
          if(info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData)) {
            GetColumn().MaxLength = -1;
          }
          else {
            // Any text that is not numeric makes Convert.ToInt32 throw a FormatException here.
            GetColumn().MaxLength = Convert.ToInt32(info.NewCellData);
          }
          break;
        case "tlcFixedLength":
          GetColumn().FixedLength = System.Convert.ToBoolean(info.NewCellData);
          break;
        case "tlcUnicode":
          GetColumn().Unicode = System.Convert.ToBoolean(info.NewCellData);
          break;
        case "tlcPrecision":
          if(info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData)) {
            GetColumn().Precision = -1;
          }
          else {
            GetColumn().Precision = Convert.ToInt32(info.NewCellData);
          }
          break;
        case "tlcScale":
          if(info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData)) {
            GetColumn().Scale = -1;
          }
          else {
            GetColumn().Scale = Convert.ToInt32(info.NewCellData);
          }
          break;
      }
    }

    #endregion
  }
  #endregion
}
