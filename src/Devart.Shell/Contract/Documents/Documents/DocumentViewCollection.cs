using System;
using System.Collections.ObjectModel;

namespace Devart.Shell
{
    public class DocumentViewCollection : Collection<IDocumentView>, IDocumentViewCollection
    {
        public IDocumentView this[string name]
        {
            get
            {
                // The comparison is ordinal and case-insensitive. The first match wins because
                // duplicate names are not refused, and a miss returns null.
                foreach (IDocumentView view in this)
                    if (string.Equals(view.Name, name, StringComparison.OrdinalIgnoreCase))
                        return view;
                return null;
            }
        }
    }
}
