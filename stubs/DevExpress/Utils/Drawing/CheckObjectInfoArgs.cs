// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    public class CheckObjectInfoArgs : StyleObjectInfoArgs
    {
        public CheckObjectInfoArgs(AppearanceObject appearance) : base(appearance)
        {
        }

        public CheckState CheckState { get; set; }
    }
}
