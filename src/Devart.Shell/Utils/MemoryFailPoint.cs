using System.IO;
using System.Text.RegularExpressions;

namespace System.Runtime
{
    // Mono's MemoryFailPoint only throws NotImplementedException, so the shell's code gets this one:
    // it checks the requested megabytes against the memory the system reports available (free
    // memory and swap in /proc/meminfo; where there is no such file, no limit is known).
    internal sealed class MemoryFailPoint : IDisposable
    {
        public MemoryFailPoint(int sizeInMegabytes)
        {
            if (sizeInMegabytes <= 0)
                throw new ArgumentOutOfRangeException("sizeInMegabytes");
            if (File.Exists("/proc/meminfo") && sizeInMegabytes > AvailableMegabytes(File.ReadAllText("/proc/meminfo")))
                throw new InsufficientMemoryException();
        }

        private static long AvailableMegabytes(string meminfo)
        {
            long kilobytes = 0;
            foreach (Match match in Regex.Matches(meminfo, @"^(MemAvailable|SwapFree):\s+(\d+) kB", RegexOptions.Multiline))
                kilobytes += long.Parse(match.Groups[2].Value);
            return kilobytes / 1024;
        }

        public void Dispose()
        {
        }
    }
}
