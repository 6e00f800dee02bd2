// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    // A popup editor that drops down the PopupContainerControl set in Properties.PopupControl.
    public class PopupContainerEdit : PopupBaseEdit
    {
        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemPopupContainerEdit.PopupContainerInfo; } }
        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }

        // Asked for the value the closing popup gives (e.Value).
        public event QueryResultValueEventHandler QueryResultValue { add { Properties.QueryResultValue += value; } remove { Properties.QueryResultValue -= value; } }

        protected override PopupBaseForm CreatePopupForm()
        {
            return Properties.PopupControl == null ? null : new PopupContainerForm(this);
        }
    }
}
