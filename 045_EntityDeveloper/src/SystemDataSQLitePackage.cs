/*
 * After an assembly is chosen from System.Data.SQLite.Core, finds a framework folder under the
 * same version's build folder and points FindNativeDll at it to look for sqlite.interop.dll.
 */
using System.IO;
using System.Linq;

namespace EntityDeveloper
{
    public class SystemDataSQLitePackage : NativeNuGetCachePackage
    {
        public SystemDataSQLitePackage(string packagePath, string packageName, string assemblyName, string topFolder)
            : base(packagePath, packageName, assemblyName, topFolder)
        {
        }

        protected override void ProcessAssembly(NuGetCacheAssemblyInfo assemblyInfo)
        {
            if (string.IsNullOrEmpty(assemblyInfo.AssemblyPath) || string.IsNullOrEmpty(assemblyInfo.PackageVersion) || string.IsNullOrEmpty(assemblyInfo.TargetFrameworkMoniker))
                return;

            string buildPath = Path.Combine(PackagePath, assemblyInfo.PackageVersion, "build");
            if (!Directory.Exists(buildPath))
                return;

            string frameworkPath = Path.Combine(buildPath, assemblyInfo.TargetFrameworkMoniker);
            // Uses the build folder that matches the chosen framework, such as build\net46 for
            // lib\net46. If that is missing, it takes the first folder from GetFrameworkPaths,
            // with net4* first. The empty top folder makes buildPath itself the search root.
            if (!Directory.Exists(frameworkPath))
            {
                frameworkPath = GetFrameworkPaths(buildPath, string.Empty, false).FirstOrDefault();
                if (string.IsNullOrEmpty(frameworkPath))
                    return;
            }

            // The name is lowercase because FindNativeDll compares it with lowercased module
            // names.
            FindNativeDll(frameworkPath, "sqlite.interop.dll");
        }
    }
}
