// Own code: the SQLite provider manifest: the store types of ProviderManifest.xml, and as store functions every
// [EdmFunction("Devart.Data.SQLite", ...)] method of part 017's SQLiteFunctions (one per EDM signature).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Devart.Data.SQLite.Entity
{
    /// <summary>
    /// Store types come from the embedded ProviderManifest.xml; store functions are added to that
    /// document at load time from the attributed methods of SQLiteFunctions.
    /// </summary>
    internal class SQLiteProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string ManifestNamespace = "http://schemas.microsoft.com/ado/2006/04/edm/providermanifest";

        public SQLiteProviderManifest(string manifestToken)
            : base(Load())
        {
            // Token is stored but not read by the type mapping below.
            Token = manifestToken;
        }

        public string Token { get; private set; }

        private static XmlReader Load()
        {
            var document = new XmlDocument();
            using (var stream = typeof(SQLiteProviderManifest).Assembly.GetManifestResourceStream("Devart.Data.SQLite.Entity.ProviderManifest.xml"))
                document.Load(stream);
            // The generated functions go into one Functions element, appended as the last child of
            // the document root.
            XmlElement functions = document.CreateElement("Functions", ManifestNamespace);
            var seen = new HashSet<string>();
            foreach (MethodInfo method in typeof(SQLiteFunctions).GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = (EdmFunctionAttribute)Attribute.GetCustomAttribute(method, typeof(EdmFunctionAttribute));
                if (attribute == null || attribute.NamespaceName != "Devart.Data.SQLite")
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                // The key is the function name with its EDM parameter types, e.g.
                // "Foo(String,Int32)". int and int? give the same key, so such overloads are
                // declared once.
                string signature = attribute.FunctionName + "(" + string.Join(",", parameters.Select(p => EdmName(p.ParameterType))) + ")";
                if (!seen.Add(signature))
                    continue;
                XmlElement function = document.CreateElement("Function", ManifestNamespace);
                function.SetAttribute("Name", attribute.FunctionName);
                // BuiltIn functions are called by their bare name, which matches how the generator
                // writes non-canonical calls as name(args).
                function.SetAttribute("BuiltIn", "true");
                XmlElement returns = document.CreateElement("ReturnType", ManifestNamespace);
                returns.SetAttribute("Type", "Edm." + EdmName(method.ReturnType));
                function.AppendChild(returns);
                foreach (ParameterInfo parameter in parameters)
                {
                    XmlElement element = document.CreateElement("Parameter", ManifestNamespace);
                    element.SetAttribute("Name", parameter.Name);
                    element.SetAttribute("Type", "Edm." + EdmName(parameter.ParameterType));
                    // All parameters are inputs.
                    element.SetAttribute("Mode", "In");
                    function.AppendChild(element);
                }
                functions.AppendChild(function);
            }
            document.DocumentElement.AppendChild(functions);
            return new XmlNodeReader(document);
        }

        private static string EdmName(Type type)
        {
            // Nullable types are unwrapped, so int? maps like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(byte[]))
                return "Binary";
            if (type == typeof(float))
                return "Single";
            if (type == typeof(TimeSpan))
                return "Time";
            if (type == typeof(short))
                return "Int16";
            if (type == typeof(int))
                return "Int32";
            if (type == typeof(long))
                return "Int64";
            if (type == typeof(bool))
                return "Boolean";
            // Any other type uses its CLR name, which matches the EDM name for String, Double,
            // Decimal, DateTime, Guid, Byte and the like. The cases above are those where the
            // names differ.
            return type.Name;
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            // Store names are matched in lower case; a name the manifest does not declare makes
            // the lookup throw.
            string name = storeType.EdmType.Name.ToLowerInvariant();
            PrimitiveType edmType = StoreTypeNameToEdmPrimitiveType[name];
            Facet facet;
            switch (edmType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // text never takes a length, even when MaxLength is set. Strings are always
                    // Unicode, and are fixed-length only for char.
                    if (name != "text" && storeType.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                        return TypeUsage.CreateStringTypeUsage(edmType, true, name == "char", (int)facet.Value);
                    return TypeUsage.CreateStringTypeUsage(edmType, true, name == "char");
                case PrimitiveTypeKind.Decimal:
                    Facet scale;
                    if (storeType.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && storeType.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
                        return TypeUsage.CreateDecimalTypeUsage(edmType, (byte)facet.Value, (byte)scale.Value);
                    return TypeUsage.CreateDecimalTypeUsage(edmType);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edmType, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edmType, null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edmType, null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(edmType, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitive = (PrimitiveType)edmType.EdmType;
            Facet facet;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // A string with an int MaxLength maps to varchar(n), one without it to text;
                    // the fixed-length and Unicode facets of the EDM type are not carried over.
                    if (edmType.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                        return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, (int)facet.Value);
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["text"], true, false);
                case PrimitiveTypeKind.Decimal:
                    Facet scale;
                    if (edmType.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && edmType.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
                        return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["decimal"], (byte)facet.Value, (byte)scale.Value);
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["decimal"]);
                case PrimitiveTypeKind.Binary:
                    // Binary is never fixed-length, and date and time types carry no precision, in
                    // both directions.
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["blob"], false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["datetime"], null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(StoreTypeNameToStorePrimitiveType["datetimeoffset"], null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["time"], null);
                default:
                    // The remaining kinds map through StoreName, and each name it returns must be
                    // declared in the manifest XML or the lookup throws.
                    return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[StoreName(primitive.PrimitiveTypeKind)]);
            }
        }

        private static string StoreName(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return "tinyint";
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "int";
                // Int64 maps to "integer", while Int32 maps to "int".
                case PrimitiveTypeKind.Int64: return "integer";
                case PrimitiveTypeKind.Single: return "float";
                case PrimitiveTypeKind.Double: return "double";
                case PrimitiveTypeKind.Guid: return "guid";
                // Kinds without a store name here, such as spatial types, throw.
                default: throw new NotSupportedException(string.Format("The type '{0}' has no SQLite store type.", kind));
            }
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // No information type is supplied; every request ends in
            // ProviderIncompatibleException.
            throw new ProviderIncompatibleException(string.Format("The provider does not supply '{0}'.", informationType));
        }
    }
}
