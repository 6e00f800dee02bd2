using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;

namespace EntityDeveloper.EditorDialogs
{
  // The Validation view of a class's properties: required, length and value ranges, format and
  // expression; a cell is editable when its property allows that rule.
  public class PropertyValidationViewGrid : BasePropertyViewGrid
  {
    protected TreeListColumn tlcValidateRequired, tlcValidateMinLength, tlcValidateMaxLength, tlcValidateMinValue, tlcValidateMaxValue, tlcValidateFormat, tlcValidateExpression;
    protected RepositoryItemCheckEdit riCheck = new RepositoryItemCheckEdit();
    protected RepositoryItemComboBox riFormat = new RepositoryItemComboBox();

    public PropertyValidationViewGrid(ContextModel model) : base(model)
    {
      // Formats can only be picked from the list, never typed.
      riFormat.TextEditStyle = TextEditStyles.DisableTextEditor;
      // The list holds every ValidationFormat value, in the enum's order.
      foreach (ValidationFormat format in Enum.GetValues(typeof(ValidationFormat)))
        riFormat.Items.Add(format);
      RepositoryItems.AddRange(new RepositoryItem[] { riCheck, riFormat });
      tlcValidateRequired = PropertyGridColumns.Create("tlcValidateRequired", "Required", 1, riCheck);
      tlcValidateMinLength = PropertyGridColumns.Create("tlcValidateMinLength", "Min Length", 2);
      tlcValidateMaxLength = PropertyGridColumns.Create("tlcValidateMaxLength", "Max Length", 3);
      tlcValidateMinValue = PropertyGridColumns.Create("tlcValidateMinValue", "Min Value", 4);
      tlcValidateMaxValue = PropertyGridColumns.Create("tlcValidateMaxValue", "Max Value", 5);
      tlcValidateFormat = PropertyGridColumns.Create("tlcValidateFormat", "Format", 6, riFormat);
      tlcValidateExpression = PropertyGridColumns.Create("tlcValidateExpression", "Expression", 7);
      Columns.AddRange(new[] { tlcValidateRequired, tlcValidateMinLength, tlcValidateMaxLength, tlcValidateMinValue, tlcValidateMaxValue, tlcValidateFormat, tlcValidateExpression });
      // Editability follows the focused row and is recomputed on each focus change; Init covers
      // the row focused at start.
      AfterFocusNode += (s, e) => SetColumnsEditable();
    }

    /// <summary>
    /// Only a BaseClass has property rows; any other value gives no data source.
    /// </summary>
    protected override ITreeListData CreateTreeDataSource(object value)
    {
      return value is BaseClass ? new PropertyValidationViewDataSource((BaseClass)value) : null;
    }

    protected override void Init()
    {
      base.Init();
      SetColumnsEditable();
    }

    /// <summary>
    /// With no focused node or no property behind the row, every rule column is read-only.
    /// </summary>
    void SetColumnsEditable()
    {
      IPropertyDataSource row = FocusedNode == null ? null : FocusedNode.GetValue(tlcObject) as IPropertyDataSource;
      Property p = row == null ? null : row.Property;
      tlcValidateRequired.OptionsColumn.AllowEdit = p != null && p.ValidateRequiredCanBeEdit;
      // Min and max length share one flag, so both are editable or neither; the same holds for min
      // and max value below.
      tlcValidateMinLength.OptionsColumn.AllowEdit = tlcValidateMaxLength.OptionsColumn.AllowEdit = p != null && p.ValidateLengthCanBeEdit;
      tlcValidateMinValue.OptionsColumn.AllowEdit = tlcValidateMaxValue.OptionsColumn.AllowEdit = p != null && p.ValidateValueCanBeEdit;
      tlcValidateFormat.OptionsColumn.AllowEdit = p != null && p.ValidateFormatCanBeEdit;
      tlcValidateExpression.OptionsColumn.AllowEdit = p != null && p.ValidateExpressionCanBeEdit;
    }
  }
}
