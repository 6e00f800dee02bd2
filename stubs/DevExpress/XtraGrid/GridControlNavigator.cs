// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
  // The record navigator of a grid control: moves the focus and ends or cancels the row edit.
  public class GridControlNavigator : INavigatorOwner
  {
    public class NavigatorButtons
    {
      /// <summary>
      /// Only eight buttons are created here. The DevExpress navigator also has PrevPage, NextPage
      /// and Edit buttons, which this stub lacks.
      /// </summary>
      internal NavigatorButtons(GridControlNavigator owner)
      {
        First = new NavigatorButton(owner, NavigatorButtonType.First);
        Prev = new NavigatorButton(owner, NavigatorButtonType.Prev);
        Next = new NavigatorButton(owner, NavigatorButtonType.Next);
        Last = new NavigatorButton(owner, NavigatorButtonType.Last);
        EndEdit = new NavigatorButton(owner, NavigatorButtonType.EndEdit);
        CancelEdit = new NavigatorButton(owner, NavigatorButtonType.CancelEdit);
        Append = new NavigatorButton(owner, NavigatorButtonType.Append);
        Remove = new NavigatorButton(owner, NavigatorButtonType.Remove);
      }

      public NavigatorButton First { get; private set; }
      public NavigatorButton Prev { get; private set; }
      public NavigatorButton Next { get; private set; }
      public NavigatorButton Last { get; private set; }
      public NavigatorButton EndEdit { get; private set; }
      public NavigatorButton CancelEdit { get; private set; }
      public NavigatorButton Append { get; private set; }
      public NavigatorButton Remove { get; private set; }
    }

    private readonly GridControl grid;

    public GridControlNavigator(GridControl grid)
    {
      this.grid = grid;
      Buttons = new NavigatorButtons(this);
    }

    public string Name { get; set; } = string.Empty;
    public bool Visible { get; set; }
    public NavigatorButtons Buttons { get; private set; }
    public event NavigatorButtonClickEventHandler ButtonClick;

    private ColumnView View { get { return grid.FocusedView as ColumnView; } }

    internal bool IsButtonEnabled(NavigatorButton button)
    {
      ColumnView v = View;
      if (v != null && button.ButtonType == NavigatorButtonType.Append) return v.Editable;
      if (v == null || v.RowCount == 0) return false;
      int i = v.GetVisibleIndex(v.FocusedRowHandle);
      switch (button.ButtonType)
      {
        case NavigatorButtonType.First:
        case NavigatorButtonType.Prev: return i > 0;
        case NavigatorButtonType.Next:
        case NavigatorButtonType.Last: return i < v.RowCount - 1;
        case NavigatorButtonType.Remove: return v.Editable && i >= 0;
        default: return v.IsEditing || IsRowInEdit(v);
      }
    }

    private static bool IsRowInEdit(ColumnView v)
    {
      System.Data.DataRowView r = v.GetRow(v.FocusedRowHandle) as System.Data.DataRowView;
      return r != null && (r.IsEdit || r.IsNew);
    }

    void INavigatorOwner.OnButtonClick(NavigatorButtonClickEventArgs e)
    {
      if (ButtonClick != null) ButtonClick(this, e);
      ColumnView v = View;
      if (e.Handled || v == null) return;
      switch (e.Button.ButtonType)
      {
        case NavigatorButtonType.First: v.MoveFirst(); break;
        case NavigatorButtonType.Prev: v.MovePrev(); break;
        case NavigatorButtonType.Next: v.MoveNext(); break;
        case NavigatorButtonType.Last: v.MoveLast(); break;
        case NavigatorButtonType.EndEdit: v.UpdateCurrentRow(); break;
        case NavigatorButtonType.Append: v.AddNewRow(); break;
        case NavigatorButtonType.Remove: if (v is DevExpress.XtraGrid.Views.Grid.GridView) ((DevExpress.XtraGrid.Views.Grid.GridView)v).DeleteSelectedRows(); break;
        case NavigatorButtonType.CancelEdit:
          v.HideEditor();
          IEditableObject eo = v.GetRow(v.FocusedRowHandle) as IEditableObject;
          if (eo != null) eo.CancelEdit();
          v.Invalidate();
          break;
      }
    }
  }

  public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);
}
