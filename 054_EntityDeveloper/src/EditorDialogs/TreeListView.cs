/*
 * Shows the properties of a model class as rows of a DevExpress TreeList in virtual mode, with one
 * pair of data sources for validation settings and another for length, precision and Unicode
 * facets. Assigning DataSource on the grid wraps the object through the subclass's
 * CreateTreeDataSource. The wrapper at the class level then hands the tree one child per Property.
 * Each child answers cell reads and writes by column Name and writes edits straight into its
 * Property. The hidden tlcObject column holds each node's data source object, which
 * SelectedObject, SetSelection and the state image handler read back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraBars;

namespace EntityDeveloper.EditorDialogs
{
  /// <summary>
  /// BasePropertyViewGrid
  /// </summary>
  public abstract class BasePropertyViewGrid : TreeList
  {
    /// <summary>
    /// DataSource
    /// </summary>
    protected object dataSource;

    /// <summary>
    /// Owns imageList, so Dispose releases the images along with this container.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The property data sources match on the Name "tlcObject" and return themselves for this
    /// column, so renaming it would break SelectedObject, SetSelection and the row images.
    /// </summary>
    protected TreeListColumn tlcObject;
    protected TreeListColumn tlcPropertyName;
    protected System.Windows.Forms.ImageList imageList;

    /// <summary>
    /// CreateTreeDataSource
    /// </summary>
    protected abstract ITreeListData CreateTreeDataSource(object value);

    /// <summary>
    /// Model
    /// </summary>
    public virtual ContextModel Model { get; set; }

    /// <summary>
    /// BasePropertyViewGrid
    /// </summary>
    public BasePropertyViewGrid(ContextModel model) : this()
    {
      Model = model;
    }
    /// <summary>
    /// BasePropertyViewGrid
    /// </summary>
    public BasePropertyViewGrid()
    {
      InitializeComponent();
      // The order of these calls sets the image indices: 0 Property, 1 ComplexTypeProperty, 2
      // EnumTypeProperty, 3 RelationProperty. GetImageIndex in the property data sources returns 0
      // to 2 against this order.
      imageList.Images.Add(EntityDeveloper.Properties.Resources.Property);
      imageList.Images.Add(EntityDeveloper.Properties.Resources.ComplexTypeProperty);
      imageList.Images.Add(EntityDeveloper.Properties.Resources.EnumTypeProperty);
      imageList.Images.Add(EntityDeveloper.Properties.Resources.RelationProperty);

      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
    }

    /// <summary>
    /// DataSource
    /// </summary>
    public object DataSource
    {
      get {
        return dataSource;
      }
      set {
        // The getter returns this raw object, while the TreeList itself receives the ITreeListData
        // wrapper built from it.
        dataSource = value;
        if (value != null) {
          base.DataSource = CreateTreeDataSource(value);
        }
        else {
          base.DataSource = null;
        }

        // Runs after every assignment, null included, so the name column's editability and the
        // expanded state are set again for the new source.
        Init();
      }
    }

    /// <summary>
    /// SelectedObject
    /// </summary>
    public object SelectedObject
    {
      get {
        // Returns the tlcObject cell of the focused node, which is the property data source object
        // rather than the Property itself.
        if (FocusedNode != null)
          return FocusedNode.GetValue(tlcObject);
        else
          return null;
      }
    }

    #region Methods

    /// <summary>
    /// SetSelection
    /// </summary>
    /// <param name="property"></param>
    public void SetSelection(Property property)
    {
      // Only top-level nodes are searched. The property data sources report no children, so the
      // property rows are all top-level. The first match gets focus; if nothing matches, focus
      // stays where it was.
      foreach (TreeListNode myNode in Nodes)
      {
        IPropertyDataSource data = myNode.GetValue(tlcObject) as IPropertyDataSource;
        if (data.Property == property)
        {
          this.SetFocusedNode(myNode);
          break;
        }
      }
    }

    /// <summary>
    /// Init
    /// </summary>
    protected virtual void Init()
    {
      // Renaming is allowed only when the source is a BaseClass; a null or other source makes the
      // name column read-only.
      bool editable = this.dataSource is BaseClass;

      this.tlcPropertyName.OptionsColumn.AllowEdit = editable;
      this.ExpandAll();
    }

    /// <summary>
    /// RefreshDataSource
    /// </summary>
    public override void RefreshDataSource()
    {
      // Re-expands all nodes after the base refresh, in the same way Init expands them for a new
      // source.
      base.RefreshDataSource();
      ExpandAll();
    }

    private void Grid_GetStateImage(object sender, GetStateImageEventArgs e)
    {
      // A node whose tlcObject value is not ITreeListData gets -1, which shows no image.
      ITreeListData treeData = e.Node.GetValue(tlcObject) as ITreeListData;
      if (treeData != null)
        e.NodeImageIndex = treeData.GetImageIndex();
      else
        e.NodeImageIndex = -1;
    }

    #endregion

    #region Events

    /// <summary>
    /// OnPropertyNameChanging
    /// </summary>
    protected void OnPropertyNameChanging()
    {
      // Skips the call when no handler is attached.
      if (PropertyNameChanging != null)
        PropertyNameChanging();
    }

    /// <summary>
    /// PropertyNameChanging
    /// </summary>
    internal event PropertyViewGridPropertyNameChangingEventHandler PropertyNameChanging;

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.tlcObject = new TreeListColumn();
      this.tlcPropertyName = new TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // tlcObject
      // 
      this.tlcObject.FieldName = "Object";
      this.tlcObject.Name = "tlcObject";
      this.tlcObject.Visible = false;
      // 
      // tlcPropertyName
      // 
      this.tlcPropertyName.Caption = "Property";
      this.tlcPropertyName.FieldName = "Property";
      this.tlcPropertyName.MinWidth = 100;
      this.tlcPropertyName.Name = "tlcPropertyName";
      this.tlcPropertyName.OptionsColumn.AllowMove = false;
      this.tlcPropertyName.OptionsColumn.AllowSort = false;
      this.tlcPropertyName.OptionsColumn.ShowInCustomizationForm = false;
      this.tlcPropertyName.Visible = true;
      this.tlcPropertyName.VisibleIndex = 0;
      // 
      // BasePropertyViewGrid
      // 
      this.Appearance.Row.Options.UseImage = true;
      this.OptionsMenu.EnableColumnMenu = false;
      this.OptionsMenu.EnableFooterMenu = false;
      this.Columns.AddRange(new TreeListColumn[] {
        this.tlcObject,
        this.tlcPropertyName});
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.OptionsView.ExpandButtonCentered = false;
      this.OptionsView.ShowIndicator = false;
      this.StateImageList = this.imageList;
      this.GetStateImage += new GetStateImageEventHandler(this.Grid_GetStateImage);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }

  }

  /// <summary>
  /// Serves as the root of the virtual tree for the validation view. It produces one property row
  /// per entry of mappedClass.Properties, in that order, and gives the root no cell values of its
  /// own.
  /// </summary>
  internal class PropertyValidationViewDataSource : ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
  {
    private BaseClass mappedClass;

    public PropertyValidationViewDataSource(BaseClass cls)
    {
      mappedClass = cls;
    }

    #region IVirtualTreeListData Members

    public void VirtualTreeGetCellValue(DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo info)
    {
    }

    public void VirtualTreeGetChildNodes(DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo info)
    {
      // A new list is built on every request, so each child wraps the current properties of the
      // class.
      info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();
      foreach (Property prop in mappedClass.Properties)
        info.Children.Add(new PropertyValidationViewPropertyDataSource(prop));
    }

    public void VirtualTreeSetCellValue(DevExpress.XtraTreeList.VirtualTreeSetCellValueInfo info)
    {
    }

    #endregion
    #region ITreeListData Members

    public int GetImageIndex()
    {
      return -1;
    }

    #endregion
  }

  /// <summary>
  /// Backs one validation row. It exposes Property so that SetSelection can find the row, and
  /// CanEdit refuses complex-type properties.
  /// </summary>
  internal class PropertyValidationViewPropertyDataSource : ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData, IEdit, IPropertyDataSource
  {
    protected Property property;

    public PropertyValidationViewPropertyDataSource(Property property)
    {
      this.property = property;
    }

    #region IEdit Members

    public BaseClass Class
    {
      get { return property.ParentClass; }
    }

    public Property Property
    {
      get { return property; }
    }

    public bool CanEdit()
    {
      return !property.IsComplexType;
    }

    #endregion

    #region IVirtualTreeListData Members

    public virtual void VirtualTreeGetChildNodes(DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo info) {}

    public virtual void VirtualTreeGetCellValue(DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo info)
    {
      // Columns are matched by Name, not FieldName. A name not listed here leaves CellData unset.
      switch (info.Column.Name) {
        case "tlcObject":
          // Putting this object into the hidden column lets the grid get the data source back from
          // any node.
          info.CellData = this;
          break;
        case "tlcPropertyName":
          info.CellData = property.Name;
          break;
        case "tlcValidateMaxValue":
          info.CellData = property.ValidateMaxValue;
          break;
        case "tlcValidateMinValue":
          info.CellData = property.ValidateMinValue;
          break;
        case "tlcValidateMinLength":
          // An unset length shows as an empty string, and a set one as its digits, e.g. 255
          // becomes "255". Max length below gets the same result through .Value.
          info.CellData = property.ValidateMinLength.HasValue ? property.ValidateMinLength.ToString() : "";
          break;
        case "tlcValidateMaxLength":
          info.CellData = property.ValidateMaxLength.HasValue ? property.ValidateMaxLength.Value.ToString() : "";
          break;
        case "tlcValidateRequired":
          info.CellData = property.ValidateRequired;
          break;
        case "tlcValidateExpression":
          info.CellData = property.ValidateExpression;
          break;
        case "tlcValidateFormat":
          info.CellData = property.ValidateFormat;
          break;

      }
    }

    public virtual void VirtualTreeSetCellValue(DevExpress.XtraTreeList.VirtualTreeSetCellValueInfo info)
    {
      switch(info.Column.Name)
      {
        case "tlcPropertyName":
          property.Name = info.NewCellData.ToString();
          break;
        case "tlcValidateMaxValue":
          property.ValidateMaxValue = Convert.ToString(info.NewCellData);
          break;
        case "tlcValidateMinValue":
          property.ValidateMinValue = Convert.ToString(info.NewCellData);
          break;
        case "tlcValidateMaxLength":
          // An empty string clears the limit to null. Any other value goes through
          // Convert.ToInt32, so "50" becomes 50, a null value becomes 0 and a non-numeric string
          // throws FormatException.
          if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData)) {
            property.ValidateMaxLength = null;
          } else {
            property.ValidateMaxLength = Convert.ToInt32(info.NewCellData);
          }
          break;
        case "tlcValidateMinLength":
          if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData)) {
            property.ValidateMinLength = null;
          } else {
            property.ValidateMinLength = Convert.ToInt32(info.NewCellData);
          }
          break;
        case "tlcValidateRequired":
          // Convert.ToBoolean accepts a bool or the strings "True"/"False", so a checkbox editor
          // or text both work.
          property.ValidateRequired = Convert.ToBoolean(info.NewCellData);
          break;
        case "tlcValidateExpression":
          property.ValidateExpression = Convert.ToString(info.NewCellData);
          break;
        case "tlcValidateFormat":
          // A direct unboxing cast: the editor must supply a ValidationFormat value, or an
          // InvalidCastException is thrown.
          property.ValidateFormat = (ValidationFormat)info.NewCellData;
          break;
      }
    }

    #endregion
    #region ITreeListData Members

    /// <summary>
    /// Enum is tested before complex type, so a property flagged as both gets image 2.
    /// </summary>
    public virtual int GetImageIndex()
    {
      if (property.IsEnumType)
        return 2;
      else if (property.IsComplexType)
        return 1;
      else
        return 0;
    }

    #endregion
  }

  /// <summary>
  /// Root of the virtual tree for the facets view. It has the same shape as the validation root but
  /// builds facet rows.
  /// </summary>
  internal class PropertyFacetsViewDataSource : ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData
  {
    private BaseClass mappedClass;

    public PropertyFacetsViewDataSource(BaseClass cls)
    {
      mappedClass = cls;
    }

    #region IVirtualTreeListData Members

    public void VirtualTreeGetCellValue(DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo info)
    {
    }

    public void VirtualTreeGetChildNodes(DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo info)
    {
      info.Children = new List<DevExpress.XtraTreeList.TreeList.IVirtualTreeListData>();
      foreach (Property prop in mappedClass.Properties)
        info.Children.Add(new PropertyFacetsViewPropertyDataSource(prop));
    }

    public void VirtualTreeSetCellValue(DevExpress.XtraTreeList.VirtualTreeSetCellValueInfo info)
    {
    }

    #endregion
    #region ITreeListData Members

    public int GetImageIndex()
    {
      return -1;
    }

    #endregion
  }

  /// <summary>
  /// Backs one facets row. For MaxLength, Precision and Scale, a negative number means unset and
  /// shows as a blank cell.
  /// </summary>
  internal class PropertyFacetsViewPropertyDataSource : ITreeListData, DevExpress.XtraTreeList.TreeList.IVirtualTreeListData, IEdit, IPropertyDataSource
  {
    protected Property property;

    public PropertyFacetsViewPropertyDataSource(Property property)
    {
      this.property = property;
    }

    #region IEdit Members

    public BaseClass Class
    {
      get { return property.ParentClass; }
    }
    
    public Property Property
    {
      get { return property; }
    }

    public bool CanEdit()
    {
      return !property.IsComplexType;
    }

    #endregion

    #region IVirtualTreeListData Members

    public virtual void VirtualTreeGetChildNodes(DevExpress.XtraTreeList.VirtualTreeGetChildNodesInfo info) {}

    public virtual void VirtualTreeGetCellValue(DevExpress.XtraTreeList.VirtualTreeGetCellValueInfo info)
    {
      switch (info.Column.Name) {
        case "tlcObject":
          info.CellData = this;
          break;
        case "tlcPropertyName":
          info.CellData = property.Name;
          break;
        case "tlcMaxLength":
          // A negative length shows as "", e.g. -1 gives "", while 10 gives "10".
          info.CellData = (property.MaxLength < 0) ? "" : property.MaxLength.ToString();
          break;
        case "tlcFixedLength":
          info.CellData = property.FixedLength;
          break;
        case "tlcUnicode":
          info.CellData = property.Unicode;
          break;
        case "tlcPrecision":
          info.CellData = (property.Precision < 0) ? "" : property.Precision.ToString();
          break;
        case "tlcScale":
          info.CellData = (property.Scale < 0) ? "" : property.Scale.ToString();
          break;
      }
    }

    public virtual void VirtualTreeSetCellValue(DevExpress.XtraTreeList.VirtualTreeSetCellValueInfo info)
    {
      switch(info.Column.Name)
      {
        case "tlcPropertyName":
          property.Name = info.NewCellData.ToString();
          break;
        case "tlcMaxLength":
          // A blank cell stores -1, so the getter shows it blank again. Other input is converted
          // with Convert.ToInt32, e.g. "20" becomes 20.
          if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
            property.MaxLength = -1;
          else
            property.MaxLength = Convert.ToInt32(info.NewCellData);
          break;
        case "tlcFixedLength":
          property.FixedLength = Convert.ToBoolean(info.NewCellData);
          break;
        case "tlcUnicode":
          property.Unicode = Convert.ToBoolean(info.NewCellData);
          break;
        case "tlcPrecision":
          // Follows the same blank-to-minus-one rule as MaxLength, which keeps the round trip with
          // the getter.
          if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
            property.Precision = -1;
          else
            property.Precision = Convert.ToInt32(info.NewCellData);
          break;
        case "tlcScale":
          // Scale uses the same rule: for example, clearing the cell stores -1, and entering "2"
          // stores 2.
          if (info.NewCellData is string && string.IsNullOrEmpty((string)info.NewCellData))
            property.Scale = -1;
          else
            property.Scale = Convert.ToInt32(info.NewCellData);
          break;
      }
    }

    #endregion
    #region ITreeListData Members

    public virtual int GetImageIndex()
    {
      if (property.IsEnumType)
        return 2;
      else if (property.IsComplexType)
        return 1;
      else
        return 0;
    }

    #endregion
  }
}
