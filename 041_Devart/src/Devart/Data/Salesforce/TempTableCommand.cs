/*
 * Runs queries against temporary tables created inside a CacheTransaction. CreateTemporaryTable
 * makes a uniquely named table and records it, and FillTemporaryTable copies a result set into a
 * recorded table. Prepare turns a select tree into a prepared DbCommand; Execute or
 * ExecuteWithRequiredFields then run that command and wrap the reader together with field
 * descriptions. Prepare must come before either execute call, because both use the command it
 * stores. Releasing disposes the command and drops every table this instance created.
 */
using System.Collections.Generic;

namespace Devart.Data.Salesforce
{
	internal sealed class TempTableCommand : CommandBase, ITempTableHost
	{
		private System.Data.Common.DbCommand command;

		/// <summary>
		/// Names of the tables created here, each mapped to whether it has been filled.
		/// </summary>
		private Dictionary<string, bool> tempTables;

		internal TempTableCommand(CacheTransaction transaction) : base(transaction)
		{
			this.tempTables = new Dictionary<string, bool>();
		}

		public string CreateTemporaryTable(FieldInfoCollection fields)
		{
			this.ThrowIfDisposed();
			string text = "_";
			System.Guid guid = System.Guid.NewGuid();
			// The name is an underscore followed by the GUID's 32 hex digits in upper case, so no
			// two calls produce the same name.
			string tableName = text + guid.ToString("N").ToUpper();
			string commandText = SqliteTableHelper.BuildCreateTempTableSql(tableName, fields);
			this.GetTransaction().ExecuteCommand(commandText, new object[0]);
			this.tempTables.Add(tableName, false);
			return tableName;
		}

		public void FillTemporaryTable(string tableName, IResultSet resultSet)
		{
			this.ThrowIfDisposed();
			if (string.IsNullOrEmpty(tableName))
			{
				throw new System.ArgumentNullException("tableName");
			}
			// Generated names are all upper case, so upper-casing the argument lets callers pass
			// any letter case; only names created by this command are accepted.
			tableName = tableName.ToUpper();
			if (!this.tempTables.ContainsKey(tableName))
			{
				throw new System.InvalidOperationException(string.Format("Table '{0}' is not a temporary table.", tableName));
			}
			this.GetTransaction().CopyResultSetToTable(tableName, resultSet);
			// The flag is set only after the copy returns, so a failed copy leaves it false.
			this.tempTables[tableName] = true;
		}

		public override void Prepare(object statement, ParameterInfo[] parameters)
		{
			this.ThrowIfDisposed();
			Devart.Data.Expressions.SqlSelect sqlSelect = statement as Devart.Data.Expressions.SqlSelect;
			if (sqlSelect == null)
			{
				throw new System.InvalidOperationException("Invalid statement.");
			}
			this.command = this.GetTransaction().CreateCommand();
			this.command.CommandText = Devart.Data.Expressions.SqlGenerator.Perform(sqlSelect);
			if (parameters != null)
			{
				CommandBase.AddParameters(this.command, parameters);
			}
			this.command.Prepare();
		}

		/// <summary>
		/// The interface members pass on to the public overrides, so both entry points share one
		/// implementation.
		/// </summary>
		void ITempTableHost.Prepare(object statement, ParameterInfo[] parameters)
		{
			((CommandBase)this).Prepare(statement, parameters);
		}

		public override IResultSet Execute(object[] parameterValues)
		{
			this.ThrowIfDisposed();
			if (parameterValues != null)
			{
				this.SetParameterValues(parameterValues);
			}
			System.Data.Common.DbDataReader dbDataReader = this.command.ExecuteReader();
			FieldInfoCollection fieldInfoCollection = new FieldInfoCollection();
			// Each column's reader name serves as both field name and alias, and its CLR type goes
			// through ToDbType, which throws for types it does not map.
			for (int i = 0; i < dbDataReader.FieldCount; i++)
			{
				string name = dbDataReader.GetName(i);
				fieldInfoCollection.Add(name, null, name, TempTableCommand.ToDbType(dbDataReader.GetFieldType(i)));
			}
			fieldInfoCollection.Init();
			return new DataReaderResultSet(dbDataReader, fieldInfoCollection, this);
		}

		IResultSet ITempTableHost.Execute(object[] parameterValues)
		{
			return ((CommandBase)this).Execute(parameterValues);
		}

		public IResultSet ExecuteWithRequiredFields(object[] parameterValues, FieldInfoCollection requiredFields)
		{
			if (requiredFields == null)
			{
				throw new System.ArgumentNullException("requiredFields");
			}
			if (parameterValues != null)
			{
				this.SetParameterValues(parameterValues);
			}
			System.Data.Common.DbDataReader dbDataReader = this.command.ExecuteReader();
			// The caller's fields must match the reader's columns one for one, and the reader is
			// closed before the throw. On success each field's Alias and DbType are overwritten in
			// place by position.
			if (requiredFields.Count != dbDataReader.FieldCount)
			{
				dbDataReader.Close();
				throw new System.InvalidOperationException("Required field count does not match reader field count.");
			}
			for (int i = 0; i < dbDataReader.FieldCount; i++)
			{
				requiredFields[i].Alias = dbDataReader.GetName(i);
				requiredFields[i].DbType = TempTableCommand.ToDbType(dbDataReader.GetFieldType(i));
			}
			return new DataReaderResultSet(dbDataReader, requiredFields, this);
		}

		private void SetParameterValues(object[] parameterValues)
		{
			// Values are assigned by position to the parameters added in Prepare, so a command
			// prepared with two parameters rejects three values.
			if (parameterValues.Length != this.command.Parameters.Count)
			{
				throw new System.InvalidOperationException("Parameter count is not synchronized.");
			}
			for (int i = 0; i < parameterValues.Length; i++)
			{
				this.command.Parameters[i].Value = parameterValues[i];
			}
		}

		internal static System.Data.DbType ToDbType(System.Type type)
		{
			switch (System.Type.GetTypeCode(type))
			{
			case System.TypeCode.Object:
				// Among object types only byte[] is mapped; other arrays and classes fall through
				// to the exception, as do primitives not listed, such as Int16, Decimal or Single.
				if (type.IsArray && object.ReferenceEquals(type, typeof(byte[])))
				{
					return System.Data.DbType.Binary;
				}
				break;
			case System.TypeCode.Boolean:
				return System.Data.DbType.Boolean;
			case System.TypeCode.Byte:
				return System.Data.DbType.Byte;
			case System.TypeCode.DateTime:
				return System.Data.DbType.DateTime;
			case System.TypeCode.Double:
				return System.Data.DbType.Double;
			case System.TypeCode.Int32:
				return System.Data.DbType.Int32;
			case System.TypeCode.Int64:
				return System.Data.DbType.Int64;
			case System.TypeCode.String:
				return System.Data.DbType.String;
			}
			throw new System.NotSupportedException(string.Format("Unknown type '{0}'.", type.FullName));
		}

		protected override void ReleaseResources()
		{
			try
			{
				if (this.command != null)
				{
					this.command.Dispose();
					this.command = null;
				}
				foreach (string current in this.tempTables.Keys)
				{
					// IF EXISTS lets the loop go on when a table is already gone, and
					// base.ReleaseResources runs in finally, so base cleanup happens even if a
					// drop fails.
					this.GetTransaction().ExecuteCommand("DROP TABLE IF EXISTS " + current, new object[0]);
				}
				this.tempTables.Clear();
				this.tempTables = null;
			}
			finally
			{
				base.ReleaseResources();
			}
		}
	}
}
