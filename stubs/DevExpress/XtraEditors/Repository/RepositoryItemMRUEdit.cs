// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // A combo box that remembers the texts entered in it, newest first.
    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
        internal static readonly EditorClassInfo MRUEditInfo = new EditorClassInfo("MRUEdit", typeof(MRUEdit), typeof(RepositoryItemMRUEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        int maxItemCount = 10;

        protected override EditorClassInfo EditorClassInfo { get { return MRUEditInfo; } }
        public int MaxItemCount { get { return maxItemCount; } set { maxItemCount = value; } }

        // Puts a text at the top of the list, dropping the oldest past MaxItemCount.
        internal void AddMRUItem(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Items.BeginUpdate();
            try
            {
                int i = Items.IndexOf(text);
                if (i == 0) return;
                if (i > 0) Items.RemoveAt(i);
                Items.Insert(0, text);
                while (maxItemCount > 0 && Items.Count > maxItemCount) Items.RemoveAt(Items.Count - 1);
            }
            finally { Items.EndUpdate(); }
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemMRUEdit source = item as RepositoryItemMRUEdit;
            if (source != null) maxItemCount = source.maxItemCount;
        }
    }
}
