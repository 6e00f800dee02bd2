// Own code: the executors of the SQL statements of the cloud providers (select, stored procedure, insert, update,
// delete), the plans that turn statement values into the service's request text, and the row sources a plan reads
// field values from (written from the callers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.Data.Expressions;

namespace Devart.Data
{
	// A named value of a row (a field of a row source).
	internal sealed class RowField
	{
		internal readonly string Name;
		internal object Value;

		internal RowField(string name)
		{
			Name = name;
		}

		internal void SetValue(object value)
		{
			Value = value;
		}
	}

	// A row: named fields.
	internal interface IRow
	{
		RowField GetField(string name);
		IEnumerable<RowField> Fields { get; }
	}

	// A row source: MoveNext() moves to the next row.
	internal interface IRowSource : IRow
	{
		bool MoveNext();
	}

	internal static class RowFields
	{
		// Gives the target the fields of the source (no values).
		internal static void CopyFields(IRow source, ReaderBase target)
		{
			// Only names are copied; every target field starts with a null value until SetValue is
			// called.
			foreach (RowField field in source.Fields)
				target.AddField(field.Name);
		}
	}

	internal abstract class ReaderBase : IEnumerable<RowField>
	{
		private readonly List<RowField> fields = new List<RowField>();

		internal void AddField(string name)
		{
			fields.Add(new RowField(name));
		}

		public RowField GetField(string name)
		{
			// Names match case-insensitively. AddField does not check for duplicates, so with two
			// fields of one name the first one added wins.
			RowField field = fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
			if (field == null)
				throw new InvalidOperationException(string.Format("Field '{0}' is not found.", name));
			return field;
		}

		public IEnumerable<RowField> Fields { get { return fields; } }

		public IEnumerator<RowField> GetEnumerator() { return fields.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	// A generated statement with its parameters, as a row whose fields are those parameters.
	internal sealed class ProviderCommand : IRow
	{
		private readonly List<RowField> fields = new List<RowField>();

		internal ProviderCommand(SqlExpression statement)
		{
			Statement = statement;
			Collect(statement);
		}

		internal SqlExpression Statement { get; private set; }

		/// <summary>
		/// Only parameters, INSERT values, UPDATE values and WHERE, DELETE WHERE and binary
		/// operands are walked. Other node kinds add no fields and their children are not visited.
		/// </summary>
		private void Collect(SqlExpression node)
		{
			if (node == null)
				return;
			SqlParameter parameter = node as SqlParameter;
			if (parameter != null)
			{
				// Unnamed parameters get no field. A name used more than once gives a single
				// field, and the comparison is ordinal and case-sensitive, unlike
				// ReaderBase.GetField.
				if (parameter.Name != null && !fields.Any(f => f.Name == parameter.Name))
					fields.Add(new RowField(parameter.Name));
				// A parameter is a leaf, so nothing below it is walked.
				return;
			}
			SqlInsert insert = node as SqlInsert;
			if (insert != null && insert.Values != null)
				insert.Values.ForEach(Collect);
			SqlUpdate update = node as SqlUpdate;
			if (update != null)
			{
				if (update.Values != null)
					update.Values.ForEach(Collect);
				Collect(update.Where);
			}
			SqlDelete delete = node as SqlDelete;
			if (delete != null)
				Collect(delete.Where);
			SqlBinary binary = node as SqlBinary;
			if (binary != null)
			{
				Collect(binary.Left);
				Collect(binary.Right);
			}
		}

		public RowField GetField(string name)
		{
			// Exact-case lookup. First throws InvalidOperationException when no parameter has this
			// name.
			return fields.First(f => f.Name == name);
		}

		public IEnumerable<RowField> Fields { get { return fields; } }
	}

	internal static class ProviderSqlGenerator
	{
		internal static ProviderCommand GetSqlCommand(SqlExpression statement)
		{
			return new ProviderCommand(statement);
		}
	}

	// The executor of one statement.
	internal abstract class QueryCommand : IDisposable
	{
		public abstract ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior);

		public ShimDataReader ExecuteReader(ParameterValues values, ReaderBehavior behavior)
		{
			// Callers of ExecuteReader may pass null. Execute then receives an empty set instead.
			return Execute(values ?? new ParameterValues(), behavior);
		}

		// Rows changed by the statement; a query answers -1 after reading its rows.
		public virtual int ExecuteNonQuery(ParameterValues values)
		{
			// The reader is drained to the end before it is disposed. The answer is -1 however
			// many rows were read.
			using (ShimDataReader reader = Execute(values, ReaderBehavior.Default))
				while (reader.Read()) { }
			return -1;
		}

		protected virtual void ReleaseOwner(bool disposing)
		{
		}

		public void Dispose()
		{
			ReleaseOwner(true);
		}
	}

	// A SELECT (or UNION) run by the service: the provider rewrites it into the form the service takes; a query it
	// cannot rewrite is refused.
	internal abstract class SqlVisitorBase<TConnection, TPlan> : QueryCommand where TConnection : class
	{
		private TConnection connection;
		private readonly SqlExpression expression;

		protected SqlVisitorBase(TConnection connection, SqlExpression expression, bool requiresUniqueRows, object context)
		{
			this.connection = connection;
			this.expression = expression;
		}

		protected TConnection Connection { get { return connection; } }

		protected SchemaProvider Schema { get { return ((IRestExecutor)connection).Schema; } }

		protected abstract SqlSelect ApplyActiveFilter(SqlSelect expression);
		protected abstract SqlSelect AddActiveCondition(SqlSelect expression);
		protected abstract QueryCommand CreateCommand(SqlSelect expression);

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			// Any expression that is not a SqlSelect is refused with the UNION message.
			SqlSelect select = expression as SqlSelect;
			if (select == null)
				throw new NotSupportedException("UNION queries are not supported.");
			// A null view from ApplyActiveFilter means the provider cannot rewrite the query.
			SqlSelect view = ApplyActiveFilter(select);
			if (view == null)
				throw new NotSupportedException("The query cannot be run by the service.");
			// The inner command is disposed as soon as Execute returns, while the reader it
			// produced is handed to the caller.
			using (QueryCommand command = CreateCommand(view))
				return command.Execute(values, behavior);
		}

		protected override void ReleaseOwner(bool disposing)
		{
			// After Dispose, Connection is null and Schema throws.
			connection = null;
		}
	}

	internal abstract class StoredProcedureVisitorBase<TConnection> : QueryCommand where TConnection : class
	{
		private readonly TConnection connection;
		private readonly SqlStoredProcedure expression;

		protected StoredProcedureVisitorBase(TConnection connection, SqlStoredProcedure expression)
		{
			this.connection = connection;
			this.expression = expression;
		}

		protected TConnection Connection { get { return connection; } }

		protected abstract List<DbType> GetColumnTypes(string procedureName);
		protected abstract QueryCommand CreateCommand(SqlStoredProcedure expression);

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			// A null type list means the provider does not know the procedure.
			List<DbType> types = GetColumnTypes(expression.Name);
			if (types == null)
				throw new NotSupportedException(string.Format("Stored procedure '{0}' is not supported.", expression.Name));
			// Only too few arguments are refused, and extras pass. Example: with 3 column types, 2
			// arguments throw, while 3 or 4 go through.
			if (expression.Arguments == null || expression.Arguments.Count < types.Count)
				throw new ArgumentException(string.Format("Stored procedure '{0}' takes {1} arguments.", expression.Name, types.Count));
			using (QueryCommand command = CreateCommand(expression))
				return command.Execute(values, behavior);
		}
	}

	// A statement's values as the service's request text: literal text and values of parameters, each formatted by
	// the plan.
	internal abstract class DmlPlan
	{
		internal class Assignment
		{
			internal string Name;
		}

		internal sealed class ColumnAssignment : Assignment
		{
			internal FieldBase Column;
			internal string Parameter;
			internal object Constant;
		}

		/// <summary>
		/// Holds literal strings and ValueClause items in the order they were appended, and
		/// BuildValue writes them in that order.
		/// </summary>
		private readonly List<object> parts = new List<object>();
		private readonly List<ColumnAssignment> assignments = new List<ColumnAssignment>();
		private string dateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
		private string timeFormat = "HH:mm:ss";

		protected void SetDateTimeFormat(string format) { dateTimeFormat = format; }
		protected void SetTimeFormat(string format) { timeFormat = format; }

		internal List<ColumnAssignment> Assignments { get { return assignments; } }
		internal EntityDefinition Table { get; set; }

		public void Append(string text)
		{
			parts.Add(text);
		}

		internal void AppendClause(ValueClause clause)
		{
			parts.Add(clause);
		}

		protected virtual string FormatValue(object value, DbType dbType, FieldBase column)
		{
			// Null and DBNull both become the bare literal null.
			if (value == null || value is DBNull)
				return "null";
			// Lower case, where Convert.ToString would give "True" or "False".
			if (value is bool)
				return (bool)value ? "true" : "false";
			if (value is DateTime)
			{
				DateTime dt = (DateTime)value;
				return dt.ToString(dbType == DbType.Date ? dateTimeFormat : timeFormat, CultureInfo.InvariantCulture);
			}
			// The invariant culture keeps number formatting independent of the thread culture,
			// e.g. 1.5 is written "1.5" and never "1,5".
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public virtual object BuildValue(ParameterValues values)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object part in parts)
			{
				ValueClause clause = part as ValueClause;
				if (clause == null)
					sb.Append((string)part);
				else
					sb.Append(clause.Build(this, values));
			}
			return sb.ToString();
		}

		/// <summary>
		/// The base adds no escaping, and GetQuery goes through this method, so a subclass override
		/// changes the query text.
		/// </summary>
		public virtual object BuildEscapedValue(ParameterValues values)
		{
			return BuildValue(values);
		}

		public object GetQuery(ParameterValues values)
		{
			return BuildEscapedValue(values);
		}

		internal string Format(object value, DbType dbType, FieldBase column)
		{
			return FormatValue(value, dbType, column);
		}

		// The JSON object of one row: each assigned column with the row's value (or the assigned constant).
		internal string GetRowJson(IRow row)
		{
			return WriteRow(row);
		}

		protected virtual string WriteRow(IRow row)
		{
			StringBuilder sb = new StringBuilder("{");
			bool first = true;
			foreach (ColumnAssignment assignment in assignments)
			{
				// An assignment with a parameter name reads that field from the row, which throws
				// when the row lacks it. Otherwise the assigned constant is used.
				object value = assignment.Parameter != null ? row.GetField(assignment.Parameter).Value : assignment.Constant;
				string json = FormatJsonMember(assignment, value);
				// Skipped members get no comma. Example: with members a, b, c and b null, the
				// result is {"a":1,"c":3}.
				if (json == null)
					continue;
				if (!first)
					sb.Append(',');
				first = false;
				sb.Append(json);
			}
			return sb.Append('}').ToString();
		}

		// "name":value of one assignment (null leaves the member out).
		protected virtual string FormatJsonMember(ColumnAssignment assignment, object value)
		{
			// DBNull is turned into null first, so it is written as a JSON null.
			return "\"" + assignment.Column.Name + "\":" + new Newtonsoft.Json.Linq.JsonPrimitive(value is DBNull ? null : value).ToString();
		}
	}

	// The value of one parameter in a plan's text.
	internal class ValueClause
	{
		public ValueClause(int index, FieldBase column)
		{
			Index = index;
			Column = column;
		}

		public int Index { get; private set; }
		public FieldBase Column { get; private set; }
		public string ParameterName { get; set; }

		public virtual string BuildParentRefClause(ParameterValues values)
		{
			// The base class gives empty text.
			return "";
		}

		internal virtual string Build(DmlPlan plan, ParameterValues values)
		{
			// ParameterName, when set, takes precedence over Index.
			ParameterValue p = ParameterName != null ? values.GetParameter(ParameterName) : values.GetParameter(Index);
			// The column's DbType takes precedence over the parameter's own DbType; the
			// parameter's is used only when the clause has no column.
			return plan.Format(p.Value, Column != null ? Column.DbType : p.DbType, Column);
		}
	}

	// A plan that writes the JSON body of an entity.
	internal abstract class CommandBuilder : DmlPlan
	{
		protected virtual object GetDefaultValue(FieldBase column)
		{
			return null;
		}

		protected virtual string FormatJsonColumn(Assignment memberInfo, object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected override string FormatJsonMember(ColumnAssignment assignment, object value)
		{
			// Only a real null is replaced by the default. DBNull is not null, so it passes on and
			// is written as a JSON null.
			if (value == null)
				value = GetDefaultValue(assignment.Column);
			// The base default is null, so by default a null value leaves the member out.
			if (value == null)
				return null;
			// A Json column's text is inserted as it stands, without quotes, so the value must
			// already be JSON text.
			if (assignment.Column.DataType == DataType.Json)
				return "\"" + assignment.Column.Name + "\":" + FormatJsonColumn(assignment, value);
			return base.FormatJsonMember(assignment, value);
		}
	}

	// The translator of an INSERT into the service's request.
	internal abstract class ProviderFormatter
	{
		public abstract int Execute(ParameterValues values, List<FieldBase> readBackColumns);
	}

	internal abstract class InsertCommandBase<TConnection, TPlan> : QueryCommand where TConnection : class
	{
		private readonly TConnection provider;
		private readonly SqlInsert insert;

		protected InsertCommandBase(TConnection provider, SqlInsert insert)
		{
			this.provider = provider;
			this.insert = insert;
		}

		protected TConnection Provider { get { return provider; } }
		protected abstract bool IsBatchSupported { get; }
		protected abstract ProviderFormatter CreateInsertTranslator(SqlInsert insert);
		protected abstract List<FieldBase> GetReadBackColumns(EntityDefinition table, SqlDmlStatement insert);

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			// INSERT runs only through ExecuteNonQuery. This override means the base
			// ExecuteNonQuery, which reads via Execute, is never used here.
			throw new InvalidOperationException("INSERT returns no rows.");
		}

		public override int ExecuteNonQuery(ParameterValues values)
		{
			// The table is resolved by name in the schema before the translator is created, so the
			// read-back columns come from the schema entry.
			EntityDefinition table = ((IRestExecutor)provider).Schema.GetTable(insert.Table.Name);
			return CreateInsertTranslator(insert).Execute(values, GetReadBackColumns(table, insert));
		}
	}

	internal abstract class UpdateCommandBase<TConnection, TPlan> : QueryCommand where TConnection : class
	{
		private readonly TConnection service;
		private readonly SqlUpdate statement;

		protected UpdateCommandBase(TConnection service, SqlUpdate statement)
		{
			this.service = service;
			this.statement = statement;
		}

		internal TConnection GetService() { return service; }
		protected abstract bool AllowsBatching { get; }
		protected abstract QueryCommand CreateUpdateCommand(SqlUpdate statement);
		protected abstract FieldBase[] GetUpdateColumns(EntityDefinition entity);
		protected abstract List<FieldBase> GetSpecialColumns(EntityDefinition entity, SqlDmlStatement statement);

		// The key columns every update sends.
		internal FieldBase[] GetKeyColumns(EntityDefinition entity)
		{
			// Keys come in schema column order. A table without key columns gives an empty array.
			return entity.Columns.Where(c => c.IsKey).ToArray();
		}

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			throw new InvalidOperationException("UPDATE returns no rows.");
		}

		public override int ExecuteNonQuery(ParameterValues values)
		{
			// The count is whatever the inner command reports.
			using (QueryCommand command = CreateUpdateCommand(statement))
				return command.ExecuteNonQuery(values);
		}
	}

	internal abstract class DeleteCommandBase<TConnection, TPlan> : QueryCommand where TConnection : class
	{
		private readonly TConnection service;
		private readonly SqlDelete statement;

		protected DeleteCommandBase(TConnection service, SqlDelete statement)
		{
			this.service = service;
			this.statement = statement;
		}

		internal TConnection GetService() { return service; }
		protected abstract QueryCommand CreateDeleteCommand(SqlDelete statement);
		protected abstract FieldBase[] GetDeleteColumns(EntityDefinition entity);

		internal FieldBase[] GetKeyColumns(EntityDefinition entity)
		{
			return entity.Columns.Where(c => c.IsKey).ToArray();
		}

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			throw new InvalidOperationException("DELETE returns no rows.");
		}

		public override int ExecuteNonQuery(ParameterValues values)
		{
			using (QueryCommand command = CreateDeleteCommand(statement))
				return command.ExecuteNonQuery(values);
		}
	}
}
