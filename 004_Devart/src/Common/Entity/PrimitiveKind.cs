/*
 * Internal numbering of scalar kinds; None is 0, the default, while Unspecified sits apart at
 * 1001.
 */
using System;

namespace Devart.Common.Entity
{
  internal enum PrimitiveKind
  {
    None = 0,
    Binary = 1,
    Boolean = 2,
    Decimal = 3,
    Byte = 4,
    Double = 5,
    Single = 6,
    Guid = 7,
    Int16 = 8,
    Int32 = 9,
    Int64 = 10,
    SByte = 11,
    UInt32 = 12,
    String = 13,
    Time = 14,
    DateTimeOffset = 15,
    Xml = 16,
    Geography = 17,
    Unspecified = 1001,
  }
}
