/*
 * Native SQLite package whose files sit under a runtimes tree. FindESQLite3Dll uses the bundle's
 * version folder name, or the newest version folder when that one is missing, and passes its
 * runtimes folder to FindNativeDll.
 */
using System.IO;
using System.Linq;

namespace EntityDeveloper
{
    public class SQLitePclRawLibESQLite3Package : NativeNuGetCachePackage
    {
        public SQLitePclRawLibESQLite3Package(string packagePath)
            : base(packagePath, "SQLitePCLRaw.lib.e_sqlite3", "e_sqlite3.dll", "runtimes")
        {
        }

        public void FindESQLite3Dll(string parentPackageVersion)
        {
            string packageVersionPath = Path.Combine(PackagePath, parentPackageVersion);
            if (!Directory.Exists(packageVersionPath))
            {
                // With no version folders at all, FirstOrDefault gives null, Directory.Exists
                // returns false, and the method stops.
                packageVersionPath = GetPackageVersionPaths(PackagePath).FirstOrDefault();
                if (!Directory.Exists(packageVersionPath))
                    return;
            }

            string frameworkPath = Path.Combine(packageVersionPath, "runtimes");
            if (!Directory.Exists(frameworkPath))
                return;

            FindNativeDll(frameworkPath, AssemblyName);
        }
    }
}
