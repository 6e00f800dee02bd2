// Own code: the QuickBooks statement executors 057 names but does not hold (QuickBooksRefreshViewStatement,
// InsertFormatter, QuickBooksUpdateCommand.bu, QuickBooksDeleteCommand.bv, OperationFactory): a select becomes a
// query of the service's query language read page by page; insert, update and delete become entity posts.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Devart.Data.Expressions;
using Newtonsoft.Json.Linq;

namespace Devart.Data.QuickBooks
{
	// A select the rewriter accepted, as a query of the service: SELECT * | COUNT(*) FROM entity [WHERE ...]
	// [ORDERBY ...] STARTPOSITION n MAXRESULTS m.
	internal sealed class QuickBooksRefreshViewStatement : QueryCommand
	{
		private readonly IQuickBooksService connection;
		private readonly SqlSelect select;

		internal QuickBooksRefreshViewStatement(IQuickBooksService connection, SqlSelect select)
		{
			this.connection = connection;
			this.select = select;
		}

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			QuickBooksRestClient client = (QuickBooksRestClient)connection;
			ProviderSettings table = (ProviderSettings)client.Schema.GetTable(((SqlTable)select.From).Name);
			ColumnCollection columns = new ColumnCollection();
			bool count = false;
			foreach (SqlColumn column in select.Columns)
			{
				if (column.IsExpression)
				{
					// Any expression column is taken as COUNT(*), whatever the expression is, and
					// the whole query then becomes a count.
					count = true;
					columns.Add(new SelectItem(column.Alias ?? "COUNT(*)", true));
				}
				else if (column.IsStar)
					foreach (FieldBase field in table.Columns)
						columns.Add(new SelectItem(field));
				else
				{
					columns.Add(new SelectItem(table.GetColumn(column.Name)));
				}
			}
			columns.Commit();

			QuickBooksParameterFormatter plan = new QuickBooksParameterFormatter();
			plan.Append((count ? "SELECT COUNT(*) FROM " : "SELECT * FROM ") + table.Name);
			// A WHERE whose parts are all Otherwise marks would leave an empty clause, so the
			// clause is omitted.
			if (select.Where != null && Emits(select.Where))
			{
				plan.Append(" WHERE ");
				AppendCondition(plan, table, select.Where);
			}
			if (select.HasOrderBy)
			{
				plan.Append(" ORDERBY ");
				for (int i = 0; i < select.OrderBy.Count; i++)
				{
					if (i > 0)
						plan.Append(", ");
					// Only plain column references can be ordered by. An expression fails the
					// SqlColumn cast.
					plan.Append(QueryName((QuickBooksColumn)table.GetColumn(((SqlColumn)select.OrderBy[i].Argument).Name)));
					plan.Append(select.OrderBy[i].Ascending ? " ASC" : " DESC");
				}
			}

			// The caller's values are copied, so :offset and :limit can be added without changing
			// the caller's collection.
			ParameterValues parameters = new ParameterValues();
			for (int i = 0; i < values.Count; i++)
			{
				ParameterValue p = values.GetParameter(i);
				parameters.Add(p.Name, p.Value, p.DbType);
			}
			parameters.Add(":offset", LimitValue(select.Limit == null ? null : select.Limit.Offset, values), DbType.Int32);
			parameters.Add(":limit", LimitValue(select.Limit == null ? null : select.Limit.Count, values), DbType.Int32);
			// Paging goes in as placeholders for :offset and :limit, not literal numbers. A count
			// query gets no paging clauses.
			if (!count)
			{
				plan.Append(" STARTPOSITION ");
				plan.AppendClause(new ValueClause(0, null) { ParameterName = ":offset" });
				plan.Append(" MAXRESULTS ");
				plan.AppendClause(new ValueClause(0, null) { ParameterName = ":limit" });
			}
			return new QueryPageReader(plan, parameters, table, client, columns);
		}

		/// <summary>
		/// Gives -1 when there is no LIMIT or OFFSET. A constant is used as it is; otherwise the
		/// node must be a parameter, looked up by name. For example, LIMIT 10 gives 10, and LIMIT
		/// :n with n = "25" gives 25 through an invariant-culture conversion.
		/// </summary>
		private static int LimitValue(SqlExpression node, ParameterValues values)
		{
			if (node == null)
				return -1;
			SqlConstant constant = node as SqlConstant;
			object value = constant != null ? constant.Value : values.GetParameter(((SqlParameter)node).Name).Value;
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		// The name of a field in the query language: its path in the entity.
		internal static string QueryName(QuickBooksColumn column)
		{
			// Nested fields join their parent path with dots. ParentNodes {"A","B"} with child "C"
			// give "A.B.C". Without ParentNodes, the single ParentFieldName is used, as in
			// PrimaryEmailAddr.Address.
			if (column.IsComplexType)
				return string.Join(".", column.ParentNodes ?? new[] { column.ParentFieldName }) + "." + column.ChildFieldName;
			// An ApiName of "*" or empty falls back to the column name. EntityJson.Set applies the
			// same rule, so the two must stay in step.
			return column.ApiName == "*" || string.IsNullOrEmpty(column.ApiName) ? column.Name : column.ApiName;
		}

		// Whether a condition gives text (the rewriter's Otherwise marks give none).
		private static bool Emits(SqlExpression node)
		{
			SqlUnary unary = node as SqlUnary;
			if (unary != null)
				return unary.Operation != UnaryOperation.Otherwise;
			SqlBinary binary = node as SqlBinary;
			if (binary != null && binary.Operation == BinaryOperation.And)
				return Emits(binary.Left) || Emits(binary.Right);
			return true;
		}

		private static void AppendCondition(QuickBooksParameterFormatter plan, ProviderSettings table, SqlExpression node)
		{
			switch (node.Type)
			{
				case SqlExpressionType.Binary:
					SqlBinary binary = (SqlBinary)node;
					if (binary.Operation == BinaryOperation.And)
					{
						// Each side is written only if it emits, and " AND " only between two
						// written sides, so a dropped Otherwise never leaves a dangling AND.
						bool left = Emits(binary.Left), right = Emits(binary.Right);
						if (left)
							AppendCondition(plan, table, binary.Left);
						if (left && right)
							plan.Append(" AND ");
						if (right)
							AppendCondition(plan, table, binary.Right);
						return;
					}
					// A comparison needs a column on the left and a constant or parameter on the
					// right. Other shapes fail the casts.
					QuickBooksColumn column = (QuickBooksColumn)table.GetColumn(((SqlColumn)binary.Left).Name);
					plan.Append(QueryName(column) + " " + Operator(binary.Operation) + " ");
					AppendValue(plan, column, binary.Right);
					return;
				case SqlExpressionType.In:
					SqlIn sqlIn = (SqlIn)node;
					QuickBooksColumn inColumn = (QuickBooksColumn)table.GetColumn(((SqlColumn)sqlIn.Argument).Name);
					plan.Append(QueryName(inColumn) + " IN (");
					for (int i = 0; i < sqlIn.Expressions.Count; i++)
					{
						if (i > 0)
							plan.Append(", ");
						AppendValue(plan, inColumn, sqlIn.Expressions[i]);
					}
					plan.Append(")");
					return;
				case SqlExpressionType.Like:
					SqlLike like = (SqlLike)node;
					QuickBooksColumn likeColumn = (QuickBooksColumn)table.GetColumn(((SqlColumn)like.Argument).Name);
					plan.Append(QueryName(likeColumn) + " LIKE ");
					AppendValue(plan, likeColumn, like.Pattern);
					return;
			}
			// Node types other than comparison, AND, IN and LIKE end here.
			throw new NotSupportedException(string.Format("The condition '{0}' is not supported by the service.", node.Type));
		}

		private static string Operator(BinaryOperation operation)
		{
			switch (operation)
			{
				case BinaryOperation.Equals: return "=";
				case BinaryOperation.NotEquals: return "!=";
				case BinaryOperation.GreaterThan: return ">";
				case BinaryOperation.GreaterThanOrEquals: return ">=";
				case BinaryOperation.LessThan: return "<";
				case BinaryOperation.LessThanOrEquals: return "<=";
			}
			throw new NotSupportedException(operation.ToString());
		}

		private static void AppendValue(QuickBooksParameterFormatter plan, QuickBooksColumn column, SqlExpression value)
		{
			SqlConstant constant = value as SqlConstant;
			// Constants are written into the text, formatted by the column's type. Parameters stay
			// placeholders tied to the column.
			if (constant != null)
				plan.AppendFormattedValue(constant.Value, column.DbType, column);
			else
				plan.AppendClause(new ValueClause(0, column) { ParameterName = ((SqlParameter)value).Name });
		}
	}

	// The JSON of an entity: fields set by their paths, values typed by their columns.
	internal static class EntityJson
	{
		/// <summary>
		/// Missing parent objects are created on the way down and existing ones reused, so two
		/// fields under one parent share a single nested object. A later column with the same path
		/// overwrites an earlier one.
		/// </summary>
		internal static void Set(JsonObject entity, QuickBooksColumn column, object value)
		{
			JsonObject target = entity;
			string name = column.ApiName == "*" || string.IsNullOrEmpty(column.ApiName) ? column.Name : column.ApiName;
			if (column.IsComplexType)
			{
				foreach (string node in column.ParentNodes ?? new[] { column.ParentFieldName })
				{
					JsonObject child = target[node] as JsonObject;
					if (child == null)
					{
						child = new JsonObject();
						target[node] = child;
					}
					target = child;
				}
				name = column.ChildFieldName;
			}
			target[name] = ToJson(column, value);
		}

		internal static JsonValue ToJson(QuickBooksColumn column, object value)
		{
			// Checked before the Json branch, so a null value never reaches JsonValue.Parse.
			if (value == null || value is DBNull)
				return null;
			if (column.DataType == DataType.Json)
				return JsonValue.Parse(value.ToString());
			switch (column.DbType)
			{
				case DbType.Boolean: return new JsonPrimitive(Convert.ToBoolean(value, CultureInfo.InvariantCulture));
				// Int32 columns are widened to Int64, so values outside the Int32 range still
				// pass.
				case DbType.Int32: return new JsonPrimitive(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				case DbType.Decimal: return new JsonPrimitive(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
				// Date sends the day only, as yyyy-MM-dd, and drops the time. DateTime appends a
				// literal Z without converting the time zone, so the value's clock time is sent as
				// it is.
				case DbType.Date: return new JsonPrimitive(Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
				case DbType.DateTime: return new JsonPrimitive(Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
				// Everything else, strings included, is sent as invariant-culture text.
				default: return new JsonPrimitive(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		internal static object Value(SqlExpression node, ParameterValues values)
		{
			SqlConstant constant = node as SqlConstant;
			if (constant != null)
				return constant.Value;
			if (node is SqlNull)
				return null;
			SqlParameter parameter = node as SqlParameter;
			if (parameter != null)
				return values.GetParameter(parameter.Name).Value;
			// Expressions such as Price * 2 are not accepted as values.
			throw new NotSupportedException("Only constants and parameters can be assigned.");
		}

		// Id and SyncToken of the rows a WHERE selects (read through the service's query).
		internal static List<object[]> Keys(IQuickBooksService service, string table, SqlExpression where, ParameterValues values)
		{
			// The WHERE is cloned, so the query built here shares no nodes with the statement
			// being run.
			SqlSelect select = new SqlSelect();
			select.From = new SqlTable(table);
			select.AddColumn(new SqlColumn { Name = "Id", TableName = table });
			select.AddColumn(new SqlColumn { Name = "SyncToken", TableName = table });
			select.Where = where == null ? null : (SqlExpression)where.Clone();
			List<object[]> rows = new List<object[]>();
			// Every matching key is read into the list, and the reader is closed, before the
			// caller posts anything.
			using (ActiveFilterQuery query = new ActiveFilterQuery(service, select, false))
			using (ShimDataReader reader = query.Execute(values, ReaderBehavior.Default))
				while (reader.Read())
					rows.Add(new[] { reader.GetValue(0), reader.GetValue(1) });
			return rows;
		}
	}

	// An INSERT as the post of one new entity.
	internal sealed class InsertFormatter : ProviderFormatter
	{
		private readonly IQuickBooksService service;
		private readonly SqlInsert insert;

		internal InsertFormatter(IQuickBooksService service, SqlInsert insert)
		{
			this.service = service;
			this.insert = insert;
		}

		public override int Execute(ParameterValues values, List<FieldBase> readBackColumns)
		{
			ProviderSettings table = (ProviderSettings)((IRestExecutor)service).Schema.GetTable(insert.Table.Name);
			JsonObject entity = new JsonObject();
			for (int i = 0; i < insert.Columns.Count; i++)
				EntityJson.Set(entity, (QuickBooksColumn)table.GetColumn(insert.Columns[i].Name), EntityJson.Value(insert.Values[i], values));
			// Posts to RequestKey instead of the entity name when the table asks for it. An empty
			// or null answer counts as nothing inserted.
			string id = service.QueryString(table.UseRequestKey ? table.RequestKey : table.Name, entity.ToString(), table.UseMinorVersion);
			return string.IsNullOrEmpty(id) ? 0 : 1;
		}
	}

	internal sealed partial class QuickBooksUpdateCommand
	{
		// An UPDATE as a sparse post of each selected entity (its Id, SyncToken and the set fields).
		internal sealed class SparseUpdateCommand : QueryCommand
		{
			private readonly IQuickBooksService service;
			private readonly SqlUpdate statement;

			internal SparseUpdateCommand(IQuickBooksService service, SqlUpdate statement)
			{
				this.service = service;
				this.statement = statement;
			}

			public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
			{
				// Only ExecuteNonQuery is supported.
				throw new InvalidOperationException("UPDATE returns no rows.");
			}

			public override int ExecuteNonQuery(ParameterValues values)
			{
				ProviderSettings table = (ProviderSettings)((IRestExecutor)service).Schema.GetTable(statement.Table.Name);
				int count = 0;
				// Each matching entity is posted on its own, with the SyncToken that Keys just
				// read. The count is the number of posts that gave a non-empty answer, not the
				// number of rows matched.
				foreach (object[] key in EntityJson.Keys(service, table.Name, statement.Where, values))
				{
					JsonObject entity = new JsonObject();
					entity["Id"] = new JsonPrimitive(key[0]);
					entity["SyncToken"] = new JsonPrimitive(key[1]);
					entity["sparse"] = new JsonPrimitive(true);
					for (int i = 0; i < statement.Columns.Count; i++)
						EntityJson.Set(entity, (QuickBooksColumn)table.GetColumn(statement.Columns[i].Name), EntityJson.Value(statement.Values[i], values));
					if (!string.IsNullOrEmpty(service.QueryString(table.UseRequestKey ? table.RequestKey : table.Name, entity.ToString(), table.UseMinorVersion)))
						count++;
				}
				return count;
			}
		}
	}

	internal sealed partial class QuickBooksDeleteCommand
	{
		// A DELETE: name-list entities are deactivated, the others deleted.
		internal sealed class DeleteOrDeactivateCommand : QueryCommand
		{
			private readonly IQuickBooksService service;
			private readonly SqlDelete statement;

			internal DeleteOrDeactivateCommand(IQuickBooksService service, SqlDelete statement)
			{
				this.service = service;
				this.statement = statement;
			}

			public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
			{
				throw new InvalidOperationException("DELETE returns no rows.");
			}

			public override int ExecuteNonQuery(ParameterValues values)
			{
				ProviderSettings table = (ProviderSettings)((IRestExecutor)service).Schema.GetTable(statement.Table.Name);
				int count = 0;
				foreach (object[] key in EntityJson.Keys(service, table.Name, statement.Where, values))
				{
					JsonObject entity = new JsonObject();
					entity["Id"] = new JsonPrimitive(key[0]);
					entity["SyncToken"] = new JsonPrimitive(key[1]);
					// Name-list entities (UseBatch) are sent as a sparse post with Active = false.
					// The same flag also goes to DeleteRecord.
					if (table.UseBatch)
					{
						entity["sparse"] = new JsonPrimitive(true);
						entity["Active"] = new JsonPrimitive(false);
					}
					// DeleteRecord's return values are summed as the affected count.
					count += service.DeleteRecord(table.Name, entity.ToString(), table.UseBatch);
				}
				return count;
			}
		}
	}

	// The JSON of an entity for a batch item: the loader's row values set by the fields' paths.
	internal sealed class QuickBooksJsonPlan : JsonColumnFormatter
	{
		private readonly bool deactivate;

		internal QuickBooksJsonPlan(bool deactivate)
		{
			this.deactivate = deactivate;
		}

		protected override string WriteRow(IRow row)
		{
			JsonObject entity = new JsonObject();
			foreach (ColumnAssignment assignment in Assignments)
			{
				object value = row.GetField(assignment.Parameter).Value;
				// A null row value falls back to the column's default. A field is left out only
				// when both are null.
				if (value == null)
					value = GetDefaultValue(assignment.Column);
				if (value != null)
					EntityJson.Set(entity, (QuickBooksColumn)assignment.Column, value);
			}
			// An entity with an Id is sent as sparse; one without is sent whole.
			if (entity["Id"] != null)
				entity["sparse"] = new JsonPrimitive(true);
			// Set last, so Active = false overrides any Active value from the row.
			if (deactivate)
				entity["Active"] = new JsonPrimitive(false);
			return entity.ToString();
		}
	}

	internal static class OperationFactory
	{
		// The plan of a loader's statement: each column is set from the statement's parameter of that column.
		internal static DmlPlan CreateOperation(EntityDefinition entity, SqlDmlStatement statement, ProviderCommand command)
		{
			ProviderSettings table = (ProviderSettings)entity;
			// Deactivation applies only to a DELETE of a name-list entity.
			QuickBooksJsonPlan plan = new QuickBooksJsonPlan(statement is SqlDelete && table.UseBatch);
			plan.Table = table;
			List<SqlColumn> columns = null;
			List<SqlExpression> values = null;
			if (statement is SqlInsert)
			{
				columns = ((SqlInsert)statement).Columns;
				values = ((SqlInsert)statement).Values;
			}
			else if (statement is SqlUpdate)
			{
				columns = ((SqlUpdate)statement).Columns;
				values = ((SqlUpdate)statement).Values;
			}
			if (columns != null)
				for (int i = 0; i < columns.Count; i++)
					plan.Assignments.Add(new DmlPlan.ColumnAssignment { Column = table.GetColumn(columns[i].Name), Parameter = ((SqlParameter)values[i]).Name });
			SqlExpression where = statement is SqlUpdate ? ((SqlUpdate)statement).Where : statement is SqlDelete ? ((SqlDelete)statement).Where : null;
			AddKeys(plan, table, where);
			return plan;
		}

		/// <summary>
		/// Each binary term under AND assigns its left column from its right parameter, so WHERE Id
		/// = :Id puts Id into the row JSON. A WHERE that is not a binary node adds nothing.
		/// </summary>
		private static void AddKeys(DmlPlan plan, ProviderSettings table, SqlExpression where)
		{
			SqlBinary binary = where as SqlBinary;
			if (binary == null)
				return;
			if (binary.Operation == BinaryOperation.And)
			{
				AddKeys(plan, table, binary.Left);
				AddKeys(plan, table, binary.Right);
				return;
			}
			plan.Assignments.Add(new DmlPlan.ColumnAssignment { Column = table.GetColumn(((SqlColumn)binary.Left).Name), Parameter = ((SqlParameter)binary.Right).Name });
		}
	}
}
