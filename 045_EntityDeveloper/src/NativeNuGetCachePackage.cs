/*
 * Base class for cache packages that ship a native DLL. It finds the folder that holds that DLL
 * under a per-architecture tree and adds the folder to the process's native DLL search path.
 * Subclasses call FindNativeDll. It goes on only on Windows NT 6.2 or later, and only if no module
 * with that name is already loaded in the process. FindNativeAssemblyDirectory picks the folder,
 * then AssignNativeAssemblyDirectory calls SetDefaultDllDirectories and AddDllDirectory from
 * kernel32.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace EntityDeveloper
{
    public abstract class NativeNuGetCachePackage : NuGetCachePackage
    {
        const uint LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDefaultDllDirectories(uint directoryFlags);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int AddDllDirectory(string path);

        public NativeNuGetCachePackage(string packagePath, string packageName, string assemblyName, string topFolder)
            : base(packagePath, packageName, assemblyName, topFolder)
        {
        }

        protected void FindNativeDll(string frameworkPath, string targetDllName)
        {
            // Loaded module names are lowercased before the compare, but targetDllName is not, so
            // callers must pass a lowercase name, as "sqlite.interop.dll" is.
            if (CheckSystemVersion() && !Process.GetCurrentProcess().Modules.OfType<ProcessModule>().ToList().Any(x => x.ModuleName.ToLowerInvariant() == targetDllName))
                AssignNativeAssemblyDirectory(frameworkPath, targetDllName);
        }

        private bool CheckSystemVersion()
        {
            var os = Environment.OSVersion;
            // Version 6.1 fails this test, while 6.2 and 10.0 pass.
            return os.Platform == PlatformID.Win32NT && (os.Version.Major > 6 || (os.Version.Major == 6 && os.Version.Minor >= 2));
        }

        private void AssignNativeAssemblyDirectory(string frameworkPath, string dllName)
        {
            string directory = FindNativeAssemblyDirectory(frameworkPath, dllName);
            if (!string.IsNullOrEmpty(directory))
            {
                // This runs first so that later loads search the default directories plus any
                // directory added by AddDllDirectory. The return values of both calls are ignored.
                SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS);
                AddDllDirectory(directory);
            }
        }

        private string FindNativeAssemblyDirectory(string nativePath, string targetDllName)
        {
            string directory = null;
            // Keys are lowercased folder names, so "Win-X64" matches "win-x64". Two folders whose
            // names differ only by case would make ToDictionary throw.
            var architecturePaths = Directory.GetDirectories(nativePath).ToDictionary(x => Path.GetFileName(x).ToLowerInvariant(), x => x);
            if (architecturePaths.Count > 0)
            {
                // The runtime-identifier name is tried before the bare name. For example, in a
                // 64-bit process "win-x64" is checked first and "x64" only if that fails.
                string[] directories = StartupInfo.Is64Bit 
                        ? new[] { "win-x64", "x64" }
                        : new[] { "win-x86", "x86" };

                foreach (string d in directories)
                {
                    string architecturePath;
                    if (architecturePaths.TryGetValue(d, out architecturePath))
                    {
                        string nativeDllPath = Path.Combine(architecturePath, "native");
                        // A "native" subfolder is used when it exists, otherwise the architecture
                        // folder itself. A folder without the DLL moves on to the next candidate,
                        // and the method returns null if none matches.
                        string nativeFolder = Directory.Exists(nativeDllPath) ? nativeDllPath : architecturePath;
                        if (string.IsNullOrEmpty(Directory.EnumerateFiles(nativeFolder, targetDllName).FirstOrDefault()))
                            continue;

                        directory = nativeFolder;
                        break;
                    }
                }
            }

            return directory;
        }
    }
}
