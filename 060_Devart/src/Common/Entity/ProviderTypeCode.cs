/*
 * Type codes numbered 0 to 17 in sequence, with Custom set apart at 1001.
 */
namespace Devart.Common.Entity
{
  internal enum ProviderTypeCode
  {
    Unspecified = 0,
    Binary = 1,
    Boolean = 2,
    Byte = 3,
    Int = 4,
    Double = 5,
    String = 6,
    Time = 7,
    Date = 8,
    DateTime = 9,
    Decimal = 10,
    Float = 11,
    Guid = 12,
    Long = 13,
    Short = 14,
    Xml = 15,
    Text = 16,
    Json = 17,
    Custom = 1001,
  }
}
