/*
 * Enumerates 30 data type names, with Unknown last; no member sets an explicit value, so the
 * values run from 0 in declaration order and reordering changes them.
 */
using System;

namespace EntityDeveloper.EntityDAC
{
  public enum EntityDataType
  {
    AnsiMemo,
    AnsiString,
    BCD,
    Boolean,
    Blob,
    Byte,
    Bytes,
    Currency,
    Date,
    DateTime,
    Double,
    Extended,
    GUID,
    Int64,
    Integer,
    LongWord,
    Memo,
    Object,
    ShortInt,
    Single,
    SmallInt,
    String,
    SQLTimeStamp,
    Time,
    UInt64,
    WideMemo,
    WideString,
    Word,
    XML,
    Unknown
  }
}
