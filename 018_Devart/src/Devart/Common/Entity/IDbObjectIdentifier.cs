/*
 * Holds an object's schema name plus its unquoted schema and object names.
 */
namespace Devart.Common.Entity
{
  internal interface IDbObjectIdentifier
  {
    string SchemaName { get; set; }
    string UnquotedSchemaName { get; set; }
    string UnquotedObjectName { get; set; }
  }
}
