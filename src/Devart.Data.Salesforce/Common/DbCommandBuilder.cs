// Own code: the command builder base of the Salesforce and internal SQLite builders, written from their
// overrides: the served builder makes the INSERT, UPDATE and DELETE text from the select's schema, and this base
// narrows that schema to the updating table, the key fields and the updating (or given) fields first, and
// can append a refresh SELECT that reads the written row back.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Devart.Common
{
	public abstract class DbCommandBuilder : CommandBuilder
	{
		// The adapter's row-updating event: the builder fills in the commands of the row being updated.
		protected void RowUpdatingHandler(object sender, System.Data.Common.RowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}

		protected const char fieldSeparatorChar = ';';

		internal RefreshRowMode refreshRowMode;
		internal string[] updatingFieldsList;
		internal string tableName;
		internal List<DataRow> schemaRows;

		private string refreshingFields = string.Empty;
		private string updatingTable = string.Empty;
		private string keyFields = string.Empty;
		private string[] onlyFields;
		private bool readingSchema;

		protected override string ParameterPrefix
		{
			get { return ":"; }
		}

		protected virtual bool IsValidQuote(string quote, bool prefix)
		{
			return !string.IsNullOrEmpty(quote);
		}

		protected virtual char[] QuoteSymbols
		{
			get { return (QuotePrefix + QuoteSuffix).ToCharArray(); }
		}

		// Whether table names are written with their catalog and their schema.
		public virtual bool UseCatalog { get; set; } = true;

		public virtual bool UseSchema { get; set; } = true;

		public RefreshRowMode RefreshMode
		{
			get { return refreshRowMode; }
			set { refreshRowMode = value; }
		}

		public virtual string RefreshingFields
		{
			get { return refreshingFields; }
			set { refreshingFields = value ?? string.Empty; }
		}

		public string UpdatingTable
		{
			get { return updatingTable; }
			set
			{
				updatingTable = value ?? string.Empty;
				RefreshSchema();
			}
		}

		public virtual string UpdatingFields
		{
			get { return updatingFieldsList == null ? string.Empty : string.Join(fieldSeparatorChar.ToString(), updatingFieldsList); }
			set
			{
				updatingFieldsList = string.IsNullOrEmpty(value) ? null : Split(value);
				RefreshSchema();
			}
		}

		public string KeyFields
		{
			get { return keyFields; }
			set
			{
				keyFields = value ?? string.Empty;
				RefreshSchema();
			}
		}

		private string[] Split(string list)
		{
			List<string> items = new List<string>();
			foreach (string item in list.Split(fieldSeparatorChar, ','))
			{
				string name = item.Trim().Trim(QuoteSymbols);
				if (name.Length > 0)
					items.Add(name);
			}
			return items.ToArray();
		}

		private static bool Contains(string[] names, string name)
		{
			foreach (string item in names)
				if (string.Equals(item, name, StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		// The served builder reads the select's schema through here; the provider may adjust it first
		// (FilterSchemaTable), then it is narrowed as this builder is set up (GetUpdateSchemaTable).
		protected override DataTable GetSchemaTable(DbCommand sourceCommand)
		{
			if (readingSchema)
				return base.GetSchemaTable(sourceCommand);
			DataTable table;
			readingSchema = true;
			try
			{
				table = FilterSchemaTable(sourceCommand);
			}
			finally
			{
				readingSchema = false;
			}
			return table == null ? null : GetUpdateSchemaTable(table);
		}

		protected virtual DataTable FilterSchemaTable(DbCommand sourceCommand)
		{
			return base.GetSchemaTable(sourceCommand);
		}

		// Columns of other tables than UpdatingTable are hidden, KeyFields (when given) are the keys, and columns
		// outside UpdatingFields (or the fields asked for) are not written.
		protected virtual DataTable GetUpdateSchemaTable(DataTable schemaTable)
		{
			string[] keys = keyFields.Length == 0 ? null : Split(keyFields);
			string[] writable = onlyFields ?? updatingFieldsList;
			foreach (DataColumn column in schemaTable.Columns)
				column.ReadOnly = false;
			schemaRows = new List<DataRow>();
			tableName = null;
			foreach (DataRow row in schemaTable.Rows)
			{
				string baseTable = row[SchemaTableColumn.BaseTableName] as string;
				string name = (row[SchemaTableColumn.BaseColumnName] as string) ?? (row[SchemaTableColumn.ColumnName] as string);
				if (updatingTable.Length > 0 && !string.Equals(baseTable, updatingTable, StringComparison.OrdinalIgnoreCase))
				{
					row[SchemaTableOptionalColumn.IsHidden] = true;
					continue;
				}
				if (keys != null)
				{
					bool isKey = Contains(keys, name);
					row[SchemaTableColumn.IsKey] = isKey;
					if (!isKey)
						row[SchemaTableColumn.IsUnique] = false;
				}
				if (writable != null && !Contains(writable, name) && !(bool)row[SchemaTableColumn.IsKey])
					row[SchemaTableOptionalColumn.IsReadOnly] = true;
				if (tableName == null)
					tableName = GetFullTableName(row);
				schemaRows.Add(row);
			}
			return schemaTable;
		}

		protected virtual string GetFullTableName(DataRow schemaRow)
		{
			return GetFullTableName(schemaRow[SchemaTableOptionalColumn.BaseCatalogName] as string, schemaRow[SchemaTableColumn.BaseSchemaName] as string, (string)schemaRow[SchemaTableColumn.BaseTableName]);
		}

		protected string GetFullTableName(string catalog, string schema, string table)
		{
			StringBuilder name = new StringBuilder();
			if (UseCatalog && !string.IsNullOrEmpty(catalog))
				name.Append(QuoteIdentifier(catalog)).Append(CatalogSeparator);
			if (UseSchema && !string.IsNullOrEmpty(schema))
				name.Append(QuoteIdentifier(schema)).Append(SchemaSeparator);
			return name.Append(QuoteIdentifier(table)).ToString();
		}

		// An identifier written between the quote prefix and suffix, a suffix inside it doubled.
		public override string QuoteIdentifier(string unquotedIdentifier)
		{
			return QuotePrefix + unquotedIdentifier.Replace(QuoteSuffix, QuoteSuffix + QuoteSuffix) + QuoteSuffix;
		}

		// Whether identifiers are written quoted.
		protected bool Quoted { get; set; } = true;

		// The select of the row an INSERT just made when its key is the table's auto-increment column: the
		// fields given (else the refreshing fields, else all) where the key is the last insert id; null when the
		// key isn't one auto-increment column or no last insert id is known.
		protected string BuildAutoIncrementRefreshSql(string[] fields, string table, bool useColumnsForParameterNames)
		{
			BuildSchema(false);
			string key = null;
			foreach (DataRow row in schemaRows)
				if ((bool)row[SchemaTableColumn.IsKey])
				{
					if (key != null || !(row[SchemaTableOptionalColumn.IsAutoIncrement] is bool) || !(bool)row[SchemaTableOptionalColumn.IsAutoIncrement])
						return null;
					key = (string)row[SchemaTableColumn.BaseColumnName];
				}
			string lastId = GetLastInsertIdKeyword();
			if (key == null || string.IsNullOrEmpty(lastId))
				return null;
			string[] read = fields ?? (refreshingFields.Length > 0 ? Split(refreshingFields) : null);
			StringBuilder select = new StringBuilder();
			foreach (DataRow row in schemaRows)
			{
				string name = (string)row[SchemaTableColumn.BaseColumnName];
				if (read == null || Contains(read, name))
					select.Append(select.Length == 0 ? "" : ", ").Append(QuoteIdentifier(name));
			}
			return "SELECT " + select + " FROM " + (table ?? tableName) + " WHERE " + QuoteIdentifier(key) + " = " + lastId;
		}

		// The SQL that gives the key of the row an INSERT just made; none by default.
		protected virtual string GetLastInsertIdKeyword()
		{
			return string.Empty;
		}

		// Reads the schema of the adapter's select (again when forced).
		internal void BuildSchema(bool force)
		{
			if (force || schemaRows == null)
			{
				RefreshSchema();
				base.GetUpdateCommand();
			}
		}

		protected virtual void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
		{
			BuildSchema(false);
			string[] read = fields ?? (refreshingFields.Length > 0 ? Split(refreshingFields) : null);
			StringBuilder select = new StringBuilder();
			StringBuilder where = new StringBuilder();
			foreach (DataRow row in schemaRows)
			{
				string name = (string)row[SchemaTableColumn.BaseColumnName];
				if (read == null || Contains(read, name))
					select.Append(select.Length == 0 ? "" : ", ").Append(QuoteIdentifier(name));
				if ((bool)row[SchemaTableColumn.IsKey])
				{
					string value = null;
					foreach (IDataParameter parameter in command.Parameters)
						if (string.Equals(parameter.SourceColumn, name, StringComparison.OrdinalIgnoreCase) && parameter.SourceVersion == DataRowVersion.Current)
							value = parameter.ParameterName;
					if (value == null && statementType == StatementType.Insert)
						value = GetLastInsertIdKeyword();
					if (string.IsNullOrEmpty(value))
						return;
					where.Append(where.Length == 0 ? "" : " AND ").Append(QuoteIdentifier(name)).Append(" = ").Append(value);
				}
			}
			if (select.Length == 0 || where.Length == 0)
				return;
			command.CommandText += ";SELECT " + select + " FROM " + tableName + " WHERE " + where;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
		}

		protected virtual void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
		{
			AddRefreshSql(command, null, useColumnsForParameterNames, statementType);
		}

		protected virtual void AddRefreshSql(IDbCommand command, StatementType statementType)
		{
			AddRefreshSql(command, null, false, statementType);
		}

		// The command for only the given fields; the builder's own settings are back in force after.
		private DbCommand ForFields(string[] fields, Func<DbCommand> make)
		{
			onlyFields = fields;
			RefreshSchema();
			try
			{
				return make();
			}
			finally
			{
				onlyFields = null;
				RefreshSchema();
			}
		}

		public DbCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
		{
			return ForFields(fields, () => base.GetInsertCommand(useColumnsForParameterNames));
		}

		public DbCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
		{
			return ForFields(fields, () => base.GetUpdateCommand(useColumnsForParameterNames));
		}

		// A SELECT of the current row by its key, built like the refresh that follows an update.
		public DbCommand GetRefreshCommand()
		{
			return GetRefreshCommand(null, false);
		}

		public DbCommand GetRefreshCommand(bool useColumnsForParameterNames)
		{
			return GetRefreshCommand(null, useColumnsForParameterNames);
		}

		public DbCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
		{
			DbCommand update = base.GetUpdateCommand(useColumnsForParameterNames);
			DbCommand refresh = DataAdapter.SelectCommand.Connection.CreateCommand();
			foreach (DbParameter parameter in update.Parameters)
				if (parameter.SourceVersion == DataRowVersion.Current)
				{
					DbParameter copy = refresh.CreateParameter();
					copy.ParameterName = parameter.ParameterName;
					copy.DbType = parameter.DbType;
					copy.SourceColumn = parameter.SourceColumn;
					copy.SourceVersion = DataRowVersion.Current;
					refresh.Parameters.Add(copy);
				}
			refresh.CommandText = string.Empty;
			AddRefreshSql(refresh, fields, useColumnsForParameterNames, StatementType.Update);
			refresh.CommandText = refresh.CommandText.TrimStart(';');
			return refresh;
		}
	}
}
