// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A button editor whose action button (or Alt+Down, F4) drops down a popup form under it.
    public class PopupBaseEdit : ButtonEdit
    {
        PopupBaseForm popupForm;
        DateTime closedAt;

        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }
        public bool IsPopupOpen { get { return popupForm != null; } }
        internal PopupBaseForm PopupForm { get { return popupForm; } }

        public event CancelEventHandler QueryPopUp { add { Properties.QueryPopUp += value; } remove { Properties.QueryPopUp -= value; } }
        public event EventHandler Popup { add { Properties.Popup += value; } remove { Properties.Popup -= value; } }
        public event CloseUpEventHandler CloseUp { add { Properties.CloseUp += value; } remove { Properties.CloseUp -= value; } }

        protected virtual PopupBaseForm CreatePopupForm() { return null; }

        public virtual void ShowPopup()
        {
            if (IsPopupOpen || !Enabled || Properties.ReadOnly) return;
            CancelEventArgs e = new CancelEventArgs();
            Properties.RaiseQueryPopUp(e);
            if (e.Cancel) return;
            PopupBaseForm form = CreatePopupForm();
            if (form == null) return;
            popupForm = form;
            form.ShowPopupForm();
            Properties.RaisePopup(EventArgs.Empty);
        }

        public void ClosePopup() { ClosePopup(PopupCloseMode.Normal); }
        public void CancelPopup() { DoClosePopup(PopupCloseMode.Cancel, false); }
        public virtual void ClosePopup(PopupCloseMode closeMode) { DoClosePopup(closeMode, true); }

        // Hides the popup, raises CloseUp with the popup's result and, if accepted, takes it as the edit value.
        protected void DoClosePopup(PopupCloseMode closeMode, bool acceptValue)
        {
            PopupBaseForm form = popupForm;
            if (form == null) return;
            popupForm = null;
            closedAt = DateTime.Now;
            object value = acceptValue ? form.ResultValue : EditValue;
            form.HidePopupForm();
            CloseUpEventArgs e = new CloseUpEventArgs(value, acceptValue, closeMode);
            Properties.RaiseCloseUp(e);
            if (e.AcceptValue) AcceptPopupValue(e.Value);
            form.Dispose();
            if (!IsDisposed && closeMode != PopupCloseMode.Immediate) Focus();
        }

        protected virtual void AcceptPopupValue(object value) { EditValue = value; UpdateMaskBoxText(); }

        void TogglePopup()
        {
            if (IsPopupOpen) ClosePopup();
            // A click that just closed the popup by leaving it does not reopen it.
            else if ((DateTime.Now - closedAt).TotalMilliseconds > 250) ShowPopup();
        }

        protected override void OnClickButton(EditorButton button)
        {
            base.OnClickButton(button);
            if (button.Index == Properties.ActionButtonIndex) TogglePopup();
        }

        protected override void OnTextAreaClick() { if (Properties.ShowDropDown == ShowDropDown.SingleClick) TogglePopup(); }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (Properties.ShowDropDown == ShowDropDown.DoubleClick && !Properties.ReadOnly) TogglePopup();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Down && e.Alt) || e.KeyCode == Keys.F4)
            {
                e.Handled = true;
                if (IsPopupOpen) ClosePopup(); else ShowPopup();
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (IsPopupOpen && !popupForm.ContainsFocus) ClosePopup(PopupCloseMode.Immediate);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && popupForm != null) { popupForm.Dispose(); popupForm = null; }
            base.Dispose(disposing);
        }
    }
}
