// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Popup
{
    // The dropdown of a PopupContainerEdit: the editor's PopupControl above an optional OK/Close bar.
    public class PopupContainerForm : PopupBaseForm
    {
        protected bool fShowOkButton;
        protected BlobCloseButtonStyle fCloseButtonStyle;
        readonly Panel buttonBar;
        readonly PopupContainerControl popupControl;
        Control oldParent;
        Size controlSize;

        public PopupContainerForm(PopupContainerEdit ownerEdit) : base(ownerEdit)
        {
            fCloseButtonStyle = ownerEdit.Properties.ShowPopupCloseButton ? BlobCloseButtonStyle.Glyph : BlobCloseButtonStyle.None;
            popupControl = ownerEdit.Properties.PopupControl;
            OkButton = new SimpleButton();
            OkButton.Text = "OK";
            OkButton.Click += delegate { OwnerEdit.ClosePopup(PopupCloseMode.Normal); };
            CloseButton = new SimpleButton();
            CloseButton.Text = "Cancel";
            CloseButton.Click += delegate { OwnerEdit.CancelPopup(); };
            buttonBar = new Panel();
            buttonBar.Dock = DockStyle.Bottom;
            buttonBar.Height = 30;
            buttonBar.Controls.Add(OkButton);
            buttonBar.Controls.Add(CloseButton);
            buttonBar.Resize += delegate { LayoutButtons(); };
            Padding = new Padding(1);
            Controls.Add(buttonBar);
        }

        public new PopupContainerEdit OwnerEdit { get { return (PopupContainerEdit)base.OwnerEdit; } }
        public SimpleButton OkButton { get; private set; }
        public SimpleButton CloseButton { get; private set; }

        // QueryResultValue lets the caller say what the popup's content gives as the value.
        public override object ResultValue
        {
            get
            {
                QueryResultValueEventArgs e = new QueryResultValueEventArgs(OwnerEdit.EditValue);
                OwnerEdit.Properties.RaiseQueryResultValue(e);
                return e.Value;
            }
        }

        bool HasButtonBar { get { return fShowOkButton || fCloseButtonStyle != BlobCloseButtonStyle.None; } }

        protected override Size ContentSize
        {
            get { return new Size(Math.Max(controlSize.Width, OwnerEdit.Width), controlSize.Height + (HasButtonBar ? buttonBar.Height : 0) + 2); }
        }

        void LayoutButtons()
        {
            int x = buttonBar.ClientSize.Width - 4;
            foreach (SimpleButton b in new[] { CloseButton, OkButton })
            {
                if (!b.Visible) continue;
                int w = b.Text.Length <= 1 ? 24 : 75;
                b.SetBounds(x - w, 4, w, buttonBar.Height - 8);
                x -= w + 4;
            }
        }

        public override void ShowPopupForm()
        {
            OkButton.Visible = fShowOkButton;
            CloseButton.Visible = fCloseButtonStyle != BlobCloseButtonStyle.None;
            if (fCloseButtonStyle == BlobCloseButtonStyle.Glyph) CloseButton.Text = "\u00d7";
            buttonBar.Visible = HasButtonBar;
            oldParent = popupControl.Parent;
            controlSize = popupControl.Size;
            popupControl.OwnerEdit = OwnerEdit;
            popupControl.Dock = DockStyle.Fill;
            Controls.Add(popupControl);
            popupControl.BringToFront();
            popupControl.Visible = true;
            base.ShowPopupForm();
            LayoutButtons();
            popupControl.SelectNextControl(null, true, true, true, true);
        }

        // The popup control goes back where it was, so that disposing the form leaves it alive.
        public override void HidePopupForm()
        {
            base.HidePopupForm();
            popupControl.Visible = false;
            Controls.Remove(popupControl);
            popupControl.Dock = DockStyle.None;
            popupControl.Size = controlSize;
            if (oldParent != null && !oldParent.IsDisposed) oldParent.Controls.Add(popupControl);
        }
    }
}
