// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // A popup editor whose dropdown shows a PopupContainerControl the caller fills.
    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        internal static readonly EditorClassInfo PopupContainerInfo = new EditorClassInfo("PopupContainerEdit", typeof(PopupContainerEdit), typeof(RepositoryItemPopupContainerEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        static readonly object queryResultValue = new object(), queryDisplayText = new object();

        protected override EditorClassInfo EditorClassInfo { get { return PopupContainerInfo; } }
        public PopupContainerControl PopupControl { get; set; }

        public event QueryResultValueEventHandler QueryResultValue { add { Events.AddHandler(queryResultValue, value); } remove { Events.RemoveHandler(queryResultValue, value); } }
        public event QueryDisplayTextEventHandler QueryDisplayText { add { Events.AddHandler(queryDisplayText, value); } remove { Events.RemoveHandler(queryDisplayText, value); } }

        protected internal virtual void RaiseQueryResultValue(QueryResultValueEventArgs e) { (Events[queryResultValue] as QueryResultValueEventHandler)?.Invoke(EventSender, e); }

        public override string GetDisplayText(object editValue)
        {
            QueryDisplayTextEventArgs e = new QueryDisplayTextEventArgs(editValue, base.GetDisplayText(editValue));
            (Events[queryDisplayText] as QueryDisplayTextEventHandler)?.Invoke(EventSender, e);
            return e.DisplayText;
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemPopupContainerEdit source = item as RepositoryItemPopupContainerEdit;
            if (source != null) PopupControl = source.PopupControl;
        }
    }
}
