/*
 * Builds and runs SQLite statements for tables that mirror query results: CREATE TABLE or CREATE
 * TEMP TABLE from field metadata, INSERT or INSERT OR REPLACE over all columns, and DELETE by Id,
 * each bound through parameters named $1, $2 and so on. CopyResultSetToTable drains an IResultSet
 * into such a table in batches of up to 500 rows, each batch in its own transaction. The remaining
 * helpers convert cache item statuses and refresh interval units to and from short text codes and
 * compute the next refresh time.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Devart.Data.SQLite;

namespace Devart.Data.Salesforce
{
  internal static class SqliteTableHelper
  {
    /// <include file='Doc/Helper/ExecI.xml' path='docs/method[@name="ExecNonQuery1"]/*'/>
    internal static void ExecuteCommand(SQLiteConnection connection, string cmdText, params object[] list)
    {
      using (var statement = CreateCommand(connection, cmdText, list))
      {
        using (var reader = statement.ExecuteDataReader())
        {
          ((DbDataReader)reader).Close();
        }
      }
    }

    /// <include file='Doc/Helper/ExecI.xml' path='docs/method[@name="PreparePragma"]/*'/>
    internal static SQLiteDbCommand CreateCommand(SQLiteConnection connection, string cmdText, params object[] list)
    {
      // Arguments bind by position: list (a, b) becomes $1 = a and $2 = b, so cmdText must refer
      // to them by those names. The caller owns and disposes the returned command.
      var statement = connection.CreateSQLiteCommand();
      statement.CommandText = cmdText;
      for (int i = 0; i < list.Length; ++i)
        statement.GetParameters().Add(new SQLiteParameter(string.Concat("$", (i + 1).ToString()), list[i]));
      return statement;
    }

    internal static string BuildCreateTempTableSql(string tableName, FieldInfoCollection fieldsInfo)
    {
      return BuildCreateTableSql(tableName, fieldsInfo, true);
    }

    internal static string BuildCreateTableSql(string tableName, FieldInfoCollection fieldsInfo)
    {
      return BuildCreateTableSql(tableName, fieldsInfo, false);
    }

    /// <summary>
    /// Example: table T with fields Id (String) and Amount (Double) gives CREATE TABLE T (Id
    /// VARCHAR, Amount DOUBLE), each name passed through QuoteIdentifier. An unsupported DbType
    /// throws before any text is returned.
    /// </summary>
    private static string BuildCreateTableSql(string tableName, FieldInfoCollection fieldsInfo, bool temp)
    {
      var sql = new StringBuilder(120 + fieldsInfo.Count * 100);
      sql.Append(temp ? "CREATE TEMP TABLE " : "CREATE TABLE ");
      sql.Append(QuoteIdentifier(tableName));
      sql.Append(" (");
      for (int i = 0; i < fieldsInfo.Count; ++i)
      {
        if (i > 0) sql.Append(", ");
        var fieldInfo = fieldsInfo[i];
        sql.Append(QuoteIdentifier(fieldInfo.Name));
        sql.Append(" ");
        sql.Append(ToSqliteTypeName(fieldInfo.DbType));
      }
      sql.Append(")");
      return sql.ToString();
    }

    /// <summary>
    /// Inserts every remaining row of resultSet into tableName, whose columns must match the fields
    /// in order because the insert has no column list. The insert is bound to the connection and
    /// prepared once, then reused for every row.
    /// </summary>
    internal static void CopyResultSetToTable(SQLiteConnection connection, string tableName, IResultSet resultSet)
    {
      var record = resultSet.GetDataRecordImpl();
      int fieldCount = resultSet.FieldsInfo.Count;
      using (var statement = CreateInsertCommand(tableName, fieldCount))
      {
        statement.SetConnection(connection);
        statement.Prepare();

        int records = 0;
        object[][] recordsData = null;

        while (resultSet.Read())
        {
          // The buffer is created on the first row, so an empty result set allocates nothing and
          // opens no transaction; the row arrays are reused across batches.
          if (recordsData == null)
            recordsData = new object[500][];

          var rowData = recordsData[records];
          if (rowData == null)
            recordsData[records] = rowData = new object[record.FieldCount];
          for (int i = 0; i < rowData.Length; i++)
            rowData[i] = record.IsDBNull(i) ? DBNull.Value : record.GetValue(i);

          // With 1203 rows this flushes at 500 and at 1000, leaving 203 for the final flush below.
          if (++records == recordsData.Length)
          {
            ExecuteBatch(statement, recordsData, records);
            records = 0;
          }
        }
        if (records > 0)
          ExecuteBatch(statement, recordsData, records);
      }
    }

    /// <summary>
    /// Copies each buffered row into the parameters by position and executes the insert; the batch
    /// commits together, and if an insert throws, Commit is skipped and the transaction is disposed
    /// without it.
    /// </summary>
    private static void ExecuteBatch(SQLiteDbCommand statement, object[][] recordsData, int count)
    {
      using (var t = statement.GetConnection().BeginTransaction())
      {
        for (int r = 0; r < count; r++)
        {
          object[] values = recordsData[r];
          for (int i = 0; i < values.Length; i++)
            statement.GetParameters()[i].Value = values[i];
          statement.ExecuteNonQuery();
        }
        t.Commit();
      }
    }

    internal static SQLiteDbCommand CreateInsertCommand(string tableName, int fieldCount)
    {
      return CreateInsertCommand(tableName, fieldCount, false);
    }

    internal static SQLiteDbCommand CreateInsertOrReplaceCommand(string tableName, int fieldCount)
    {
      return CreateInsertCommand(tableName, fieldCount, true);
    }

    /// <summary>
    /// For fieldCount 3 the text is INSERT INTO t VALUES ($1, $2, $3) with three parameters of
    /// those names and no values yet. No connection is set, so callers attach one before executing.
    /// </summary>
    private static SQLiteDbCommand CreateInsertCommand(string tableName, int fieldCount, bool Replace)
    {
      var statement = new SQLiteDbCommand();

      var sql = new StringBuilder(160);
      // INSERT OR REPLACE makes SQLite replace an existing row that violates a uniqueness
      // constraint instead of failing.
      if (Replace)
        sql.Append("INSERT OR REPLACE INTO ");
      else
        sql.Append("INSERT INTO ");
      sql.Append(QuoteIdentifier(tableName));
      sql.Append(" VALUES (");
      for (int i = 0; i < fieldCount; ++i)
      {
        if (i > 0) sql.Append(", ");
        sql.Append("$").Append(i + 1);
        statement.GetParameters().Add(new SQLiteParameter(string.Concat("$", (i + 1).ToString())));
      }
      sql.Append(")");

      statement.CommandText = sql.ToString();
      return statement;
    }

    /// <summary>
    /// A count of 1 gives WHERE Id = $1 and a count of 3 gives WHERE Id IN ($1, $2, $3). The
    /// parameters are added without values for the caller to fill, and no connection is set.
    /// </summary>
    internal static SQLiteDbCommand CreateDeleteCommand(string tableName, int count)
    {
      var statement = new SQLiteDbCommand();

      var sql = new StringBuilder(64 + count * 16);
      sql.Append("DELETE FROM ");
      sql.Append(QuoteIdentifier(tableName));
      sql.Append(" WHERE Id");
      if (count == 1)
      {
        sql.Append(" = $1");
        var parameter = new SQLiteParameter("$1");
        statement.GetParameters().Add(parameter);
      }
      else
      {
        sql.Append(" IN (");
        for (int i = 1; i <= count; ++i)
        {
          if (i > 1) sql.Append(", ");
          string name = string.Concat("$", i.ToString());
          sql.Append(name);
          var parameter = new SQLiteParameter(name);
          statement.GetParameters().Add(parameter);
        }
        sql.Append(")");
      }

      statement.CommandText = sql.ToString();
      return statement;
    }

    /// <summary>
    /// Convert DbType to SQLite type name
    /// </summary>
    internal static string ToSqliteTypeName(DbType dbType)
    {
      // Covers the same DbType set as QueryResultReader.GetFieldType; Date, DateTime and Time all
      // become DATETIME.
      switch (dbType)
      {
        case DbType.String:
        case DbType.StringFixedLength:
          return "VARCHAR";
        case DbType.Boolean:
          return "BIT";
        case DbType.Double:
          return "DOUBLE";
        case DbType.Date:
        case DbType.DateTime:
        case DbType.Time:
          return "DATETIME";
        case DbType.Int32:
          return "INT";
        case DbType.Binary:
          return "BLOB";
        default:
          throw new NotSupportedException(string.Format("Unknown type '{0}'.", dbType));
      }
    }

    /// <summary>
    /// Inverse of ParseIntervalUnitCode: Hour, Minute and Second round-trip through H, M and S.
    /// </summary>
    internal static string ToIntervalUnitCode(RefreshIntervalUnit refreshIntervalUnit)
    {
      switch (refreshIntervalUnit)
      {
        case RefreshIntervalUnit.Hour:
          return "H";
        case RefreshIntervalUnit.Minute:
          return "M";
        case RefreshIntervalUnit.Second:
          return "S";
        default:
          throw new NotSupportedException(string.Format("Unknown unit '{0}'.", refreshIntervalUnit));
      }
    }

    #region Cache item

    internal static string ToStatusCode(CacheItemStatus status)
    {
      switch (status)
      {
        case CacheItemStatus.New:
          return "NEW";
        case CacheItemStatus.Actual:
          return "ACTUAL";
        case CacheItemStatus.Dirty:
          return "DIRTY";
        default:
          throw new NotSupportedException(string.Format("Unknown status '{0}'.", status));
      }
    }

    /// <summary>
    /// Exact, case-sensitive match of the codes written by ToStatusCode; any other text, including
    /// lower case or null, throws NotSupportedException.
    /// </summary>
    internal static CacheItemStatus ParseStatusCode(string status)
    {
      switch (status)
      {
        case "NEW":
          return CacheItemStatus.New;
        case "ACTUAL":
          return CacheItemStatus.Actual;
        case "DIRTY":
          return CacheItemStatus.Dirty;
        default:
          throw new NotSupportedException(string.Format("Unknown status '{0}'.", status));
      }
    }

    /// <summary>
    /// Accepts only the codes produced by ToIntervalUnitCode; anything else throws.
    /// </summary>
    internal static RefreshIntervalUnit ParseIntervalUnitCode(string unit)
    {
      switch (unit)
      {
        case "H":
          return RefreshIntervalUnit.Hour;
        case "M":
          return RefreshIntervalUnit.Minute;
        case "S":
          return RefreshIntervalUnit.Second;
        default:
          throw new NotSupportedException(string.Format("Unknown unit '{0}'.", unit));
      }
    }

    /// <summary>
    /// A positive interval is added in the given unit, so 10:00 plus 15 Minute gives 10:15. Zero or
    /// a negative interval returns DateTime.MaxValue, which places the next refresh beyond any real
    /// time. The DateTime Add methods throw ArgumentOutOfRangeException if the sum leaves the
    /// DateTime range.
    /// </summary>
    internal static DateTime AddRefreshInterval(DateTime origin, int interval, RefreshIntervalUnit unit)
    {
      if (interval > 0)
      {
        switch (unit)
        {
          case RefreshIntervalUnit.Hour:
            return origin.AddHours(interval);
          case RefreshIntervalUnit.Minute:
            return origin.AddMinutes(interval);
          case RefreshIntervalUnit.Second:
            return origin.AddSeconds(interval);
          default:
            throw new InvalidOperationException(string.Format("Unexpected RefreshIntervalUnit value '{0}'.", unit));
        }
      }
      else
        return DateTime.MaxValue;
    }

    #endregion

    #region Escaping

    /// <summary>
    /// The table and column names built in this file pass through here, except the literal Id
    /// column in DELETE.
    /// </summary>
    internal static string QuoteIdentifier(string identifier)
    {
      return SqliteHelper.QuoteIdentifier(identifier);
    }

    #endregion

  }

}
