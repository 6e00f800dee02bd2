/*
 * Key handling for CustomGridView that leaves Left and Right to an open in-place editor. It also
 * makes Enter on a button-edit cell open the editor and press its button when the editor's text
 * style is not Standard.
 */
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraGrid.Views.Card.Handler;
using Devart.Shell.Utils;
namespace Devart.Shell.Controls
{
  public class CustomGridHandler: DevExpress.XtraGrid.Views.Grid.Handler.GridHandler
  {
    public CustomGridHandler(CustomGridView gridView) : base(gridView)
    {
    }

    public override bool ProcessKey(KeyEventArgs e)
    {
      // KeyData equality matches only unmodified arrows; returning false reports the key as
      // unhandled, so the grid does not move between cells while an editor is open.
      if (View.ActiveEditor != null && (e.KeyData == Keys.Left || e.KeyData == Keys.Right))
        return false;

      return base.ProcessKey(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return && View.FocusedColumn != null && View.FocusedColumn.RealColumnEdit is RepositoryItemButtonEdit)
      {
        // menuOpening records that this Enter opened the editor; in that case, when no button is
        // clicked, the same keystroke is not passed on to the base handler.
        bool menuOpening = false;
        if (!View.IsEditing)
        {
          View.ShowEditor();
          menuOpening = true;
        }

        ButtonEdit buttonEdit = View.ActiveEditor as ButtonEdit;
        if (buttonEdit != null && buttonEdit.Properties.TextEditStyle != TextEditStyles.Standard)
          buttonEdit.DoButtonClickAtPoint(Point.Empty);
        else
          if (!menuOpening)
          base.OnKeyDown(e);
      }
      else
        base.OnKeyDown(e);
    }

  }
}
