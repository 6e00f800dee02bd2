// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
  // A way of showing a grid's rows; the view bound to a GridControl draws into its cell area.
  public abstract class BaseView : Component, ISupportInitialize
  {
    private GridControl gridControl;
    private int updateCount, dataUpdateCount, syncCount, initCount;
    private BorderStyles borderStyle = BorderStyles.Default;

    public string Name { get; set; } = string.Empty;
    public object Tag { get; set; }
    public BaseView ParentView { get; internal set; }
    public int SourceRowHandle { get; internal set; } = GridControl.InvalidRowHandle;
    public int DetailLevel { get { return ParentView == null ? 0 : ParentView.DetailLevel + 1; } }
    public GridControl ViewRepository { get { return gridControl; } }
    public UserLookAndFeel LookAndFeel { get { return gridControl == null ? null : gridControl.LookAndFeel; } }
    public bool IsInitializing { get { return initCount > 0; } }
    public bool IsLockUpdate { get { return updateCount > 0; } }
    protected bool IsDataUpdateLocked { get { return dataUpdateCount > 0; } }
    protected bool CanSynchronized { get { return syncCount == 0; } }
    protected static Keys ModifierKeys { get { return Control.ModifierKeys; } }
    protected static MouseButtons MouseButtons { get { return Control.MouseButtons; } }

    public BorderStyles BorderStyle
    {
      get { return borderStyle; }
      set { borderStyle = value; LayoutChanged(); }
    }

    public GridControl GridControl
    {
      get { return gridControl; }
      set { SetGridControl(value); }
    }

    public virtual void SetGridControl(GridControl control)
    {
      if (gridControl == control) return;
      if (gridControl != null) gridControl.Views.Remove(this);
      gridControl = control;
      if (control != null && !control.Views.Contains(this)) control.Views.Add(this);
      OnGridControlChanged();
    }

    protected virtual void OnGridControlChanged() { }

    // True while this view is the one drawn by its grid control.
    public bool IsVisible { get { return gridControl != null && gridControl.DefaultView == this; } }

    public BaseViewInfo ViewInfo { get { return GetViewInfo(); } }
    protected abstract BaseViewInfo GetViewInfo();

    public abstract int RowCount { get; }
    public abstract int DataRowCount { get; }
    public virtual bool IsEmpty { get { return RowCount == 0; } }

    public virtual void BeginInit() { initCount++; }
    public virtual void EndInit() { if (initCount > 0 && --initCount == 0) OnEndInit(); }
    protected virtual void OnEndInit() { LayoutChanged(); }

    public virtual void BeginUpdate() { updateCount++; }
    public virtual void EndUpdate() { if (updateCount > 0) EndUpdateCore(true); }
    public virtual void CancelUpdate() { if (updateCount > 0) updateCount--; }

    protected internal virtual void EndUpdateCore(bool synchronized)
    {
      if (updateCount > 0) updateCount--;
      if (updateCount == 0) LayoutChanged();
    }

    public virtual void BeginDataUpdate() { dataUpdateCount++; BeginUpdate(); OnBeginDataUpdate(); }
    public virtual void EndDataUpdate() { EndDataUpdateCore(false); }

    protected virtual void EndDataUpdateCore(bool sortOnly)
    {
      if (dataUpdateCount == 0) return;
      dataUpdateCount--;
      OnEndDataUpdate();
      EndUpdate();
    }

    protected virtual void OnBeginDataUpdate() { }
    protected virtual void OnEndDataUpdate() { }

    public void BeginSynchronization() { syncCount++; }
    public void EndSynchronization() { if (syncCount > 0) syncCount--; }

    // Other views of the same grid that share its columns follow the changed settings.
    protected virtual void OnViewPropertiesChanged(SynchronizationMode mode) { }

    public virtual void LayoutChanged() { if (IsVisible && !IsLockUpdate) gridControl.Cells.Invalidate(); }
    public virtual void RefreshData() { LayoutChanged(); }
    public virtual void Invalidate() { if (IsVisible) gridControl.Cells.Invalidate(); }

    protected internal virtual BaseView CreateInstance()
    {
      return (BaseView)Activator.CreateInstance(GetType());
    }

    public virtual void Focus()
    {
      if (gridControl == null) return;
      gridControl.FocusedView = this;
      gridControl.Cells.Focus();
    }

    public event MouseEventHandler MouseDown;
    public event MouseEventHandler MouseUp;
    public event MouseEventHandler MouseMove;
    public event EventHandler MouseEnter;
    public event EventHandler MouseLeave;
    public event EventHandler Click;
    public event EventHandler DoubleClick;
    public event KeyEventHandler KeyDown;
    public event KeyEventHandler KeyUp;
    public event KeyPressEventHandler KeyPress;
    public event EventHandler GotFocus;
    public event EventHandler LostFocus;

    protected internal virtual void RaiseMouseDown(MouseEventArgs e) { if (MouseDown != null) MouseDown(this, e); }
    protected internal virtual void RaiseMouseUp(MouseEventArgs e) { if (MouseUp != null) MouseUp(this, e); }
    protected internal virtual void RaiseMouseMove(MouseEventArgs e) { if (MouseMove != null) MouseMove(this, e); }
    protected internal virtual void RaiseMouseEnter(EventArgs e) { if (MouseEnter != null) MouseEnter(this, e); }
    protected internal virtual void RaiseMouseLeave(EventArgs e) { if (MouseLeave != null) MouseLeave(this, e); }
    protected internal virtual void RaiseClick(EventArgs e) { if (Click != null) Click(this, e); }
    protected internal virtual void RaiseDoubleClick(EventArgs e) { if (DoubleClick != null) DoubleClick(this, e); }
    protected internal virtual void RaiseKeyDown(KeyEventArgs e) { if (KeyDown != null) KeyDown(this, e); }
    protected internal virtual void RaiseKeyUp(KeyEventArgs e) { if (KeyUp != null) KeyUp(this, e); }
    protected internal virtual void RaiseKeyPress(KeyPressEventArgs e) { if (KeyPress != null) KeyPress(this, e); }
    protected internal virtual void RaiseGotFocus(EventArgs e) { if (GotFocus != null) GotFocus(this, e); }
    protected internal virtual void RaiseLostFocus(EventArgs e) { if (LostFocus != null) LostFocus(this, e); }

    protected override void Dispose(bool disposing)
    {
      if (disposing && gridControl != null && !gridControl.GridDisposing) SetGridControl(null);
      base.Dispose(disposing);
    }
  }
}
