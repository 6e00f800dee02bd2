/*
 * Constant lower-case store type names, from boolean through binary, kept so each name has a
 * single spelling.
 */
namespace Devart.Data.Salesforce.Entity
{
  internal static class TypeNames
  {
    public const string BooleanType = "boolean";
    public const string ByteType = "byte";
    public const string IntType = "int";
    public const string DoubleType = "double";
    public const string StringType = "string";
    public const string TimeType = "time";
    public const string DateType = "date";
    public const string DateTimeType = "datetime";

    public const string BinaryType = "binary";
  }
}
