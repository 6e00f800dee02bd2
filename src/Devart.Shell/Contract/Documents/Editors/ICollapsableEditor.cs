using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface ICollapsableEditor
    {
        /// <summary>
        /// The region list may be incomplete until the scan completes and RegionScanCompleted
        /// fires.
        /// </summary>
        bool IsRegionScanCompleted { get; }
        IList<ICollapsableRegion> GetCollapsableRegions();
        event EventHandler BeforeCollapseChanged;
        event EventHandler AfterCollapseChanged;
        event EventHandler RegionScanCompleted;
    }
}
