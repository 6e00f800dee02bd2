// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        internal static readonly EditorClassInfo ComboBoxInfo = new EditorClassInfo("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        static readonly object selectedIndexChanged = new object(), selectedValueChanged = new object(), drawItem = new object();
        bool autoComplete = true;

        // The setting that Ctrl+mouse wheel steps through the items (kept for the editors made from it).
        public bool UseCtrlScroll { get; set; }

        public RepositoryItemComboBox()
        {
            Items = CreateItemCollection();
            Items.CollectionChanged += delegate { OnPropertiesChanged(); };
        }

        protected override EditorClassInfo EditorClassInfo { get { return ComboBoxInfo; } }
        protected virtual ComboBoxItemCollection CreateItemCollection() { return new ComboBoxItemCollection(); }
        public ComboBoxItemCollection Items { get; private set; }
        // Typing completes the text with the first item that starts with it.
        public bool AutoComplete { get { return autoComplete; } set { autoComplete = value; } }
        public bool CaseSensitiveSearch { get; set; }
        // How many items the dropdown shows before it scrolls.
        public int DropDownRows { get; set; } = 7;

        public event EventHandler SelectedIndexChanged { add { Events.AddHandler(selectedIndexChanged, value); } remove { Events.RemoveHandler(selectedIndexChanged, value); } }
        public event EventHandler SelectedValueChanged { add { Events.AddHandler(selectedValueChanged, value); } remove { Events.RemoveHandler(selectedValueChanged, value); } }
        public event ListBoxDrawItemEventHandler DrawItem { add { Events.AddHandler(drawItem, value); } remove { Events.RemoveHandler(drawItem, value); } }

        protected internal virtual void RaiseSelectedIndexChanged(EventArgs e) { RaiseEvent(selectedIndexChanged, e); }
        protected internal virtual void RaiseSelectedValueChanged(EventArgs e) { RaiseEvent(selectedValueChanged, e); }
        protected internal virtual void RaiseDrawItem(ListBoxDrawItemEventArgs e) { (Events[drawItem] as ListBoxDrawItemEventHandler)?.Invoke(EventSender, e); }

        // The index in Items of an edit value, or -1.
        protected internal virtual int IndexOfValue(object editValue) { return editValue == null ? -1 : Items.IndexOf(editValue); }
        // The edit value that choosing an item gives.
        protected internal virtual object ValueOfItem(object item) { return item; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemComboBox source = item as RepositoryItemComboBox;
            if (source == null) return;
            autoComplete = source.autoComplete; CaseSensitiveSearch = source.CaseSensitiveSearch;
            Items.Assign(source.Items);
        }
    }
}
