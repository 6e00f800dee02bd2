using System;

namespace Devart.Shell.Wizards
{
    public class WizardNavigationEventArgs : EventArgs
    {
        /// <summary>
        /// pageId is the Id of the target page.
        /// </summary>
        public WizardNavigationEventArgs(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; private set; }
    }
}
