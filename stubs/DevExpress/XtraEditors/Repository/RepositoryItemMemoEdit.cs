// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        internal static readonly EditorClassInfo MemoEditInfo = new EditorClassInfo("MemoEdit", typeof(MemoEdit), typeof(RepositoryItemMemoEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);

        protected override EditorClassInfo EditorClassInfo { get { return MemoEditInfo; } }
        // Lines a grid row shows for this editor; 0 lets the row grow to fit the text.
        public int LinesCount { get; set; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemMemoEdit source = item as RepositoryItemMemoEdit;
            if (source != null) { LinesCount = source.LinesCount; }
        }
    }
}
