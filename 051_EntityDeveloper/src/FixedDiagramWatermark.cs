/*
 * Diagram watermark whose bounds are checked after every base bounds change, with
 * FixedControlHelper deciding whether corrected values are needed.
 */
using System.Windows.Forms;
using Devart.Diagram;
using Devart.Shell.Utils;

namespace EntityDeveloper
{
    internal class FixedDiagramWatermark : DiagramWatermark
    {
        public FixedDiagramWatermark() : base()
        {
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            // The helper may rewrite x, y, width and height through ref; UpdateBounds then applies
            // those corrected values.
            if (FixedControlHelper.NeedBoundsUpdating(this, ref x, ref y, ref width, ref height, specified))
            {
                base.UpdateBounds(x, y, width, height);
            }
        }
    }
}
