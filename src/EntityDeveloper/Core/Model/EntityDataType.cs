namespace EntityDeveloper.EntityDAC
{
  // The field types of the EntityDAC ORM (Delphi data types) that a .NET type maps to.
  // Part 049 (not built yet) declares the same enum in EntityDataType.cs.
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
    XML
  }
}
