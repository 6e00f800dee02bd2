// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }
}
