// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Filter
{
  // Asks for one condition on a column (operator and value) and sets it as the column's filter.
  public class FilterCustomDialog : Form
  {
    private static readonly string[] Operators = { "=", "<>", ">", ">=", "<", "<=", "LIKE", "NOT LIKE" };
    private readonly GridColumn column;
    private readonly ComboBox op = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 32), Width = 90 };
    private readonly ComboBox value = new ComboBox { Location = new Point(104, 32), Width = 180 };

    /// <summary>
    /// Offers one condition only; the DevExpress dialog offers two, joined by And or Or.
    /// </summary>
    public FilterCustomDialog(GridColumn column)
    {
      this.column = column;
      Text = "Custom Filter";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimizeBox = MaximizeBox = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(292, 100);
      Controls.Add(new Label { Text = column.Caption, Location = new Point(8, 8), AutoSize = true });
      op.Items.AddRange(Operators);
      op.SelectedIndex = 0;
      Controls.Add(op);
      if (column.View != null) value.Items.AddRange(column.View.GetColumnFilterValues(column, true));
      Controls.Add(value);
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(128, 68) };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(209, 68) };
      ok.Click += (s, e) => Apply();
      Controls.Add(ok);
      Controls.Add(cancel);
      AcceptButton = ok;
      CancelButton = cancel;
    }

    private void Apply()
    {
      string v = value.Text.Replace("'", "''");
      string o = (string)op.SelectedItem;
      if (o.EndsWith("LIKE") && v.IndexOf('%') < 0) v = "%" + v + "%";
      Type t = Nullable.GetUnderlyingType(column.ColumnType) ?? column.ColumnType;
      bool number = (t.IsPrimitive && t != typeof(bool) && t != typeof(char)) || t == typeof(decimal);
      string literal = number && !o.EndsWith("LIKE") ? v : "'" + v + "'";
      column.FilterInfo = new ColumnFilterInfo(string.Format("[{0}] {1} {2}", column.FieldName, o, literal));
    }
  }
}
