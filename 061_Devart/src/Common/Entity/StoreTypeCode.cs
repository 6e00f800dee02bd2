/*
 * Codes for store data types. They are numbered 0 through 17 in sequence, and Unknown sits apart
 * at 1001, outside that range.
 */
using System;

namespace Devart.Common.Entity
{
  internal enum StoreTypeCode
  {
    Binary = 0,
    Boolean = 1,
    Byte = 2,
    DateTime = 3,
    Decimal = 4,
    Double = 5,
    Guid = 6,
    Single = 7,
    SByte = 8,
    Int16 = 9,
    Int32 = 10,
    Int64 = 11,
    String = 12,
    Time = 13,
    DateTimeOffset = 14,
    Geography = 15,
    Geometry = 16,
    Xml = 17,
    Unknown = 1001
  }
}
