// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A multi-line text editor.
    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            MaskBox.Multiline = true;
            MaskBox.AcceptsReturn = true;
            MaskBox.WordWrap = true;
            MaskBox.ScrollBars = ScrollBars.Vertical;
            Properties.AutoHeight = false;
            Size = new Size(100, 96);
        }

        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemMemoEdit.MemoEditInfo; } }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
    }
}
