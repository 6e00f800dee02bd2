/*
 * Handles a stored-procedure call named getdeleted, in any letter case, that takes an entity name
 * and a date range and returns one column of record ids. The visitor supplies the positional
 * parameter types and builds a DeletedRecordsCommand. On execution the command looks up the
 * entity's table in the schema, asks the connection for ids in that range, and wraps them in a
 * single-column reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Common;
using Devart.Data.Expressions;

namespace Devart.Data.QuickBooks
{
  internal sealed class DeletedRecordsProcedure : StoredProcedureVisitorBase<IQuickBooksService>
  {
    private const string GetDeletedText = "getdeleted";
    
    public DeletedRecordsProcedure(IQuickBooksService connection, SqlStoredProcedure sqlExpression)
      : base(connection, sqlExpression) {
    }
    
    /// <summary>
    /// Types are positional: entity name, start date, end date. Any other procedure name gives
    /// null.
    /// </summary>
    protected override List<DbType> GetColumnTypes(string procedureName) {
      string procName = procedureName.ToLowerInvariant();
      if (procName == GetDeletedText) {
        return new List<DbType>() { DbType.String, DbType.DateTime, DbType.DateTime };
      }
      return null;
    }

    protected override QueryCommand CreateCommand(SqlStoredProcedure expression) {
      return new DeletedRecordsCommand(Connection, expression);
    }

    private sealed class DeletedRecordsCommand : QueryCommand
    {
      private string procedureName;
      private string[] parameterNames;

      private IQuickBooksService connection;
      /// <summary>
      /// Parameter names are kept in argument order because Execute reads them by position 0 to 2,
      /// so every argument must be a SqlParameter. Other procedure names throw here, before any
      /// execution.
      /// </summary>
      internal DeletedRecordsCommand(IQuickBooksService connection, SqlStoredProcedure expression)
      {
        this.connection = connection;
        this.procedureName = expression.Name.ToLower();
        this.parameterNames = expression.Arguments.Select(x => ((SqlParameter)x).Name).ToArray();

        if (procedureName.ToLowerInvariant() != GetDeletedText) {
          throw new NotSupportedException(string.Format("Stored procedure '{0}' clause is not supported.", procedureName));
        }
      }

      public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
      {
        var proc = procedureName.ToLowerInvariant();
        if (proc == GetDeletedText)
        {
          string entityType = (string)values.GetParameter(parameterNames[0]).Value;
          DateTime fromDate = Convert.ToDateTime(values.GetParameter(parameterNames[1]).Value);
          DateTime toDate = Convert.ToDateTime(values.GetParameter(parameterNames[2]).Value);
          ConnectionSettingsProvider table = ((IRestExecutor)connection).Schema.GetTable(entityType);
          // Single needs exactly one column flagged Deleted; zero or several throw.
          ColumnInfo member = table.Columns.Single(f => f.Deleted);
          string[] ids = connection.GetIdsInRange(table.Name, fromDate, toDate);

          // The reader's only column is described by that Deleted column, and each id becomes one
          // row.
          ColumnCollection c = new ColumnCollection();
          c.Add(new SelectItem(member));
          c.Commit();
          return new ValueListReader<string>(c, 0, ids);
        }

        throw new InvalidOperationException(procedureName);
      }
      
      /// <summary>
      /// Drops the connection reference when disposing.
      /// </summary>
      protected override void ReleaseOwner(bool disposing) {
        if (disposing) {
          connection = null;
        }
      }
    }
  }
}
