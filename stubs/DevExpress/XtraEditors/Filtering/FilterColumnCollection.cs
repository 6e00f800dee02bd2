// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Filtering
{
    public class FilterColumnCollection : Collection<FilterColumn>
    {
        public FilterColumn this[string fieldName]
        {
            get { foreach (FilterColumn c in this) if (c.FieldName == fieldName) return c; return null; }
        }
    }
}
