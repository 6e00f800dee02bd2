/*
 * Finds the local NuGet global packages folder and maps package or assembly names to folders
 * inside it. The static constructor takes the root from NUGET_PACKAGES, or .nuget\packages under
 * the user profile when that is unset, and sets IsAvailable if the folder exists. Every lookup
 * gives null or false when the cache is not available. GetPackageByAssemblyName maps a few SQLite
 * assembly names to the package that holds them. GetPackage then picks the package class, so
 * SQLite packages can also find their native DLLs.
 */
using System;
using System.IO;
using System.Linq;

namespace EntityDeveloper
{
    public static class NuGetCache
    {
        private static string _PackagesPath;

        static NuGetCache()
        {
            try
            {
                _PackagesPath = Environment.GetEnvironmentVariable("NUGET_PACKAGES");
            }
            catch
            {
                // If reading the variable throws, the code goes on as if it were unset.
                _PackagesPath = null;
            }

            try
            {
                // An empty variable counts as unset, just like a missing one.
                if (string.IsNullOrEmpty(_PackagesPath))
                    _PackagesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
                // If anything here throws, IsAvailable keeps its default of false.
                NuGetCache.IsAvailable = Directory.Exists(_PackagesPath);
            }
            catch
            { }
        }
         
        public static bool IsAvailable { get; private set; }

        public static bool HasPackage(string packageName)
        {
            // True only when the cache is available and a directory matching the name exists.
            if (IsAvailable)
                return (!string.IsNullOrEmpty(NuGetCache.GetPackageByName(packageName)));
            return false;
        }

        public static NuGetCachePackage GetPackageByAssemblyName(string assemblyName)
        {
            string packageName;
            string topFolder = "lib";
            // For example, "Microsoft.Data.Sqlite" is looked up as package
            // "Microsoft.Data.Sqlite.Core". Any name not listed here is used as the package name
            // as is.
            switch (assemblyName)
            {
                case "System.Data.SQLite":
                    packageName = "System.Data.SQLite.Core";
                    break;
                case "Microsoft.Data.Sqlite":
                    packageName = "Microsoft.Data.Sqlite.Core";
                    break;
                case "SQLitePCLRaw.batteries_v2":
                    packageName = "SQLitePCLRaw.bundle_e_sqlite3";
                    break;

                default:
                    packageName = assemblyName;
                    break;
            }

            return GetPackage(packageName, assemblyName, topFolder);
        }

        public static NuGetCachePackage GetPackage(string packageName, string assemblyName, string topFolder)
        {
            if (IsAvailable)
            {
                string path = GetPackageByName(packageName);
                if (!string.IsNullOrEmpty(path))
                {
                    if (packageName == "System.Data.SQLite.Core")
                    {
                        // This class can also add the folder holding sqlite.interop.dll to the DLL
                        // search path.
                        return new SystemDataSQLitePackage(path, packageName, assemblyName, topFolder);
                    }
                    else if (packageName == "Microsoft.Data.Sqlite.Core" && string.IsNullOrEmpty(GetPackageByName("SQLitePCLRaw.provider.e_sqlite3")))
                    {
                        // Microsoft.Data.Sqlite.Core resolves only when
                        // SQLitePCLRaw.provider.e_sqlite3 is also in the cache. Otherwise the
                        // result is null, so the resolver returns null.
                        return null;
                    }
                    else if (packageName == "SQLitePCLRaw.bundle_e_sqlite3")
                    {
                        // The bundle is paired with the native lib package when that package
                        // exists. Without it, the code falls through to a plain NuGetCachePackage.
                        string nativePackagePath = GetPackageByName("SQLitePCLRaw.lib.e_sqlite3");
                        if (!string.IsNullOrEmpty(nativePackagePath))
                        {
                            SQLitePclRawLibESQLite3Package nativePackage = new SQLitePclRawLibESQLite3Package(nativePackagePath);
                            return new SQLitePclRawBundleESqlite3Package(path, packageName, assemblyName, topFolder, nativePackage);
                        }
                    }
                    return new NuGetCachePackage(path, packageName, assemblyName, topFolder);
                }
            }
            return null;
        }

        public static string GetPackageByName(string packageName)
        {
            try
            {
                 // packageName is a search pattern, so any wildcard characters in it would match
                 // too. The first match is returned, and any exception, such as a null root, gives
                 // null.
                 return Directory.EnumerateDirectories(_PackagesPath, packageName).FirstOrDefault();
            }
            catch
            { }

            return null;
        }
    }
}
