// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.FilterEditor
{
  // Edits a view's filter expression; double-clicking a column inserts its name.
  public class FilterBuilder : Form
  {
    private readonly ColumnView view;
    private readonly TextBox text = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
    private readonly ListBox fields = new ListBox { Dock = DockStyle.Left, Width = 140 };
    protected SimpleButton sbOK, sbCancel, sbApply;

    /// <summary>
    /// The menu manager and look-and-feel arguments are ignored, and the filter is edited as plain
    /// text, not as the tree of conditions DevExpress shows.
    /// </summary>
    public FilterBuilder(FilterColumnCollection columns, IDXMenuManager manager, UserLookAndFeel lookAndFeel, ColumnView view, FilterColumn fColumn)
    {
      this.view = view;
      Text = "Filter Builder";
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(460, 260);
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
      sbOK = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 25) };
      sbCancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 25) };
      sbApply = new SimpleButton { Text = "Apply", Size = new Size(75, 25) };
      sbOK.Location = new Point(214, 6);
      sbCancel.Location = new Point(295, 6);
      sbApply.Location = new Point(376, 6);
      sbOK.Anchor = sbCancel.Anchor = sbApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      sbOK.Click += (s, e) => ApplyFilter();
      sbApply.Click += (s, e) => ApplyFilter();
      buttons.Controls.AddRange(new Control[] { sbOK, sbCancel, sbApply });
      if (columns != null)
        foreach (FilterColumn c in columns) fields.Items.Add(new FieldItem(c));
      if (fColumn != null) fields.SelectedIndex = fields.FindStringExact(fColumn.ColumnCaption);
      fields.DoubleClick += (s, e) =>
      {
        FieldItem f = fields.SelectedItem as FieldItem;
        if (f != null) text.SelectedText = "[" + f.Column.FieldName + "] ";
      };
      text.Text = view == null ? string.Empty : view.ActiveFilterString;
      Controls.Add(text);
      Controls.Add(fields);
      Controls.Add(buttons);
      AcceptButton = sbOK;
      CancelButton = sbCancel;
    }

    private void ApplyFilter()
    {
      if (view != null) view.ActiveFilterString = text.Text.Trim();
    }

    private sealed class FieldItem
    {
      public FieldItem(FilterColumn column) { Column = column; }
      public FilterColumn Column { get; private set; }
      public override string ToString() { return Column.ColumnCaption; }
    }
  }
}
