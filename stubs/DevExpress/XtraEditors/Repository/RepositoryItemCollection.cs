// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Repository
{
    // The repository items a grid or bar manager keeps for its columns and edit items.
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem item in items) if (!Contains(item)) Add(item); }

        public RepositoryItem this[string name]
        {
            get { foreach (RepositoryItem item in this) if (item.Name == name) return item; return null; }
        }
    }
}
