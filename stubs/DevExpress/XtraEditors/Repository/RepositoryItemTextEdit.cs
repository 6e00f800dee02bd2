// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        internal static readonly EditorClassInfo TextEditInfo = new EditorClassInfo("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        public RepositoryItemTextEdit() { Mask = new MaskProperties(); }

        protected override EditorClassInfo EditorClassInfo { get { return TextEditInfo; } }
        public MaskProperties Mask { get; private set; }
        public bool ValidateOnEnterKey { get; set; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemTextEdit source = item as RepositoryItemTextEdit;
            if (source == null) return;
            ValidateOnEnterKey = source.ValidateOnEnterKey;
            Mask.Assign(source.Mask);
        }
    }
}
