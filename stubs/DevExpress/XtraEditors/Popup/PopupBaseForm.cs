// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Popup
{
    // The borderless form a popup editor drops down under itself; leaving it closes it.
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            Font = ownerEdit.Font;
            if (ownerEdit.Properties.PopupSizeable)
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                ControlBox = false;
                Text = string.Empty;
            }
        }

        // Where a sizeable popup keeps the size the user gave it (in the item's PropertyStore).
        protected virtual string PopupSizeKey { get { return "PopupSize"; } }

        public PopupBaseEdit OwnerEdit { get; private set; }
        // The value the popup gives the editor when closed with acceptance.
        public virtual object ResultValue { get { return OwnerEdit.EditValue; } }

        // The popup's size: Properties.PopupFormSize where set, at least the editor's width.
        protected virtual Size CalcFormSize(Size contentSize)
        {
            if (OwnerEdit.Properties.PopupSizeable && OwnerEdit.Properties.PropertyStore[PopupSizeKey] is Size)
                return (Size)OwnerEdit.Properties.PropertyStore[PopupSizeKey];
            Size s = OwnerEdit.Properties.PopupFormSize;
            int w = s.Width > 0 ? s.Width : Math.Max(contentSize.Width, OwnerEdit.Width);
            int h = s.Height > 0 ? s.Height : contentSize.Height;
            return new Size(w, h);
        }

        protected virtual Size ContentSize { get { return new Size(OwnerEdit.Width, 150); } }

        public virtual void ShowPopupForm()
        {
            Size = CalcFormSize(ContentSize);
            Point p = OwnerEdit.PointToScreen(new Point(0, OwnerEdit.Height));
            Rectangle screen = Screen.FromControl(OwnerEdit).WorkingArea;
            if (p.Y + Height > screen.Bottom) p.Y = OwnerEdit.PointToScreen(Point.Empty).Y - Height;
            if (p.X + Width > screen.Right) p.X = Math.Max(screen.Left, screen.Right - Width);
            Location = p;
            Form owner = OwnerEdit.FindForm();
            if (owner != null) Show(owner); else Show();
            Activate();
        }

        public virtual void HidePopupForm()
        {
            if (OwnerEdit.Properties.PopupSizeable)
                OwnerEdit.Properties.PropertyStore[PopupSizeKey] = Size;
            Hide();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (Visible && OwnerEdit.PopupForm == this && OwnerEdit.Properties.CloseOnOuterMouseClick)
                BeginInvoke(new MethodInvoker(delegate { if (OwnerEdit.PopupForm == this) OwnerEdit.ClosePopup(PopupCloseMode.Immediate); }));
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape) { OwnerEdit.CancelPopup(); return true; }
            if (keyData == Keys.Enter) { OwnerEdit.ClosePopup(PopupCloseMode.Normal); return true; }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
