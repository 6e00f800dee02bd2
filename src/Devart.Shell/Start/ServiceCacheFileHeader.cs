using System.Runtime.InteropServices;

namespace Devart.Shell
{
    /// Start of the UI cache file: its magic number and format version.
    [StructLayout(LayoutKind.Sequential)]
    internal struct ServiceCacheFileHeader
    {
        public int Magic;
        public int Version;

        public ServiceCacheFileHeader(int magic, int version)
        {
            Magic = magic;
            Version = version;
        }
    }
}
