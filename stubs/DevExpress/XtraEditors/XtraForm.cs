// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors
{
    // A form with a paint style of its own (LookAndFeel) for the controls that follow it.
    public class XtraForm : Form
    {
        UserLookAndFeel lookAndFeel;

        public UserLookAndFeel LookAndFeel { get { return lookAndFeel ?? (lookAndFeel = new UserLookAndFeel(this)); } }
    }
}
