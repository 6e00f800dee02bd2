// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Collections;

namespace DevExpress.XtraEditors.Controls
{
    // The items added to a list box by hand.
    public class ListBoxItemCollection : CollectionBase
    {
        int updateCount;
        internal event EventHandler Changed;

        public object this[int index] { get { return List[index]; } set { List[index] = value; } }
        public int Add(object item) { return List.Add(item); }
        public void AddRange(object[] items) { BeginUpdate(); try { foreach (object o in items) List.Add(o); } finally { EndUpdate(); } }
        public void Insert(int index, object item) { List.Insert(index, item); }
        public void Remove(object item) { List.Remove(item); }
        public bool Contains(object item) { return List.Contains(item); }
        public int IndexOf(object item) { return List.IndexOf(item); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount == 0) OnChanged(); }

        protected override void OnClearComplete() { OnChanged(); }
        protected override void OnInsertComplete(int index, object value) { OnChanged(); }
        protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(); }
        void OnChanged() { if (updateCount == 0) Changed?.Invoke(this, EventArgs.Empty); }
    }
}
