/*
 * Supplies PostgreSQL-specific behaviour to the shared SSIS connection manager base: names, icons,
 * the design-time editor, command creation, schema reads and their mapping to SSIS types,
 * identifier quoting, table listing and retry decisions. GetTableSchema returns a schema table
 * whose rows GetColumnDetail turns, one at a time, into SSIS column settings. The static
 * constructor stores an instance in Instance the first time the type is used.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Data;
using Devart.Common;
using Devart.Data.PostgreSql;
namespace Devart.SSIS.PostgreSql
{
  internal partial class PostgreSqlConnectionManager : Common.ConnectionManagerBase
  {
    #region Names
    public override string Schema
    {
      get { return "PostgreSql"; }
    }

    public override string Prefix
    {
      get { return PREFIX; }
    }

    public override string GetComponentKey()
    {
      return "DevartPostgreSql";
    }

    public override string GetDisplayName()
    {
      return "Devart PostgreSQL Connection Manager";
    }

    public override int GetSortOrder()
    {
      return 30;
    }
    #endregion

    public override Common.Design.ConnectionManagerEditor
      GetEditorComponent(IServiceProvider serviceProvider,
      IDTSComponentMetaData100 metadata,
      Variables variables, Connections connections,
      bool isUnicodeEnabled)
    {
      return new Devart.SSIS.PostgreSql.Design.PostgreSqlConnectionManagerEditor(serviceProvider,
        metadata, variables, connections, isUnicodeEnabled);
    }

    public override DbCommand CreateCommand(DbConnection connection)
    {
      // The cast requires the connection to produce a PgSqlCommand. CommandTimeout is in seconds,
      // so commands get 100 seconds.
      PgSqlCommand pgSqlCommand = (PgSqlCommand)connection.CreateCommand();
      pgSqlCommand.DesignTimeVisible = false;
      pgSqlCommand.CommandTimeout = 100;
      return pgSqlCommand;
    }

    public override DataTable GetTableSchema(string command, IDbConnection connection, bool isTableCommand)
    {
      DataTable tableSchema = null;

      PgSqlCommand cmd = new PgSqlCommand(command, (IPgSqlConnection)connection);
      // TableDirect makes the command text a table name. SchemaOnly | KeyInfo returns column and
      // key metadata without reading any rows.
      cmd.CommandType = (isTableCommand == true) ? CommandType.TableDirect : CommandType.Text;

      using (PgSqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
      {
        tableSchema = reader.GetSchemaTable();
      }

      return tableSchema;
    }

    public override void GetColumnDetail(out string name, out DataType dataType,
      out int length, out int scale, out int precision, out int lcid,
      DataRow row)
    {
      // All numeric outputs start at 0. Only the length, scale and precision that a type below
      // needs are filled in.
      name = (string)row[SchemaTableColumn.ColumnName];
      length = 0;
      scale = 0;
      precision = 0;
      lcid = 0;

      PgSqlType type = (PgSqlType)row[SchemaTableColumn.ProviderType];
      switch (type)
      {
        case PgSqlType.ByteA:
          {
            bool isLong = (bool)row[SchemaTableColumn.IsLong];
            length = (int)row[SchemaTableColumn.ColumnSize];
            // A long, unknown (≤0) or over-8000 size falls back to DT_IMAGE with length 0; for
            // example, size 100 gives DT_BYTES with length 100.
            if (isLong || length > 8000 || length <= 0)
            {
              dataType = DataType.DT_IMAGE;
              length = 0;
            }
            else
              dataType = DataType.DT_BYTES;
          }
          break;
        case PgSqlType.VarBit:
        case PgSqlType.Bit:
        case PgSqlType.Char:
        case PgSqlType.CIdr:
        case PgSqlType.Inet:
        case PgSqlType.VarChar:
        case PgSqlType.MacAddr:
        case PgSqlType.MacAddr8:
          {
            bool isLong = (bool)row[SchemaTableColumn.IsLong];
            length = (int)row[SchemaTableColumn.ColumnSize];
            // String-like types use a 4000 limit: varchar(5000) becomes DT_NTEXT with length 0,
            // while varchar(50) becomes DT_WSTR with length 50.
            if (isLong || length > 4000 || length <= 0)
            {
              dataType = DataType.DT_NTEXT;
              length = 0;
            }
            else
              dataType = DataType.DT_WSTR;
          }
          break;
        case PgSqlType.Text:
        case PgSqlType.Xml:
        case PgSqlType.Json:
        case PgSqlType.JsonB:
          dataType = DataType.DT_NTEXT;
          break;
        case PgSqlType.SmallInt:
          dataType = DataType.DT_I2;
          break;
        case PgSqlType.Int:
          dataType = DataType.DT_I4;
          break;
        case PgSqlType.BigInt:
          dataType = DataType.DT_I8;
          break;
        case PgSqlType.Real:
          dataType = DataType.DT_R4;
          break;
        case PgSqlType.Double:
          dataType = DataType.DT_R8;
          break;
        case PgSqlType.Numeric:
          scale = Convert.ToInt16(row[SchemaTableColumn.NumericScale], CultureInfo.InvariantCulture);
          precision = Convert.ToInt16(row[SchemaTableColumn.NumericPrecision], CultureInfo.InvariantCulture);
          dataType = DataType.DT_NUMERIC;
          break;
        case PgSqlType.Money:
          dataType = DataType.DT_CY;
          break;
        case PgSqlType.Time:
          dataType = DataType.DT_DBTIME;
          break;
        case PgSqlType.Date:
          dataType = DataType.DT_DBDATE;
          break;
        case PgSqlType.Interval:
        case PgSqlType.TimeStamp:
          dataType = DataType.DT_DBTIMESTAMP;
          break;
        case PgSqlType.TimeStampTZ:
        case PgSqlType.TimeTZ:
          // The offset types take their scale from NumericPrecision. A stored 0 is replaced by 6,
          // so a timestamptz with no precision gets scale 6.
          scale = Convert.ToInt16(row[SchemaTableColumn.NumericPrecision], CultureInfo.InvariantCulture);
          if (scale == 0)
            scale = 6;
          dataType = DataType.DT_DBTIMESTAMPOFFSET;
          break;
        case PgSqlType.Boolean:
          dataType = DataType.DT_BOOL;
          break;
        case PgSqlType.Uuid:
          dataType = DataType.DT_GUID;
          break;
        // Not supported
        case PgSqlType.Array:
        case PgSqlType.Row:
        case PgSqlType.LargeObject:
        case PgSqlType.BigIntRange:
        case PgSqlType.DateRange:
        case PgSqlType.IntRange:
        case PgSqlType.NumericRange:
        case PgSqlType.TimeStampRange:
        case PgSqlType.TimeStampTZRange:
        case PgSqlType.Circle:
        case PgSqlType.Box:
        case PgSqlType.Line:
        case PgSqlType.Point:
        case PgSqlType.LSeg:
        case PgSqlType.Path:
        case PgSqlType.Polygon:
          // These types are read as DT_WSTR, with length left at 0.
          dataType = DataType.DT_WSTR;
          break;
        default:
          // All other data types are not supported 
          dataType = DataType.DT_NTEXT;
          break;
      } //switch
    }

    public override string Quote(string Name)
    {
      return PgSqlUtils.QuoteIfNeed(Name);
    }

    public override string UnquoteIdentifier(string Name)
    {
      return PgSqlUtils.UnQuoteName(Name);
    }

    public override string[] GetTables(IDbConnection connection)
    {
      List<string> result = new List<string>();
      // Lists ordinary tables (relkind 'r') in every schema, ordered by schema and then name.
      string sqlText = "SELECT n.nspname as Schema, c.relname AS Name FROM pg_class c INNER JOIN pg_namespace n on (c.relnamespace = n.oid) WHERE c.relkind = 'r' ORDER BY 1,2";
      try
      {
        PgSqlCommand command = new PgSqlCommand(sqlText, (IPgSqlConnection)connection);
        using (PgSqlDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            result.Add(string.Format("{0}.{1}", PgSqlUtils.QuoteIfNeed(reader.GetString("Schema")), PgSqlUtils.QuoteIfNeed(reader.GetString("Name"))));
        }
      }
      catch
      {
        // Any failure yields an empty array instead of an exception.
        result = new List<string>();
      }
      return result.ToArray();
    }

    public static bool IsTransientError(PgSqlException exception)
    {
      // A transient error is one whose code matches any of the three constants; every other code
      // counts as permanent.
      if (exception.Code == TRANSACTIONCONFLICT || 
        exception.Code == CLIENTCONNECTIONREFUSED ||
        exception.Code == PROTOCOLREADERROR)
        return true;
      return false;
    }

    public override bool IsRetryableException(Exception e)
    {
      // The base class's common checks come first. After them only PgSqlException codes can make
      // an error retryable, and every other exception type returns false.
      if (base.IsCommonRetryableException(e) == true) return true;
      if (e is PgSqlException)
        return IsTransientError((PgSqlException)e);
      return false;
    }

    public override string GetProductName()
    {
      return "PostgreSQL";
    }

    public override Icon GetIcon()
    {
      return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Devart.SSIS.PostgreSql.Images.Lookup.ico"));
    }

    public override Icon GetLargeIcon()
    {
      return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(LargeIconResourceName));
    }

    public PostgreSqlConnectionManager()
    {
    }

    static PostgreSqlConnectionManager()
    {
      Instance = new PostgreSqlConnectionManager();
    }
   
  }
}
