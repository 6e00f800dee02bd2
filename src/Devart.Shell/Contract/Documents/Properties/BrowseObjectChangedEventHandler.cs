using System.Collections;

namespace Devart.Shell
{
    /// <summary>
    /// Both selections are passed, so handlers can compare the old objects with the new ones.
    /// </summary>
    public delegate void BrowseObjectChangedEventHandler(ICollection newSelection, ICollection oldSelection);
}
