// Own code: the MySQL server context (capabilities by version), its registry by manifest token, the manifest
// base (ProviderContext) that part 004's MySqlProviderManifest derives from, and the type codes.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.IO;
using System.Xml;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
    internal enum MySqlDataType
    {
        Unknown = 0,
        VarChar,
        Char,
        Text,
        DateTimeType
    }

    // The server a manifest token names: "MySQL" (any version) or "MySQL, 8.0".
    internal class MySqlContext
    {
        public MySqlContext(Version version)
        {
            Version = version;
        }

        public Version Version { get; private set; }

        public string Token
        {
            // Major 999 means any version and gives the bare token. Otherwise only major and minor
            // are used, so 8.0.36 gives "MySQL, 8.0".
            get { return Version.Major == 999 ? "MySQL" : "MySQL, " + Version.Major + "." + Version.Minor; }
        }

        // Guids are stored as binary(16) from MySQL 5.6 on.
        public bool IsMySQLBinaryGuidForEntityFrameworkSupported()
        {
            return false;
        }
    }

    internal class MySqlContextRegistry : StoreVersionResolver
    {
        private readonly Dictionary<string, MySqlContext> contexts = new Dictionary<string, MySqlContext>();

        public MySqlContext GetContext(string token)
        {
            return GetDbProviderManifest(token);
        }

        /// <summary>
        /// Contexts are cached by the raw token, with null stored as "". Tokens that differ only in
        /// case or spacing therefore get separate but equal contexts.
        /// </summary>
        public MySqlContext GetDbProviderManifest(string token)
        {
            MySqlContext context;
            if (contexts.TryGetValue(token ?? "", out context))
                return context;
            // For example, " MySQL, 8.0 " becomes "8.0". A token without the prefix, such as
            // "8.0", is parsed as it is.
            string text = (token ?? "").Trim();
            if (text.StartsWith("MySQL", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(5).TrimStart(',', ' ');
            Version version;
            // A bare "MySQL" means any version, which is stored as 999.0.
            if (text.Length == 0)
                version = new Version(999, 0);
            else if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out version))
                throw new ArgumentException(string.Format("Invalid provider manifest token '{0}'.", token));
            context = new MySqlContext(version);
            contexts[token ?? ""] = context;
            return context;
        }

        // The context of the connection's server (any version when the database does not exist yet).
        public MySqlContext GetDbProviderManifestToken(DbConnection connection)
        {
            Version version = GetServerVersion(connection);
            // The version is turned back into token form, so the connection shares the context of
            // the token that names it. Minor and build parts are dropped.
            return GetDbProviderManifest(version.Major == 999 ? "MySQL" : "MySQL, " + version.Major + "." + version.Minor);
        }

        // MariaDB reports "10.11.6-MariaDB..." : the leading numbers.
        protected override Version ParseServerVersion(string version)
        {
            // A null version string goes to MaximumVersion().
            if (version == null)
                return MaximumVersion();
            // Only the first two numbers are kept: "10.11.6-MariaDB" gives "10.11" and "8.0.36"
            // gives "8.0". A string with no '.' or '-' goes to the base as it is.
            string[] parts = version.Split('.', '-');
            return base.ParseServerVersion(parts.Length > 1 ? parts[0] + "." + parts[1] : version);
        }
    }

    internal static class ProviderFactory
    {
        public static readonly MySqlContextRegistry Registry = new MySqlContextRegistry();
    }

    internal static class MySqlNameHelper
    {
        public static string QuoteName(string name)
        {
            // Backticks inside the name are doubled, so a`b becomes `a``b`. A null name throws.
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}

namespace Devart.Common.Entity
{
    // The base of a provider manifest: the embedded store type list (filtered while read), the context of the
    // server it is for, and the EDM-to-store type choice from the facets.
    internal abstract class ProviderContext : DbXmlEnabledProviderManifest
    {
        private readonly object wrapper;

        protected ProviderContext(object wrapper, XmlReader manifest) : base(manifest)
        {
            this.wrapper = wrapper;
        }

        public object Wrapper
        {
            get { return wrapper; }
        }

        public static XmlReader LoadStream(string name)
        {
            Stream stream = typeof(ProviderContext).Assembly.GetManifestResourceStream(name);
            // A name not embedded in this assembly gives a null stream, and XmlReader.Create then
            // throws.
            return XmlReader.Create(stream);
        }

        protected Exception CreateGetEdmTypeArgumentException(TypeUsage storeType, PrimitiveTypeKind kind)
        {
            return new ArgumentException(string.Format("The EDM type '{0}' of '{1}' has no store type.", kind, storeType));
        }

        // A string usage of a store type of the manifest.
        protected TypeUsage CreateStringTypeUsage(string storeTypeName, bool isUnicode, bool isFixedLength, int? maxLength, int typeCode)
        {
            // storeTypeName has to be a type listed in the manifest.
            PrimitiveType type = StoreTypeNameToStorePrimitiveType[storeTypeName];
            // A null or non-positive length gives a string usage with no length.
            return maxLength.HasValue && maxLength.Value > 0
                ? TypeUsage.CreateStringTypeUsage(type, isUnicode, isFixedLength, maxLength.Value)
                : TypeUsage.CreateStringTypeUsage(type, isUnicode, isFixedLength);
        }

        protected Exception CreateConversionException(string typeName)
        {
            return new ArgumentException(string.Format("The store type '{0}' has no EDM type.", typeName));
        }

        internal abstract TypeUsage CreateFacetedTypeUsage(TypeUsage storeType, PrimitiveTypeKind edmKind, string storeTypeName);

        internal abstract int GetStoreTypeCode(string storeTypeName);

        internal abstract int ResolveStoreType(string storeTypeName, out PrimitiveKind dataType);

        // The store type name of a usage with its length or precision.
        protected virtual string BuildStoreTypeName(TypeUsage storeType, bool isPrimitive, string storeTypeName)
        {
            // MaxLength takes precedence over Precision and Scale. For example, varchar with 50
            // gives "varchar(50)", and decimal with 10 and 2 gives "decimal(10,2)". An unbounded
            // length, or a precision without a scale, gives the bare name.
            string name = string.IsNullOrEmpty(storeTypeName) ? storeType.EdmType.Name : storeTypeName;
            Facet facet;
            if (storeType.Facets.TryGetValue(FacetNames.MaxLength, false, out facet) && !facet.IsUnbounded && facet.Value != null)
                return name + "(" + facet.Value + ")";
            Facet scale;
            if (storeType.Facets.TryGetValue(FacetNames.Precision, false, out facet) && facet.Value != null && storeType.Facets.TryGetValue(FacetNames.Scale, false, out scale) && scale.Value != null)
                return name + "(" + facet.Value + "," + scale.Value + ")";
            return name;
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            // Only primitive EDM types are accepted; any other type fails this cast.
            var primitive = (PrimitiveType)edmType.EdmType;
            return CreateFacetedTypeUsage(edmType, primitive.PrimitiveTypeKind, null);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new System.Data.ProviderIncompatibleException(string.Format("The provider does not supply '{0}'.", informationType));
        }

        // Reads the manifest into a document, drops the entries a provider skips, and reads that back.
        internal abstract class ManifestFilterBase
        {
            public XmlReader VisitDoc(XmlReader reader)
            {
                var document = new XmlDocument();
                document.Load(reader);
                // Only the entries one level below the root's children are looked at.
                foreach (XmlNode list in document.DocumentElement.ChildNodes)
                {
                    var remove = new List<XmlNode>();
                    foreach (XmlNode node in list.ChildNodes)
                    {
                        bool removeChild = false;
                        // Nodes without a Name attribute (comments, text, unnamed elements) are
                        // always kept.
                        XmlAttribute name = node.Attributes != null ? node.Attributes["Name"] : null;
                        if (name != null)
                        {
                            // By default both hooks leave removeChild false, so nothing is dropped
                            // unless a subclass sets it.
                            SkipSpatialAttribute(node, name, ref removeChild);
                            SkipMbrAttribute(name, ref removeChild);
                        }
                        if (removeChild)
                            remove.Add(node);
                    }
                    // Nodes are removed after the loop over ChildNodes ends, because removing them
                    // from the live list during the loop would disturb the enumeration.
                    foreach (XmlNode node in remove)
                        list.RemoveChild(node);
                }
                return new XmlNodeReader(document);
            }

            protected virtual void SkipSpatialAttribute(XmlNode node, XmlAttribute nameAttribute, ref bool removeChild)
            {
            }

            protected virtual void SkipMbrAttribute(XmlAttribute nameAttribute, ref bool removeChild)
            {
            }
        }
    }
}
