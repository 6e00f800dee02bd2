/*
 * Names of metadata properties in the storage schema extension namespace. Each full name is
 * NamespacePrefix followed by a local name, and DefaultValueName matches the literal that
 * GetDefaultValue looks up.
 */
namespace Devart.Common.Entity
{
  internal class StorageSchemaExtensions {
    internal const string NamespacePrefix = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:";

    internal const string ResultSetParameterName = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:ResultSetParameterName";

    internal const string IsConcealedFunction = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:IsConcealedFunction";

    internal const string ReturnTypeName = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:ReturnType";

    internal const string DefaultValueName = "http://devart.com/schemas/edml/StorageSchemaExtensions/1.0:DefaultValue";
  }
}
