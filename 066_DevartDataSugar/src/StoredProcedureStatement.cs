/*
 * Emulates two stored procedures on the record service: getuserid, which returns a one-row Id
 * column, and getdeleted, which lists key values of deleted records in a table.
 * GetProcedureColumns declares each procedure's parameters for the base statement, and
 * CreateExecutor hands the call to ProcedureExecutor, which rejects any other name when it is
 * constructed. For getdeleted the executor reads the bound values by argument position, builds a
 * SELECT of the key column filtered on deleted flag, modifying user and modification date, and
 * runs it through SelectStatement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  internal sealed class StoredProcedureStatement : Devart.Connectivity.Sql.ServiceProcedureStatement<ISugarSchemaProvider>
  {
    private const string GetUserIdProcedure = "getuserid";
    private const string GetDeletedProcedure = "getdeleted";

    public StoredProcedureStatement(ISugarSchemaProvider provider, SqlStoredProcedure procedure)
      : base(provider, procedure)
    {
    }

    /// <summary>
    /// The name is matched case-insensitively; any name other than the two procedures yields null.
    /// </summary>
    protected override List<Devart.Connectivity.ProcedureParameterBase> GetProcedureColumns(string name)
    {
      string lower = name.ToLower();
      if (lower == GetUserIdProcedure)
        return Devart.Connectivity.Sql.ServiceProcedureStatement<ISugarSchemaProvider>.NoParameters;
      if (lower == GetDeletedProcedure)
      {
        // Parameters are positional: table name, from date, to date, include-from flag, include-to
        // flag and excluded user id. Execute reads them in this same order.
        List<Devart.Connectivity.ProcedureParameterBase> parameters = new List<Devart.Connectivity.ProcedureParameterBase>();
        Devart.Connectivity.ProcedureParameter tableName = new Devart.Connectivity.ProcedureParameter();
        tableName.SetDbType(System.Data.DbType.String);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) tableName);
        Devart.Connectivity.ProcedureParameter fromDate = new Devart.Connectivity.ProcedureParameter();
        fromDate.SetDbType(System.Data.DbType.DateTime);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) fromDate);
        Devart.Connectivity.ProcedureParameter toDate = new Devart.Connectivity.ProcedureParameter();
        toDate.SetDbType(System.Data.DbType.DateTime);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) toDate);
        Devart.Connectivity.ProcedureParameter includeFromDate = new Devart.Connectivity.ProcedureParameter();
        includeFromDate.SetDbType(System.Data.DbType.Boolean);
        // The include-from flag defaults to "true", so the lower bound is inclusive unless the
        // caller says otherwise.
        includeFromDate.SetDefaultValue("true");
        includeFromDate.SetOptional(true);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) includeFromDate);
        Devart.Connectivity.ProcedureParameter includeToDate = new Devart.Connectivity.ProcedureParameter();
        includeToDate.SetDbType(System.Data.DbType.Boolean);
        // The include-to flag defaults to "false", so by default the range is half-open, from <=
        // date < to.
        includeToDate.SetDefaultValue("false");
        includeToDate.SetOptional(true);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) includeToDate);
        Devart.Connectivity.ProcedureParameter excludedUserId = new Devart.Connectivity.ProcedureParameter();
        excludedUserId.SetDbType(System.Data.DbType.String);
        excludedUserId.SetOptional(true);
        parameters.Add((Devart.Connectivity.ProcedureParameterBase) excludedUserId);
        return parameters;
      }
      return (List<Devart.Connectivity.ProcedureParameterBase>) null;
    }

    protected override Devart.Connectivity.StatementExecutor CreateExecutor(SqlStoredProcedure procedure)
    {
      return (Devart.Connectivity.StatementExecutor) new StoredProcedureStatement.ProcedureExecutor(this.GetProvider(), procedure);
    }

    private sealed class ProcedureExecutor : Devart.Connectivity.NonQueryExecutor
    {
      private ISugarSchemaProvider provider;
      private string procedureName;
      /// <summary>
      /// Names of the bound arguments in call order; each argument must be a parameter node, or the
      /// cast fails.
      /// </summary>
      private string[] argumentNames;

      internal ProcedureExecutor(ISugarSchemaProvider provider, SqlStoredProcedure procedure)
      {
        this.provider = provider;
        this.procedureName = procedure.Name.ToLower();
        this.argumentNames = Enumerable.ToArray<string>(Enumerable.Select<SqlNode, string>((IEnumerable<SqlNode>) procedure.Arguments, (Func<SqlNode, string>) (t => ((SqlParameter) t).Name)));
        // Unsupported names fail here at construction, before any execution.
        if (this.procedureName.ToLowerInvariant() != GetDeletedProcedure && this.procedureName.ToLowerInvariant() != "getuserid")
          throw new NotSupportedException(string.Format("Stored procedure '{0}' clause is not supported.", (object) this.procedureName));
      }

      public override Devart.Connectivity.StatementReader Execute(Devart.Connectivity.ExecutionParameters context)
      {
        string str = this.procedureName;
        string sql;
        if (str == "getuserid")
        {
          // The single Id cell is whatever the provider's GetConnectionString returns.
          sql = this.provider.GetConnectionString();
          Devart.Connectivity.ResultSchema column = new Devart.Connectivity.ResultSchema();
          column.AddColumn("Id", (string) null, (string) null, System.Data.DbType.String);
          column.Commit();
          return new Devart.Connectivity.SingleColumnReader<string>(column, 0, new string[1]
          {
            sql
          });
        }
        // The constructor already limits names to the two handled here.
        if (!(str == GetDeletedProcedure))
          throw new InvalidOperationException(this.procedureName);
        string tableName = (string) context.GetParameter(this.argumentNames[0]).GetValue();
        DateTime? fromDate = new DateTime?();
        // A null bound value leaves that date bound open.
        if (context.GetParameter(this.argumentNames[1]).GetValue() != null)
          fromDate = new DateTime?(Convert.ToDateTime(context.GetParameter(this.argumentNames[1]).GetValue()));
        DateTime? toDate = new DateTime?();
        if (context.GetParameter(this.argumentNames[2]).GetValue() != null)
          toDate = new DateTime?(Convert.ToDateTime(context.GetParameter(this.argumentNames[2]).GetValue()));
        // Flags are read only when the call supplied that many arguments, and otherwise take the
        // declared defaults. A supplied null converts to false through Convert.ToBoolean, not to
        // the default.
        bool includeFromDate = Enumerable.Count<string>((IEnumerable<string>) this.argumentNames) > 3 ? Convert.ToBoolean(context.GetParameter(this.argumentNames[3]).GetValue()) : true;
        bool includeToDate = Enumerable.Count<string>((IEnumerable<string>) this.argumentNames) > 4 ? Convert.ToBoolean(context.GetParameter(this.argumentNames[4]).GetValue()) : false;
        string excludedUserId = (string) null;
        if (this.argumentNames.Length > 5 && context.GetParameter(this.argumentNames[5]).GetValue() != null)
          excludedUserId = context.GetParameter(this.argumentNames[5]).GetValue().ToString();
        Devart.Connectivity.SqlInfoTable table = ((Devart.Data.IMetadataHolder) this.provider).GetMetadata().FindTable(tableName);
        // Single requires exactly one key column; none or several throws
        // InvalidOperationException.
        Devart.Connectivity.SqlColumnInfo keyColumn = Enumerable.Single<Devart.Connectivity.SqlColumnInfo>(table.GetColumns(), (Func<Devart.Connectivity.SqlColumnInfo, bool>) (t => t.IsKeyColumn()));
        // Tables without a deleted column return an empty result that still has the key column's
        // schema.
        if (!table.HasColumn("deleted"))
          return new Devart.Connectivity.SingleColumnReader<string>(Devart.Connectivity.ColumnUtils.ToSelectColumns((IEnumerable<Devart.Connectivity.SqlColumnInfo>) new Devart.Connectivity.SqlColumnInfo[1]
          {
            keyColumn
          }), 0, new string[0]);
        // The base condition deleted = true is an equality on deleted, the case QueryStringBuilder
        // recognises for a boolean deleted column to add deleted=true.
        SqlBinary sqlBinary = new SqlBinary(BinaryOperation.Equal)
        {
          Left = (SqlNode) new SqlColumn()
          {
            Name = "deleted",
            TableName = table.GetName()
          },
          Right = (SqlNode) new SqlConstant()
          {
            Value = (object) true,
            ValueType = SqlDataType.Boolean
          }
        };
        // The excluded user is applied only when the table tracks modified_user_id, and is
        // otherwise silently ignored.
        if (!string.IsNullOrEmpty(excludedUserId) && table.HasColumn("modified_user_id"))
        {
          SqlBinary left = sqlBinary;
          SqlBinary right = new SqlBinary(BinaryOperation.NotEqual)
          {
            Left = (SqlNode) new SqlColumn()
            {
              Name = "modified_user_id",
              TableName = table.GetName()
            },
            Right = (SqlNode) new SqlConstant()
            {
              Value = (object) excludedUserId,
              ValueType = SqlDataType.String
            }
          };
          // Each extra condition wraps the existing tree as the left side of an AND, e.g. with all
          // options: ((deleted AND user <> u) AND date >= from) AND date < to.
          sqlBinary = new SqlBinary(BinaryOperation.And)
          {
            Left = (SqlNode) left,
            Right = (SqlNode) right
          };
        }
        if (fromDate.HasValue)
        {
          SqlBinary left = sqlBinary;
          // The include-from flag chooses >= over >, so a record modified exactly at the from date
          // is kept only when it is true.
          SqlBinary right = new SqlBinary(includeFromDate ? BinaryOperation.GreaterThanOrEqual : BinaryOperation.GreaterThan)
          {
            Left = (SqlNode) new SqlColumn()
            {
              Name = "date_modified",
              TableName = table.GetName()
            },
            Right = (SqlNode) new SqlConstant()
            {
              Value = (object) fromDate.Value,
              ValueType = SqlDataType.Date
            }
          };
          sqlBinary = new SqlBinary(BinaryOperation.And)
          {
            Left = (SqlNode) left,
            Right = (SqlNode) right
          };
        }
        if (toDate.HasValue)
        {
          SqlBinary left = sqlBinary;
          // The include-to flag chooses <= over <, so with the default false a record modified
          // exactly at the to date is left out.
          SqlBinary right = new SqlBinary(includeToDate ? BinaryOperation.LessThanOrEqual : BinaryOperation.LessThan)
          {
            Left = (SqlNode) new SqlColumn()
            {
              Name = "date_modified",
              TableName = table.GetName()
            },
            Right = (SqlNode) new SqlConstant()
            {
              Value = (object) toDate.Value,
              ValueType = SqlDataType.Date
            }
          };
          sqlBinary = new SqlBinary(BinaryOperation.And)
          {
            Left = (SqlNode) left,
            Right = (SqlNode) right
          };
        }
        // Only the key column is selected, so the result lists identifiers of matching deleted
        // records.
        SqlSelect select = new SqlSelect()
        {
          From = new SqlTable(table.GetName()),
          Columns = new List<SqlColumn>()
          {
            new SqlColumn()
            {
              Name = ((Devart.Connectivity.NamedColumnInfo) keyColumn).GetName()
            }
          },
          Where = (SqlNode) sqlBinary
        };
        // The built select carries constants only, so it runs with no execution parameters.
        return new SelectStatement(this.provider, select, true).ExecuteStatement((Devart.Connectivity.ExecutionParameters) null, default(Devart.Connectivity.Sql.StatementBehavior));
      }

      protected override void Dispose(bool disposing)
      {
        // The provider reference is released only on explicit disposal.
        if (!disposing)
          return;
        this.provider = (ISugarSchemaProvider) null;
      }
    }
  }
}
