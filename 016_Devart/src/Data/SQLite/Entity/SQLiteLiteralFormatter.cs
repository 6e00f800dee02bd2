/*
 * Formats date, time, binary and Guid values as SQLite SQL literals. The Guid form is chosen by
 * the connection settings passed to the constructor.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteLiteralFormatter
  class SQLiteLiteralFormatter : LiteralFormatter
  {
    private SQLiteConnectionSettings _settings;

    public SQLiteLiteralFormatter(SQLiteConnectionSettings settings)
    {
      this.Settings = settings;
    }

    internal override string FormatDateTime(object value, int decimals)
    {
      System.DateTime literalValue = (System.DateTime)value;
      System.Text.StringBuilder result = new System.Text.StringBuilder(120);


      // A whole-second value becomes datetime('YYYY-MM-DD HH:MM:SS'). Otherwise strftime with %f
      // keeps the milliseconds; for example, 5 ms gives a seconds field such as 07.005.
      if (literalValue.Millisecond == 0)
      {
        result.Append("datetime('");
        result.Append(string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", literalValue.Year, literalValue.Month, literalValue.Day, literalValue.Hour, literalValue.Minute, literalValue.Second));
        result.Append("')");
      }
      else
      {
        result.Append("strftime('%Y-%m-%d %H:%M:%f', '");
        result.Append(string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}", literalValue.Year, literalValue.Month, literalValue.Day, literalValue.Hour, literalValue.Minute, literalValue.Second, literalValue.Millisecond));
        result.Append("')");
      }

      return result.ToString();
    }

    internal override string FormatTime(object value, int decimals)
    {
      System.Text.StringBuilder result = new System.Text.StringBuilder(64);
      result.Append("time('");
      System.TimeSpan literalValue = (System.TimeSpan)value;
      // For example, 1 h 2 min 3.5 s gives time('01:02:03.500'); milliseconds are always padded to
      // three digits.
      result.Append(string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", literalValue.Hours, literalValue.Minutes, literalValue.Seconds, literalValue.Milliseconds));
      result.Append("')");

      return result.ToString();
    }

    internal override string FormatBinary(object value, int size)
    {
      System.Text.StringBuilder result = new System.Text.StringBuilder();
      // Bytes become an SQLite blob literal, X'...', holding the hex digits from ToHexString.
      result.Append("X'");
      byte[] literalValue = (byte[])value;
      result.Append(LiteralFormatter.ToHexString(literalValue));
      result.Append("'");
      return result.ToString();
    }

    internal override string FormatGuid(object value, int size)
    {
      System.Guid literalValue = (System.Guid)value;
      // With UseGuidAsString, the base text form is used. Otherwise the 16 bytes from ToByteArray,
      // in that order, are written as a blob literal.
      if (Settings.UseGuidAsString)
        return base.FormatGuid(literalValue, size);
      else
        return FormatBinary(literalValue.ToByteArray(), size);
    }

    private SQLiteConnectionSettings Settings
    {
      get { return _settings; }
      set { _settings = value; }
    }
  }
  #endregion
}
