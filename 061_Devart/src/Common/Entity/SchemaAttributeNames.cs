/*
 * Collects string keys used to look up schema attributes by name. The last key is
 * namespace-qualified, while the others are bare names.
 */
using System;

namespace Devart.Common.Entity
{
  internal class SchemaAttributeNames
  {
    internal const string SchemaKey = "Schema";
    internal const string TableKey = "Table";
    internal const string DefiningQueryKey = "DefiningQuery";
    internal const string CommandTextAttributeKey = "CommandTextAttribute";
    internal const string StoreFunctionNameAttributeKey = "StoreFunctionNameAttribute";
    internal const string AggregateAttributeKey = "AggregateAttribute";
    internal const string BuiltInAttributeKey = "BuiltInAttribute";
    internal const string NiladicFunctionAttributeKey = "NiladicFunctionAttribute";
    internal const string NameKey = "Name";
    internal const string ModeKey = "Mode";
    internal const string DefaultValueKey = "DefaultValue";
    internal const string TypeKey = "Type";
    /// <summary>
    /// Unlike the other keys, this one carries a namespace prefix before the final colon and the
    /// local name. Lookups against it must therefore use the fully qualified attribute name, not
    /// the bare word.
    /// </summary>
    internal const string EdmGeneratorTypeKey = "http://schemas.microsoft.com/ado/2007/12/edm/EntityStoreSchemaGenerator:Type";

    /// <summary>
    /// Instances hold no state; the constants are reached through the type name.
    /// </summary>
    public SchemaAttributeNames()
    {
    }
  }
}
