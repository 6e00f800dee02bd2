// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Filtering
{
    // A column a filter can test: its field, caption, value type and the editor for its values.
    public class FilterColumn
    {
        public FilterColumn(string fieldName, string caption, Type columnType, RepositoryItem columnEditor)
        {
            FieldName = fieldName; ColumnCaption = caption ?? fieldName; ColumnType = columnType ?? typeof(object); ColumnEditor = columnEditor;
        }

        public virtual string FieldName { get; private set; }
        public virtual string ColumnCaption { get; private set; }
        public virtual Type ColumnType { get; private set; }
        public virtual RepositoryItem ColumnEditor { get; private set; }

        public override string ToString() { return ColumnCaption; }
    }
}
