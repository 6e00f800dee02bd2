/*
 * Formats .NET values as SQLite literal text. Dates and times become calls to SQLite date and time
 * functions, byte arrays become X'...' blob literals, and Guids follow the storage's NonBinaryGuid
 * setting.
 */
using System;
using System.Text;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityConstantGenerator : EntityConstantGenerator
  {
    private SQLiteStorage storage;

    public SQLiteEntityConstantGenerator(SQLiteStorage storage)
    {
      this.SetStorage(storage);
    }

    #region Visit Methods
    /// <summary>
    /// For 2020-01-02 03:04:05.120 this yields strftime('%Y-%m-%d %H:%M:%f', '2020-01-02
    /// 03:04:05.120'); the %f specifier keeps the seconds with their fraction.
    /// </summary>
    internal override string VisitDateTime(object value, int knownMaxLength)
    {
      DateTime dt = (DateTime)value;
      StringBuilder sb = new StringBuilder(120);
      // Milliseconds are written only when nonzero, for example 03:04:05 versus 03:04:05.120. Both
      // forms go through SQLite date and time functions, which keep both the date and time parts.
      if (dt.Millisecond == 0)
      {
        sb.Append("datetime('");
        sb.Append(String.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second));
        sb.Append("')");
      }
      else
      {
        sb.Append("strftime('%Y-%m-%d %H:%M:%f', '");
        sb.Append(String.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}.{6:d3}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond));
        sb.Append("')");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Only the Hours, Minutes, Seconds and Milliseconds components are written, so 01:02:03.004
    /// becomes time('01:02:03.004').
    /// </summary>
    internal override string VisitTime(object value, int knownMaxLength)
    {
      StringBuilder sb = new StringBuilder(64);
      sb.Append("time(");
      TimeSpan ts = (TimeSpan)value;
      sb.Append(String.Format("'{0:d2}:{1:d2}:{2:d2}.{3:d3}'", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds));
      sb.Append(")");
      return sb.ToString();
    }

    internal override string VisitBinary(object bytes, int knownMaxLength)
    {
      StringBuilder sb = new StringBuilder("X'");
      byte[] array = (byte[])bytes;
      sb.Append(EntityConstantGenerator.ByteArrayToBinaryString(array));
      sb.Append("'");
      return sb.ToString();
    }

    /// <summary>
    /// With NonBinaryGuid set, the base text form is used. Otherwise the 16 bytes from
    /// Guid.ToByteArray are written as a blob literal through VisitBinary.
    /// </summary>
    internal override string VisitGuid(object value, int knownMaxLength)
    {
      Guid guid = (Guid)value;
      if (this.GetStorage().NonBinaryGuid)
        return base.VisitGuid(guid, knownMaxLength);
      return VisitBinary(guid.ToByteArray(), knownMaxLength);
    }

    #endregion
    #region Helpers
    
    private SQLiteStorage GetStorage()
    {
      return this.storage;
    }
    
    private void SetStorage(SQLiteStorage value)
    {
      this.storage = value;
    }
    #endregion
  }
}
