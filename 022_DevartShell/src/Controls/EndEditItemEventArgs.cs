/*
 * Immutable event data reporting how an item edit ended: whether it was canceled, the edited text
 * and the item's index, all fixed at construction and exposed read-only.
 */
using System;

namespace Devart.Shell.Controls
{
    public class EndEditItemEventArgs : EventArgs
    {
        private bool canceled;
        private string newText;
        private int index;

        public EndEditItemEventArgs(bool canceled, string newText, int index)
        {
            this.canceled = canceled;
            this.newText = newText;
            this.index = index;
        }

        public bool Canceled
        {
            get { return canceled; }
        }

        public string NewText
        {
            get { return newText; }
        }
        
        public int Index
        {
            get { return index; }
        }
    }
}
