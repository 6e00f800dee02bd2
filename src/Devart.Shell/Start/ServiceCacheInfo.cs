using System;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    /// Head of one service's block in the UI cache file: the service and the length of its data.
    [StructLayout(LayoutKind.Sequential)]
    internal struct ServiceCacheInfo
    {
        public Guid ServiceId;
        public int Length;

        public ServiceCacheInfo(Guid serviceId, int length)
        {
            ServiceId = serviceId;
            Length = length;
        }
    }
}
