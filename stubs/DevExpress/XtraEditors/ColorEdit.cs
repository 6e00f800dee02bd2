// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // Edits a Color: its button opens the colour dialog; the text shows the colour's name.
    public class ColorEdit : PopupBaseEdit
    {
        public ColorEdit() { EditValue = Color.Empty; }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemColorEdit.ColorEditInfo; } }
        public new RepositoryItemColorEdit Properties { get { return (RepositoryItemColorEdit)base.Properties; } }
        protected override bool IsTextEditable { get { return false; } }

        public Color Color
        {
            get { return EditValue is Color ? (Color)EditValue : Color.Empty; }
            set { EditValue = value; }
        }

        public event EventHandler ColorChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            ColorChanged?.Invoke(this, EventArgs.Empty);
        }

        public override void ShowPopup()
        {
            if (!Enabled || Properties.ReadOnly) return;
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            Properties.RaiseQueryPopUp(e);
            if (e.Cancel) return;
            // This stub opens the system ColorDialog modally. DevExpress ColorEdit instead drops
            // down its own popup of colour palettes.
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = Color;
                dlg.FullOpen = true;
                bool ok = dlg.ShowDialog(FindForm()) == DialogResult.OK;
                Controls.CloseUpEventArgs ce = new Controls.CloseUpEventArgs(ok ? dlg.Color : Color, ok, ok ? PopupCloseMode.Normal : PopupCloseMode.Cancel);
                Properties.RaiseCloseUp(ce);
                if (ce.AcceptValue) { EditValue = ce.Value; UpdateMaskBoxText(); }
            }
        }

        // A swatch of the colour left of its name.
        protected override Rectangle CalcTextRect() { Rectangle r = base.CalcTextRect(); r.X += 20; r.Width -= 20; return r; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle c = ContentRect;
            Rectangle sw = new Rectangle(c.X + 2, c.Y + 2, 15, c.Height - 4);
            if (!Color.IsEmpty) using (SolidBrush b = new SolidBrush(Color)) e.Graphics.FillRectangle(b, sw);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, sw);
        }
    }
}
