// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Collections;

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : CollectionBase
    {
        int updateCount;
        public event EventHandler CollectionChanged;

        public object this[int index] { get { return List[index]; } set { List[index] = value; } }
        public int Add(object item) { return List.Add(item); }
        public void AddRange(object[] items) { BeginUpdate(); try { foreach (object o in items) List.Add(o); } finally { EndUpdate(); } }
        public void AddRange(ICollection items) { BeginUpdate(); try { foreach (object o in items) List.Add(o); } finally { EndUpdate(); } }
        public void Insert(int index, object item) { List.Insert(index, item); }
        public void Remove(object item) { List.Remove(item); }
        public bool Contains(object item) { return List.Contains(item); }
        public int IndexOf(object item) { return List.IndexOf(item); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount == 0) OnChanged(); }

        internal void Assign(ComboBoxItemCollection source)
        {
            BeginUpdate();
            try { Clear(); foreach (object o in source) List.Add(o); } finally { EndUpdate(); }
        }

        protected override void OnClearComplete() { OnChanged(); }
        protected override void OnInsertComplete(int index, object value) { OnChanged(); }
        protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(); }
        void OnChanged() { if (updateCount == 0) CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}
