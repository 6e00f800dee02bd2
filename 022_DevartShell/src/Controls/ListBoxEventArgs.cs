/*
 * Carries the item that was chosen when a ListBox raises its ItemSelected event.
 */
using System;

namespace Devart.Shell.Controls
{
    public class ListBoxEventArgs: EventArgs
    {
        private IListBoxItem selectedItem;
        public IListBoxItem SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
    }
}
