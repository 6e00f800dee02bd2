// Own code: the executors of 066's statements (the nested classes their partial declarations name): a SELECT runs
// as the service's query string, read page by page; INSERT, UPDATE and DELETE send the record's JSON body to the
// module (POST, PUT) or delete the record by id (written from the callers: QueryStringBuilder, JsonUpdateBuilder,
// ISugarSchemaProvider).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Devart.Connectivity;
using Newtonsoft.Json.Linq;

namespace Devart.Data.Sugar
{
  internal static class StatementExecution
  {
    /// <summary>
    /// This method never returns null. A name that is missing from the metadata throws
    /// InvalidOperationException.
    /// </summary>
    internal static SqlInfoTable GetTable(ISugarSchemaProvider provider, string name)
    {
      SqlInfoTable table = ((Devart.Data.IMetadataHolder)provider).GetMetadata().FindTable(name);
      if (table == null)
        throw new InvalidOperationException(string.Format("Table '{0}' does not exist.", name));
      return table;
    }

    // The value of a parameter as it goes into a query string (the quotes around it are the filter's).
    internal static string QueryText(object value)
    {
      // Null and DBNull become empty text, so the placeholder is replaced by nothing.
      if (value == null || value is DBNull)
        return "";
      // The value is converted to UTC and cut to whole seconds with a trailing Z. Fractions of a
      // second are dropped, and Kind Unspecified is taken as local time.
      if (value is DateTime)
        return ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
      // Convert would give "True" and "False"; here the text is lowercase.
      if (value is bool)
        return (bool)value ? "true" : "false";
      // The value takes its invariant text, then its JSON string form. Cutting the first and last
      // characters removes the enclosing quotes and leaves only the escapes.
      string json = JsonValue.FromObject(Convert.ToString(value, CultureInfo.InvariantCulture)).ToString();
      return json.Substring(1, json.Length - 2);
    }

    internal static StatementReader Ids(params string[] ids)
    {
      ResultSchema columns = new ResultSchema();
      columns.AddColumn("id", null, null, System.Data.DbType.String);
      columns.Commit();
      // Null ids are dropped, so Ids() and Ids(null) both read zero rows, which counts as zero
      // rows changed.
      return new SingleColumnReader<string>(columns, 0, ids.Where(id => id != null).ToArray());
    }
  }

  // An executor whose rows are the ids of the records it changed: their count is the count of rows changed.
  internal abstract class RecordChange : Devart.Connectivity.NonQueryExecutor
  {
    public override int ExecuteNonQuery(ParameterValues values)
    {
      int count = 0;
      // The reader is disposed even if Read throws partway through.
      using (StatementReader reader = Execute(new ExecutionParameters(values)))
        while (reader.Read())
          count++;
      return count;
    }
  }

  internal sealed partial class SelectStatement
  {
    private sealed class SelectRecordsExecutor : Devart.Connectivity.Sql.SelectExecutor
    {
      private readonly ISugarSchemaProvider provider;
      private readonly SqlSelect select;

      internal SelectRecordsExecutor(ISugarSchemaProvider provider, SqlSelect select)
      {
        this.provider = provider;
        this.select = select;
      }

      public override StatementReader Execute(ExecutionParameters context)
      {
        // From must be a single SqlTable; any other source makes this cast throw
        // InvalidCastException.
        SqlInfoTable table = StatementExecution.GetTable(provider, ((SqlTable)select.From).Name);
        Devart.Data.SqlInfoManagerBase parameters = new Devart.Data.SqlInfoManagerBase(context.Values);
        string query = QueryStringBuilder.BuildQueryString(table, select, parameters);
        // Each {name} in the built string is replaced by the parameter's value, URI-escaped. A
        // value of a b becomes a%20b.
        for (int i = 0; i < context.Values.Count; i++)
        {
          ParameterValue parameter = context.Values.GetParameter(i);
          query = query.Replace("{" + parameter.Name + "}", Uri.EscapeDataString(StatementExecution.QueryText(parameter.Value)));
        }
        // The result columns follow the select list's order, and each is looked up in the table's
        // metadata.
        ResultSchema columns = ColumnUtils.ToSelectColumns(select.Columns.Select(c => table.GetColumn(c.Name)));
        return provider.CreateCommand(query, table, columns);
      }
    }
  }

  internal sealed partial class InsertStatement
  {
    private sealed class InsertRecordChange : RecordChange
    {
      private readonly ISugarSchemaProvider provider;
      private readonly SqlInsert insert;

      internal InsertRecordChange(ISugarSchemaProvider provider, SqlInsert insert)
      {
        this.provider = provider;
        this.insert = insert;
      }

      public override StatementReader Execute(ExecutionParameters context)
      {
        SqlInfoTable table = StatementExecution.GetTable(provider, insert.Table.Name);
        // The rows read back are the new records' ids, so RETURNING may name the id only.
        if (insert.Returning != null && insert.Returning.Columns.Any(c => !string.Equals(c.Name, "id", StringComparison.OrdinalIgnoreCase)))
          throw new NotSupportedException("INSERT ... RETURNING returns the id of the new record only.");
        Devart.Data.SqlInfoManagerBase parameters = new Devart.Data.SqlInfoManagerBase(context.Values);
        string id;
        string body = new JsonUpdateBuilder(parameters, table, insert).BuildJson(parameters, out id);
        return StatementExecution.Ids(provider.GetTableName(table.GetName(), body));
      }
    }
  }

  internal sealed partial class SqlUpdateBuilder
  {
    private sealed class UpdateRecordChange : RecordChange
    {
      private readonly ISugarSchemaProvider provider;
      private readonly SqlUpdate update;

      internal UpdateRecordChange(ISugarSchemaProvider provider, SqlUpdate update)
      {
        this.provider = provider;
        this.update = update;
      }

      public override StatementReader Execute(ExecutionParameters context)
      {
        SqlInfoTable table = StatementExecution.GetTable(provider, update.Table.Name);
        Devart.Data.SqlInfoManagerBase parameters = new Devart.Data.SqlInfoManagerBase(context.Values);
        string id;
        string body = new JsonUpdateBuilder(parameters, table, update).BuildJson(parameters, out id);
        // When the body carries no id, nothing is sent and the update reports zero rows.
        if (string.IsNullOrEmpty(id))
          return StatementExecution.Ids();
        return StatementExecution.Ids(provider.BuildQuery(table.GetName(), id, body));
      }
    }
  }

  internal sealed partial class DeleteStatement
  {
    // Deletes the record whose id the WHERE clause names (id = :parameter or id = 'value').
    private sealed class DeleteRecordChange : RecordChange
    {
      private readonly ISugarSchemaProvider provider;
      private readonly SqlDelete delete;

      internal DeleteRecordChange(ISugarSchemaProvider provider, SqlDelete delete)
      {
        this.provider = provider;
        this.delete = delete;
      }

      public override StatementReader Execute(ExecutionParameters context)
      {
        SqlInfoTable table = StatementExecution.GetTable(provider, delete.Table.Name);
        SqlBinary where = delete.Where as SqlBinary;
        // Only id = value with id on the left is accepted. The forms value = id, or id = x
        // combined with AND, are rejected.
        if (where == null || where.Operation != BinaryOperation.Equal || !(where.Left is SqlColumn)
          || !string.Equals(((SqlColumn)where.Left).Name, "id", StringComparison.OrdinalIgnoreCase))
          throw new NotSupportedException("DELETE takes a WHERE clause of the form id = value.");
        // The right side is either a parameter's value or a constant. Any other expression makes
        // the cast throw.
        object id = where.Right is SqlParameter ? context.GetParameter(((SqlParameter)where.Right).Name).GetValue() : ((SqlConstant)where.Right).Value;
        // A record that GetColumnCount reports as absent yields zero rows, so deleting a missing
        // id reports 0.
        if (provider.GetColumnCount(table.GetName(), Convert.ToString(id, CultureInfo.InvariantCulture)) == 0)
          return StatementExecution.Ids();
        return StatementExecution.Ids(Convert.ToString(id, CultureInfo.InvariantCulture));
      }
    }
  }
}
