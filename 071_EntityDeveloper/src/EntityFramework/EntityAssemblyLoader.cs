/*
 * Finds Entity Framework assemblies on demand and caches them: one with major version below 6, one
 * with major version 6 or above, and System.Data.Entity.Design. Each Entity Framework lookup tries
 * exact strong names first, then a load by partial name, then subscribers of AssemblyResolve. It
 * accepts the last two only if IsVersion confirms the major version. Lookups swallow load errors
 * and return null. A null result is not cached, so the next property read searches again.
 */
using System;
using System.Reflection;

namespace EntityDeveloper.EntityFramework
{
    public static class EntityAssemblyLoader
    {
        private static string[] _defaultVersions = new[] {
            "5.0.0.0",
            "4.4.0.0",
            "4.3.1.0",
            "4.3.0.0",
            "4.2.0.0",
            "4.1.0.0"
        };

        private static string[] _versionSix = new[] {
            "6.0.0.0"
        };

        /// <summary>
        /// Null means not found yet. A failed search leaves the field null, so each property read
        /// repeats the search until an assembly loads.
        /// </summary>
        private static Assembly _codeFirstOnlyAssembly;
        private static Assembly _version6Assembly;
        private static Assembly _designAssembly;

        public static Assembly CodeFirstOnlyAssembly
        {
            get
            {
                if (_codeFirstOnlyAssembly == null)
                {
                    _codeFirstOnlyAssembly = LoadCodeFirstOnlyAssembly();
                }

                return _codeFirstOnlyAssembly;
            }
        }

        public static Assembly Version6Assembly
        {
            get
            {
                if (_version6Assembly == null)
                {
                    _version6Assembly = LoadVersion6Assembly();
                }

                return _version6Assembly;
            }
        }

        public static Assembly DesignAssembly
        {
            get
            {
                if (_designAssembly == null)
                {
                    _designAssembly = LoadDesignAssembly();
                }

                return _designAssembly;
            }
        }

        private static Assembly LoadCodeFirstOnlyAssembly()
        {
            Assembly assembly = LoadAssembly(_defaultVersions);
            if (assembly != null)
                return assembly;

            assembly = LoadVisualStudioAssembly();
            if (IsVersion(assembly, false))
                return assembly;

            if (AssemblyResolve != null)
            {
                // Subscribers receive a null sender and the simple name "EntityFramework".
                // Whatever they return still has to pass IsVersion, so a handler returning a 6.x
                // assembly is rejected in this pre-6 lookup.
                ResolveEventArgs args = new ResolveEventArgs("EntityFramework");
                assembly = AssemblyResolve(null, args);

                if (IsVersion(assembly, false))
                    return assembly;
            }

            return null;
        }

        private static Assembly LoadVersion6Assembly()
        {
            Assembly assembly = LoadAssembly(_versionSix);
            if (assembly != null)
                return assembly;

            assembly = LoadVisualStudioAssembly();
            if (IsVersion(assembly, true))
                return assembly;

            if (AssemblyResolve != null)
            {
                ResolveEventArgs args = new ResolveEventArgs("EntityFramework");
                assembly = AssemblyResolve(null, args);

                if (IsVersion(assembly, true))
                    return assembly;
            }

            return null;
        }

        private static bool IsVersion(Assembly assembly, bool isVersion6)
        {
            if (assembly == null)
                return false;

            System.Version version = assembly.GetName().Version;
            return (!isVersion6 && version.Major < 6) || (isVersion6 && version.Major >= 6);
        }

        private static Assembly LoadAssembly(string[] versions)
        {
            // Each candidate is first tried in a throwaway domain, and only when that succeeds is
            // it loaded into the current domain. The throwaway domain is unloaded in the finally
            // block even after an early return.
            AppDomain loaderDomain = AppDomain.CreateDomain("AssemblyLoaderDomain");
            try
            {
                foreach (string version in versions)
                {
                    Assembly assembly = null;
                    string verProductName = "EntityFramework, Version=" + version + ", Culture=neutral, PublicKeyToken=b77a5c561934e089";
                    try
                    {
                        assembly = loaderDomain.Load(verProductName);
                        if (assembly != null)
                        {
                            assembly = Assembly.Load(verProductName);
                        }

                        if (assembly != null)
                        {
                            if (StartupInfo.IsUnderVs && version == "6.0.0.0" && assembly.CodeBase.ToLowerInvariant().EndsWith("/common7/ide/entityframework.dll"))
                            {
                                try
                                {
                                    verProductName = "EntityFramework.SqlServer, Version=6.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
                                    Assembly.Load(verProductName);
                                }
                                catch
                                {
                                }
                            }

                            return assembly;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                AppDomain.Unload(loaderDomain);
            }

            return null;
        }

        private static Assembly LoadVisualStudioAssembly()
        {
            Assembly assembly = null;
            try
            {
                // A partial-name load can return any installed version, so both callers filter the
                // result through IsVersion; errors become null.
                assembly = Assembly.LoadWithPartialName("EntityFramework");
            }
            catch
            {
            }

            return assembly;
        }

        public static event ResolveEventHandler AssemblyResolve;

        private static Assembly LoadDesignAssembly()
        {
            try
            {
                return LoadDesignAssemblyCore("4.2.0.0");
            }
            catch
            {
            }
            // Neither version loadable (the runtime has no System.Data.Entity.Design): null, as
            // the callers check.
            try
            {
                return LoadDesignAssemblyCore("4.0.0.0");
            }
            catch
            {
                return null;
            }
        }

        private static Assembly LoadDesignAssemblyCore(string version)
        {
            string verProductName = string.Format("System.Data.Entity.Design, Version={0}, Culture=neutral, PublicKeyToken={1}", version, "b77a5c561934e089");
            return Assembly.Load(verProductName);
        }
    }
}
