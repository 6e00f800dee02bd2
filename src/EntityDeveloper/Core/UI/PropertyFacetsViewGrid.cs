using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;

namespace EntityDeveloper.EditorDialogs
{
  // The Facets view of a class's properties: max length, fixed length, unicode, precision and
  // scale; a cell is editable when its property allows that facet.
  public class PropertyFacetsViewGrid : BasePropertyViewGrid
  {
    protected TreeListColumn tlcMaxLength, tlcFixedLength, tlcUnicode, tlcPrecision, tlcScale;
    protected RepositoryItemCheckEdit riCheck = new RepositoryItemCheckEdit();

    public PropertyFacetsViewGrid(ContextModel model) : base(model)
    {
      // The check-box editor is registered with the grid before the columns that use it are
      // created.
      RepositoryItems.Add(riCheck);
      tlcMaxLength = PropertyGridColumns.Create("tlcMaxLength", "Max Length", 1);
      tlcFixedLength = PropertyGridColumns.Create("tlcFixedLength", "Fixed Length", 2, riCheck);
      tlcUnicode = PropertyGridColumns.Create("tlcUnicode", "Unicode", 3, riCheck);
      tlcPrecision = PropertyGridColumns.Create("tlcPrecision", "Precision", 4);
      tlcScale = PropertyGridColumns.Create("tlcScale", "Scale", 5);
      Columns.AddRange(new[] { tlcMaxLength, tlcFixedLength, tlcUnicode, tlcPrecision, tlcScale });
      // Which facets are editable depends on the focused row, so this is recomputed on every focus
      // change; Init does it once for the first row.
      AfterFocusNode += (s, e) => SetColumnsEditable();
    }

    /// <summary>
    /// Only a BaseClass has property rows; any other value gives no data source.
    /// </summary>
    protected override ITreeListData CreateTreeDataSource(object value)
    {
      return value is BaseClass ? new PropertyFacetsViewDataSource((BaseClass)value) : null;
    }

    protected override void Init()
    {
      base.Init();
      SetColumnsEditable();
    }

    /// <summary>
    /// With no focused node, or a row that is not a property row, every facet column is read-only.
    /// </summary>
    void SetColumnsEditable()
    {
      IPropertyDataSource row = FocusedNode == null ? null : FocusedNode.GetValue(tlcObject) as IPropertyDataSource;
      Property p = row == null ? null : row.Property;
      tlcMaxLength.OptionsColumn.AllowEdit = p != null && p.MaxLengthCanBeEdit;
      tlcFixedLength.OptionsColumn.AllowEdit = p != null && p.FixedLengthCanBeEdit;
      tlcUnicode.OptionsColumn.AllowEdit = p != null && p.UnicodeCanBeEdit;
      tlcPrecision.OptionsColumn.AllowEdit = p != null && p.PrecisionCanBeEdit;
      tlcScale.OptionsColumn.AllowEdit = p != null && p.ScaleCanBeEdit;
    }
  }
}
