/*
 * Stands for one package folder in the NuGet cache and finds an assembly file inside it. Version
 * subfolders are sorted newest first by a padded key from NormalizeVersion. In each version, the
 * framework folders under the top folder are tried in the order set by preferNetStandard, and the
 * first folder that holds AssemblyName plus ".dll" wins. GetLatestAssemblyByAssemblyVersion also
 * checks the file's assembly version. A match fills a NuGetCacheAssemblyInfo and passes it to the
 * virtual ProcessAssembly before it is returned.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace EntityDeveloper
{
    public class NuGetCachePackage
    {
        private string _PackagePath;
        private string _PackageName;
        private string _AssemblyName;
        private string _TopFolder;

        public NuGetCachePackage(string packagePath, string packageName, string assemblyName, string topFolder)
        {
            _PackagePath = packagePath;
            _PackageName = packageName;
            _AssemblyName = assemblyName;
            // A null or empty topFolder falls back to "lib".
            _TopFolder = string.IsNullOrEmpty(topFolder) ? "lib" : topFolder;
        }

        public NuGetCacheAssemblyInfo GetLatestAssembly(bool preferNetStandard = true)
        {
            // If nothing matches, the returned info is left empty, so callers check AssemblyPath.
            NuGetCacheAssemblyInfo assemblyInfo = new NuGetCacheAssemblyInfo();
            try
            {
                string[] versions = GetVersionPaths();
                foreach (string p in versions)
                {
                    string[] paths = GetFrameworkPaths(p, _TopFolder, preferNetStandard);
                    foreach (string path in paths)
                    {
                        string assemblyPath = GetAssemblyPath(path);
                        if (!string.IsNullOrEmpty(assemblyPath))
                        {
                            assemblyInfo.AssemblyPath = assemblyPath;
                            // These are folder names, for example a package version of "6.0.1" and
                            // a framework of "net46".
                            assemblyInfo.PackageVersion = Path.GetFileName(p);
                            assemblyInfo.TargetFrameworkMoniker = Path.GetFileName(path);
                            ProcessAssembly(assemblyInfo);
                            return assemblyInfo;
                        }
                    }
                }
            }
            catch
            { }
            return assemblyInfo;
        }

        public NuGetCacheAssemblyInfo GetLatestAssemblyByAssemblyVersion(Version assemblyVersion, bool preferNetStandard = true)
        {
            NuGetCacheAssemblyInfo assemblyInfo = new NuGetCacheAssemblyInfo();
            try
            {
                string[] versions = GetVersionPaths();
                foreach (string p in versions)
                {
                    string[] paths = GetFrameworkPaths(p, _TopFolder, preferNetStandard);
                    foreach (string path in paths)
                    {
                        string assemblyPath = GetAssemblyPath(path);
                        // Each candidate file is checked in a new temporary AppDomain, and its
                        // version must exactly equal the one requested.
                        if (!string.IsNullOrEmpty(assemblyPath) && SafeAssemblyLoader.CheckAssemblyVersion(assemblyPath, assemblyVersion))
                        {
                            assemblyInfo.AssemblyPath = assemblyPath;
                            assemblyInfo.PackageVersion = Path.GetFileName(p);
                            assemblyInfo.TargetFrameworkMoniker = Path.GetFileName(path);
                            ProcessAssembly(assemblyInfo);
                            return assemblyInfo;
                        }
                    }
                }
            }
            catch
            { }
            return assemblyInfo;
        }

        /// <summary>
        /// Hook that runs after a match is recorded; it does nothing by default.
        /// </summary>
        protected virtual void ProcessAssembly(NuGetCacheAssemblyInfo assemblyInfo)
        {
        }

        private string[] GetVersionPaths()
        {
            return GetPackageVersionPaths(PackagePath);
        }

        protected static string[] GetPackageVersionPaths(string packagePath)
        {
            // Sorts by the normalized string, not by the raw folder name.
            return Directory.EnumerateDirectories(packagePath)
                            .Select(x => new { Path = x, NormalizedVersion = NormalizeVersion(Path.GetFileName(x)) })
                            .OrderByDescending(x => x.NormalizedVersion)
                            .Select(x => x.Path)
                            .ToArray();
        }

        /// <summary>
        /// Pads each dotted number to five digits. For "1.2.3", the segments "1." and "2." become
        /// "00001." and "00002.", the last segment becomes "00003", and the key is
        /// "00001.00002.00003". So "10.0.1", with key "00010.00000.00001", sorts above "9.1.0",
        /// with key "00009.00001.00000".
        /// </summary>
        private static string NormalizeVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return version;

            StringBuilder normalizedVersion = new StringBuilder(version.Length + 16);
            int start = 0;
            int len = 0;
            for (int i = 0; i < version.Length; i++)
            {
                char c = version[i];
                if (char.IsDigit(c))
                {
                    len++;
                    continue;
                }

                // Any character that is neither a digit nor a dot, such as the "-" in
                // "2.0.0-beta1", ends the scan.
                if (c != '.')
                    break;

                string s = version.Substring(start, i - start + 1);

                // s includes the trailing dot, so padding to a length of 6 leaves five digits.
                int toZero = 6 - s.Length;
                if (toZero > 0)
                    normalizedVersion.Append('0', toZero);

                normalizedVersion.Append(s);

                start = i + 1;
                len = 0;
            }

            // The last segment has no dot, so it is padded to 5. A segment of six or more digits
            // gets no padding.
            if (len > 0 && len < 6)
            {
                int toZero = 5 - len;
                normalizedVersion.Append('0', toZero);
            }

            // Adds the rest as is: the last digits plus any suffix. For example, "2.0.0-beta1"
            // becomes "00002.00000.00000-beta1".
            if (start < version.Length)
            {
                string s = version.Substring(start);
                normalizedVersion.Append(s);
            }

            return normalizedVersion.ToString();
        }

        /// <summary>
        /// Only "netstandard2.0" and "netstandard1.*" are taken, so "netstandard2.1" is skipped.
        /// Each group is sorted by path in descending order, so "net48" comes before "net472" and
        /// "net45". If the top folder is missing, the result is empty. An empty topFolder makes the
        /// package content path itself the search root.
        /// </summary>
        protected static string[] GetFrameworkPaths(string packageContentPath, string topFolder, bool preferNetStandard = true)
        {
            string fconst = Path.Combine(packageContentPath, topFolder);
            if (Directory.Exists(fconst))
            {
                var netStandardPaths = Directory.EnumerateDirectories(fconst, "netstandard*")
                                .Where(x => (Path.GetFileName(x) == "netstandard2.0" || Path.GetFileName(x).StartsWith("netstandard1.")))
                                .OrderByDescending(x => x);

                var net4Paths = Directory.EnumerateDirectories(fconst, "net4*")
                                .OrderByDescending(x => x);
                
                if (preferNetStandard)
                    return netStandardPaths.Union(net4Paths).ToArray();

                return net4Paths.Union(netStandardPaths).ToArray();
            }
            return new string[0];
        }

        private string GetAssemblyPath(string path)
        {
            // Returns the first file that matches the pattern, or null if none does.
            return Directory.EnumerateFiles(path, AssemblyName + ".dll").FirstOrDefault();
        }

        protected string PackagePath
        {
            get
            {
                return _PackagePath;
            }
        }

        public string PackageName
        {
            get
            {
                if (_PackageName == null)
                    _PackageName = _PackagePath.TrimEnd('\\').Substring((_PackagePath.LastIndexOf("\\") + 1));
                return _PackageName;
            }
        }

        public string AssemblyName
        {
            get
            {
                if (_AssemblyName != null)
                    return _AssemblyName;
                // Falls back to the package name when no assembly name was given.
                return PackageName;
            }
        }

        public string[] Versions
        {
            get
            {
                // Gives the version folder names themselves, newest first, sorted the same way as
                // GetPackageVersionPaths.
                return GetVersionPaths()
                                .Select(x => new { Version = Path.GetFileName(x), NormalizedVersion = NormalizeVersion(Path.GetFileName(x)) })
                                .OrderByDescending(x => x.NormalizedVersion)
                                .Select(x => x.Version)
                                .ToArray();
            }
        }
    }
}
