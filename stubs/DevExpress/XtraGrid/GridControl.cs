// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraGrid
{
  // A data grid: binds a list (DataTable, IList, BindingList) and shows it through its main view,
  // drawn on a DataGridView cell area with its own vertical scroll bar.
  public class GridControl : ContainerControl, ISupportInitialize
  {
    public const int InvalidRowHandle = int.MinValue;
    public const int NewItemRowHandle = int.MinValue + 1;
    public const int AutoFilterRowHandle = int.MinValue + 2;

    private object dataSource;
    private BaseView mainView, defaultView, focusedView;
    private int initCount;
    private MouseEventHandler pendingMouse;
    private bool forwardPreProcess;
    private readonly List<BaseView> views = new List<BaseView>();

    public GridControl()
    {
      LookAndFeel = new UserLookAndFeel(this);
      RepositoryItems = new RepositoryItemCollection();
      EmbeddedNavigator = new GridControlNavigator(this);
      DragController = new GridDragController();
      Views = new BaseViewCollection(this);
      VScrollBar = new VCrkScrollBar(this);
      VScrollBar.Dock = DockStyle.Right;
      Cells = new GridCellsControl(this);
      Cells.Dock = DockStyle.Fill;
      Controls.Add(Cells);
      Controls.Add(VScrollBar);
      Size = new Size(400, 200);
    }

    internal GridCellsControl Cells { get; private set; }
    internal VCrkScrollBar VScrollBar { get; private set; }
    public UserLookAndFeel LookAndFeel { get; private set; }
    public IDXMenuManager MenuManager { get; set; }
    public RepositoryItemCollection RepositoryItems { get; private set; }
    public GridControlNavigator EmbeddedNavigator { get; private set; }
    public GridDragController DragController { get; private set; }
    public BaseViewCollection Views { get; private set; }
    public BaseViewCollection ViewCollection { get { return Views; } }
    public bool UseDisabledStatePainter { get; set; } = true;
    public bool ServerMode { get { return false; } }
    public bool GridDisposing { get; private set; }
    /// <summary>
    /// Stored but never used in binding in this stub; DevExpress uses it to pick the list within
    /// the data source.
    /// </summary>
    public string DataMember { get; set; }
    public bool IsInitializing { get { return initCount > 0; } }

    public object DataSource
    {
      get { return dataSource; }
      set
      {
        if (dataSource == value) return;
        dataSource = value;
        foreach (BaseView v in views.ToArray())
          if (v is ColumnView && v.ParentView == null) ((ColumnView)v).SetDataSource(value);
      }
    }

    public BaseView MainView
    {
      get { return mainView; }
      set
      {
        if (mainView == value) return;
        mainView = value;
        if (value != null && value.GridControl != this) value.GridControl = this;
        SetDefaultView(value);
        focusedView = value;
      }
    }

    public BaseView DefaultView { get { return defaultView; } }

    // The view the record navigator moves through.
    public ColumnView NavView { get { return (FocusedView ?? defaultView) as ColumnView; } }

    public BaseView FocusedView
    {
      get { return focusedView ?? mainView; }
      set { focusedView = value; }
    }

    // Which view is drawn; set while a preview or print shows another view.
    protected internal void SetDefaultView(BaseView view)
    {
      if (defaultView == view) return;
      ColumnView old = defaultView as ColumnView;
      if (old != null) old.HideEditor();
      defaultView = view;
      if (view is ColumnView && view.ParentView == null && ((ColumnView)view).DataController.DataSource != dataSource)
        ((ColumnView)view).SetDataSource(dataSource);
      Cells.SyncWithView();
    }

    internal void OnViewAdded(BaseView view)
    {
      if (view.GridControl != this) view.GridControl = this;
      if (mainView == null) MainView = view;
    }

    internal List<BaseView> ViewList { get { return views; } }

    /// <summary>
    /// Any point inside the client area gives the drawn view in this stub; DevExpress gives the
    /// view, master or detail, under the point.
    /// </summary>
    public BaseView GetViewAt(Point pt)
    {
      return ClientRectangle.Contains(pt) ? defaultView : null;
    }

    internal Rectangle GetCellBounds(ColumnView view, int rowHandle, GridColumn column)
    {
      return view == defaultView ? Cells.GetCellBounds(rowHandle, column) : Rectangle.Empty;
    }

    public virtual void BeginInit() { initCount++; }

    public virtual void EndInit()
    {
      if (initCount > 0 && --initCount == 0) Cells.SyncWithView();
    }

    void ISupportInitialize.BeginInit() { BeginInit(); }
    void ISupportInitialize.EndInit() { EndInit(); }

    public void RefreshDataSource()
    {
      foreach (BaseView v in views.ToArray()) if (v is ColumnView) ((ColumnView)v).RefreshData();
    }

    public virtual void ShowPrintPreview()
    {
      PrintableComponentLink link = new PrintableComponentLink(new PrintingSystem());
      link.Component = this;
      link.ShowPreviewDialog(this, LookAndFeel);
    }

    public virtual void Print()
    {
      PrintableComponentLink link = new PrintableComponentLink(new PrintingSystem());
      link.Component = this;
      link.Print();
    }

    // Rows of the drawn view as text, for printing: visible columns, data and group rows.
    internal void GetPrintTable(out string[] headers, out List<string[]> rows)
    {
      ColumnView view = defaultView as ColumnView;
      rows = new List<string[]>();
      if (view == null) { headers = new string[0]; return; }
      List<GridColumn> cols = view.VisibleColumns;
      headers = cols.ConvertAll(c => c.Caption).ToArray();
      for (int i = 0; i < view.RowCount; i++)
      {
        int h = view.GetVisibleRowHandle(i);
        string[] r = new string[cols.Count];
        if (h < 0) r[0] = "\u0001" + view.GetGroupRowDisplayText(h);
        else for (int c = 0; c < cols.Count; c++) r[c] = view.GetRowCellDisplayText(h, cols[c]);
        rows.Add(r);
      }
    }

    #region input from the cell area
    // The cell area passes its input here first: the grid's events and overrides run, then the
    // view's handlers, then (unless handled) the cell area's own processing.
    internal void ForwardMouseDown(MouseEventArgs e, MouseEventHandler defaultAction)
    {
      pendingMouse = defaultAction;
      try { OnMouseDown(e); } finally { pendingMouse = null; }
    }

    internal void ForwardMouseUp(MouseEventArgs e, MouseEventHandler defaultAction)
    {
      pendingMouse = defaultAction;
      try { OnMouseUp(e); } finally { pendingMouse = null; }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      MouseEventHandler action = pendingMouse;
      pendingMouse = null;
      base.OnMouseDown(e);
      DXMouseEventArgs dx = DXMouseEventArgs.GetMouseArgs(e);
      ColumnView view = defaultView as ColumnView;
      if (view != null) view.RaiseMouseDown(dx);
      if (!dx.Handled)
      {
        if (view != null) view.ProcessMouseDown(dx);
        if (action != null) action(this, e);
        if (view != null) view.ProcessMouseDownAfter(dx);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      MouseEventHandler action = pendingMouse;
      pendingMouse = null;
      base.OnMouseUp(e);
      DXMouseEventArgs dx = DXMouseEventArgs.GetMouseArgs(e);
      if (defaultView != null) defaultView.RaiseMouseUp(dx);
      if (!dx.Handled && action != null) action(this, e);
    }

    internal void ForwardMouseMove(MouseEventArgs e)
    {
      OnMouseMove(e);
      if (defaultView != null) defaultView.RaiseMouseMove(DXMouseEventArgs.GetMouseArgs(e));
    }

    internal void ForwardMouseLeave(EventArgs e)
    {
      OnMouseLeave(e);
      if (defaultView != null) defaultView.RaiseMouseLeave(e);
    }

    internal void ForwardClick(EventArgs e)
    {
      OnClick(e);
      if (defaultView != null) defaultView.RaiseClick(e);
    }

    internal void ForwardDoubleClick(MouseEventArgs e)
    {
      OnDoubleClick(e);
      DXMouseEventArgs dx = DXMouseEventArgs.GetMouseArgs(e);
      if (defaultView != null) defaultView.RaiseDoubleClick(dx);
      ColumnView view = defaultView as ColumnView;
      if (!dx.Handled && view != null) view.ProcessDoubleClick(dx);
    }

    internal bool ForwardKeyDown(KeyEventArgs e)
    {
      OnKeyDown(e);
      if (e.Handled) return true;
      ColumnView view = defaultView as ColumnView;
      return view != null && view.Handler.ProcessKey(e);
    }

    internal bool ForwardKeyUp(KeyEventArgs e)
    {
      OnKeyUp(e);
      if (!e.Handled && defaultView != null) defaultView.RaiseKeyUp(e);
      return e.Handled;
    }

    internal bool ForwardKeyPress(KeyPressEventArgs e)
    {
      OnKeyPress(e);
      if (e.Handled) return true;
      ColumnView view = defaultView as ColumnView;
      return view != null && view.Handler.ProcessKeyPress(e);
    }

    internal void ForwardContextMenu(ref Message m) { WndProc(ref m); }

    internal bool ForwardPreProcessMessage(ref Message msg)
    {
      forwardPreProcess = true;
      try { return PreProcessMessage(ref msg); } finally { forwardPreProcess = false; }
    }

    public override bool PreProcessMessage(ref Message msg)
    {
      if (forwardPreProcess)
      {
        forwardPreProcess = false;
        return Cells.BasePreProcessMessage(ref msg);
      }
      return base.PreProcessMessage(ref msg);
    }
    #endregion

    // Controls put on the grid (an empty-list label) lie over the cells.
    protected override void OnControlAdded(ControlEventArgs e)
    {
      base.OnControlAdded(e);
      if (e.Control != Cells && e.Control != VScrollBar) e.Control.BringToFront();
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (!Cells.ContainsFocus) Cells.Focus();
    }

    protected override void Dispose(bool disposing)
    {
      GridDisposing = true;
      if (disposing)
        foreach (BaseView v in views.ToArray()) v.Dispose();
      base.Dispose(disposing);
    }
  }
}
