/*
 * Reads assembly versions inside a throwaway AppDomain, so the files it inspects stay out of the
 * caller's domain. Each public static method creates a domain and makes a SafeAssemblyLoader
 * inside it from this class's own assembly. It then calls the matching private method through the
 * returned proxy, which works because the class is a MarshalByRefObject, and unloads the domain in
 * finally even when the call fails.
 */
using System;
using System.Reflection;

namespace EntityDeveloper
{
    public class SafeAssemblyLoader : MarshalByRefObject
    {
        public SafeAssemblyLoader()
        {
        }

        public static Version GetAssemblyVersion(string assemblyPath)
        {
            // A new domain is created and unloaded on every call, so checking many files pays that
            // cost each time.
            AppDomain domain = CreateDomain();
            try
            {
                return GetInstance(domain).LoadAssemblyVersion(assemblyPath);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static Version GetAssemblyVersionByPartialName(string assemblyName)
        {
            AppDomain domain = CreateDomain();
            try
            {
                return GetInstance(domain).LoadAssemblyVersionByPartialName(assemblyName);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static bool CheckAssemblyVersion(string assemblyPath, Version assemblyVersion)
        {
            AppDomain domain = CreateDomain();
            try
            {
                return GetInstance(domain).CheckAssemblyVersionPath(assemblyPath, assemblyVersion);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private Version LoadAssemblyVersion(string assemblyPath)
        {
            try
            {
                // A reflection-only load reads metadata without running any code from the
                // assembly; any failure gives null.
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);
                return assembly.GetName().Version;
            }
            catch
            { }

            return null;
        }

        private Version LoadAssemblyVersionByPartialName(string assemblyName)
        {
            try
            {
                // Loads by simple name, and gives null when no such assembly is found or the load
                // throws.
                Assembly assembly = Assembly.LoadWithPartialName(assemblyName);
                if (assembly != null)
                    return assembly.GetName().Version;
            }
            catch
            { }

            return null;
        }

        private bool CheckAssemblyVersionPath(string assemblyPath, Version assemblyVersion)
        {
            try
            {
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);
                // Compares every component of the two versions, and gives false on any load error.
                return (assembly.GetName().Version == assemblyVersion);
            }
            catch
            { }

            return false;
        }

        private static AppDomain CreateDomain()
        {
            // Every domain gets the same name, "ED:Temp".
            return AppDomain.CreateDomain("ED:Temp");
        }

        private static SafeAssemblyLoader GetInstance(AppDomain domain)
        {
            Type type = typeof(SafeAssemblyLoader);
            // Loads this class's assembly from its CodeBase inside the new domain and unwraps the
            // instance as a proxy.
            return ((SafeAssemblyLoader)domain.CreateInstanceFromAndUnwrap(type.Assembly.CodeBase, type.FullName));
        }
    }
}
