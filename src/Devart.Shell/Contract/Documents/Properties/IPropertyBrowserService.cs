using System;
using System.Collections;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("BAD77579-A13E-588B-B7B9-73A3141A3843")]
    public interface IPropertyBrowserService
    {
        bool AllowShowDescription { get; set; }
        /// <summary>
        /// SelectedObject and SelectedObjects are two views of one selection, and SelectionChanged
        /// reports it.
        /// </summary>
        object SelectedObject { get; set; }
        ICollection SelectedObjects { get; set; }
        IWindow Window { get; }
        void ClearSelectedObject();
        void UpdateSelectedObject(bool force);
        event BrowseObjectChangedEventHandler SelectionChanged;
        /// <summary>
        /// Lets handlers filter the list of objects offered for selection.
        /// </summary>
        event EventHandler<SelectableListFilterEventArgs> SelectableListFilter;
    }
}
