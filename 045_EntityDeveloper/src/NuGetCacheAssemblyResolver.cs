/*
 * Hooks the current AppDomain's AssemblyResolve event so that assemblies the runtime cannot find
 * are looked for in the NuGet cache. Subscribe adds one handler only if none is attached yet and
 * the cache is available. Unsubscribe removes it. The handler maps the requested name to a
 * package, picks a version, and loads the chosen file with Assembly.LoadFrom.
 */
using System;
using System.Reflection;

namespace EntityDeveloper
{
    public static class NuGetCacheAssemblyResolver
    {
        static ResolveEventHandler _ResolveHandler;

        public static void Subscribe()
        {
            if (_ResolveHandler == null && NuGetCache.IsAvailable)
            {
                _ResolveHandler = new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                AppDomain.CurrentDomain.AssemblyResolve += _ResolveHandler;
            }
        }

        public static void Unsubscribe()
        {
            if (_ResolveHandler != null)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= _ResolveHandler;
                _ResolveHandler = null;
            }
        }

        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName aname = new AssemblyName(args.Name);
            NuGetCachePackage package = NuGetCache.GetPackageByAssemblyName(aname.Name);
            if (package != null)
            {
                NuGetCacheAssemblyInfo assemblyInfo;
                // For MySql.Data, false puts net4* folders ahead of netstandard ones.
                if (aname.Name == "MySql.Data")
                {
                    if (aname.Version == null)
                        assemblyInfo = package.GetLatestAssembly(false);
                    else
                        assemblyInfo = package.GetLatestAssemblyByAssemblyVersion(aname.Version, false);
                }
                else if (aname.Version == null || aname.Name == "Devart.Data")
                    assemblyInfo = package.GetLatestAssembly();
                else
                    assemblyInfo = package.GetLatestAssemblyByAssemblyVersion(aname.Version);

                // An empty path returns null, so the resolve still fails.
                if (!string.IsNullOrEmpty(assemblyInfo.AssemblyPath))
                    return Assembly.LoadFrom(assemblyInfo.AssemblyPath);
            }
            return null;
        }
    }
}
