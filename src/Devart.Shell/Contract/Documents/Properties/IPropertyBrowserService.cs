using System;
using System.Collections;

namespace Devart.Shell
{
    public interface IPropertyBrowserService
    {
        bool AllowShowDescription { get; set; }
        object SelectedObject { get; set; }
        ICollection SelectedObjects { get; set; }
        IWindow Window { get; }
        void ClearSelectedObject();
        void UpdateSelectedObject(bool force);
        event BrowseObjectChangedEventHandler SelectionChanged;
        event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;
    }
}
