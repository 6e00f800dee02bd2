// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A combo box whose validated texts go to the top of its list (most recent first).
    public class MRUEdit : ComboBoxEdit
    {
        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemMRUEdit.MRUEditInfo; } }
        public new RepositoryItemMRUEdit Properties { get { return (RepositoryItemMRUEdit)base.Properties; } }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            Properties.AddMRUItem(EditValue as string ?? Text);
        }
    }
}
