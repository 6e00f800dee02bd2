// Own code: Mono's System.Data.Entity ships without its embedded schema files (the CSDL/SSDL/MSL and provider
// manifest XSDs it validates models with), so loading any model fails there. A host on Mono registers this
// before it opens a model: the same schema files come from the served EntityFramework 6.4.4 assembly.
using System;
using System.Linq;
using System.Reflection;

namespace Devart.Common.Entity
{
    public static class SchemaResources
    {
        private static bool registered;

        public static void Register()
        {
            if (registered)
                return;
            registered = true;
            AppDomain.CurrentDomain.ResourceResolve += (sender, e) =>
            {
                if (!e.Name.StartsWith("System.Data.Resources.", StringComparison.Ordinal))
                    return null;
                Assembly schemas = Assembly.Load("EntityFramework, Version=6.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
                return schemas.GetManifestResourceNames().Contains(e.Name) ? schemas : null;
            };
        }
    }
}
