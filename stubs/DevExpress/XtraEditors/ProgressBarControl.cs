// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A bar filled in proportion to Position between Properties.Minimum and Maximum.
    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl() { base.EditValue = 0; Size = new Size(100, 18); SetStyle(ControlStyles.Selectable, false); }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemProgressBar.ProgressBarInfo; } }
        public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }

        public int Position
        {
            get { return EditValue is int ? (int)EditValue : Convert.ToInt32(EditValue ?? 0); }
            set { EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Window, ClientRectangle);
            int range = Properties.Maximum - Properties.Minimum;
            Rectangle r = ContentRect;
            r.Inflate(-1, -1);
            if (range > 0)
            {
                r.Width = (int)((long)r.Width * (Position - Properties.Minimum) / range);
                if (r.Width > 0) e.Graphics.FillRectangle(Enabled ? SystemBrushes.Highlight : SystemBrushes.ControlDark, r);
            }
            base.OnPaint(e);
        }
    }
}
