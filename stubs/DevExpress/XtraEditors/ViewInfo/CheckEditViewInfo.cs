// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public const int CheckSize = 13;

        public CheckEditViewInfo(RepositoryItem item) : base(item) { CheckInfo = new CheckObjectInfoArgs(PaintAppearance); }

        public CheckObjectInfoArgs CheckInfo { get; private set; }
        public CheckState CheckState { get { return ((RepositoryItemCheckEdit)Item).GetStateByValue(EditValue); } }
        // A stand-alone check editor shows its caption beside the box; a grid cell shows the box alone.
        public bool ShowCaption { get; set; }
        public Rectangle CaptionBounds { get; private set; }

        // Places the box (left of the caption, or centred without one) and copies the state into CheckInfo.
        protected override void OnBeginPaint()
        {
            base.OnBeginPaint();
            Rectangle b = Bounds;
            int y = b.Y + (b.Height - CheckSize) / 2;
            int x = ShowCaption ? b.X + 1 : b.X + (b.Width - CheckSize) / 2;
            CheckInfo.Bounds = new Rectangle(x, y, CheckSize, CheckSize);
            CaptionBounds = ShowCaption ? new Rectangle(x + CheckSize + 4, b.Y, b.Right - x - CheckSize - 4, b.Height) : Rectangle.Empty;
            CheckInfo.CheckState = CheckState;
            CheckInfo.State = Enabled ? State : ObjectState.Disabled;
        }

        public override Size CalcBestFit(Graphics g)
        {
            if (!ShowCaption) return new Size(CheckSize + 4, CheckSize + 4);
            Size s = TextRenderer.MeasureText(g, ((RepositoryItemCheckEdit)Item).Caption, PaintFont);
            return new Size(CheckSize + 6 + s.Width + 2, System.Math.Max(CheckSize, s.Height) + 4);
        }
    }
}
