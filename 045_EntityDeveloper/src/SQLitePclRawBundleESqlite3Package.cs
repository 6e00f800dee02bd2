/*
 * SQLitePCLRaw bundle package. Once an assembly file is chosen, it asks its paired lib.e_sqlite3
 * package to set up the native e_sqlite3 folder for the same package version.
 */
namespace EntityDeveloper
{
    public class SQLitePclRawBundleESqlite3Package : NuGetCachePackage
    {
        SQLitePclRawLibESQLite3Package _eSQLite3;

        public SQLitePclRawBundleESqlite3Package(string packagePath, string packageName, string assemblyName, string topFolder, SQLitePclRawLibESQLite3Package esqlite3Package)
            : base(packagePath, packageName, assemblyName, topFolder)
        {
            _eSQLite3 = esqlite3Package;
        }

        protected override void ProcessAssembly(NuGetCacheAssemblyInfo assemblyInfo)
        {
            // Returns early unless the path, version and framework are all set, so no native
            // lookup follows a failed match.
            if (string.IsNullOrEmpty(assemblyInfo.AssemblyPath) || string.IsNullOrEmpty(assemblyInfo.PackageVersion) || string.IsNullOrEmpty(assemblyInfo.TargetFrameworkMoniker))
                return;

            _eSQLite3.FindESQLite3Dll(assemblyInfo.PackageVersion);
        }
    }
}
