// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Card
{
  // The quick customization popup of a card view: a checked list of the fields to show.
  public class CardQuickCustomizationForm : Form
  {
    private readonly CardView view;
    private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

    public CardQuickCustomizationForm(CardView view)
    {
      this.view = view;
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      Size = new Size(180, 240);
      Text = "Customize";
      foreach (GridColumn c in view.Columns) if (c.OptionsColumn.ShowInCustomizationForm) list.Items.Add(c, c.Visible);
      list.ItemCheck += (s, e) => ((GridColumn)list.Items[e.Index]).Visible = e.NewValue == CheckState.Checked;
      Controls.Add(list);
    }

    public CardView View { get { return view; } }

    // The popup's editor settings; CloseOnOuterMouseClick makes a click elsewhere close it.
    protected virtual RepositoryItemPopupBase CreateRepositoryItem() { return new RepositoryItemPopupContainerEdit(); }

    internal void ShowAt(Point location)
    {
      RepositoryItemPopupContainerEdit ri = CreateRepositoryItem() as RepositoryItemPopupContainerEdit;
      if (ri != null && ri.CloseOnOuterMouseClick) Deactivate += (s, e) => Close();
      Location = location;
      Show(view.GridControl == null ? null : view.GridControl.FindForm());
    }
  }
}
