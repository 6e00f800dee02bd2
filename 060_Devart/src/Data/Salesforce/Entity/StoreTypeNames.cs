/*
 * The nine lowercase store type names; the same strings appear as literals in the provider
 * services' case labels and map lookups.
 */
namespace Devart.Data.Salesforce.Entity
{
  internal static class StoreTypeNames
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
