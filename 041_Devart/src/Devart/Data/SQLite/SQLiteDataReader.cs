using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Devart.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
internal class SQLiteDataReader : DbDataReaderBase, IDataReader, IEnumerable
	{
		private SQLiteConnection conn;

		private SqliteProviderConnection nativeConnection;

		private NativeCommand result;

		private ArrayList messages;

		private string commandText;

		private CommandType commandType;

		/// <summary>
		/// A weak reference to the creating command, so the reader does not keep the command alive.
		/// </summary>
		private WeakReference weakRef;

		private int recordsAffected;

		private int validResult = -1;

		/// <summary>
		/// Per-column cache indexed by ordinal. The key is the storage class used to fetch values,
		/// and the value is the boxed DbType or null. A key equal to default(SQLiteDbType) means
		/// the column is unresolved. Reset and NextResult2 clear the cache because the columns may
		/// change.
		/// </summary>
		private MyKeyValuePair<SQLiteDbType, object>[] fieldTypes;

		/// <summary>
		/// A command-based reader keeps the managed connection so Close can unregister from it and,
		/// if asked, close it.
		/// </summary>
		internal SQLiteDataReader(SQLiteDbCommand command, NativeCommand result, CommandBehavior commandBehavior)
			: base(commandBehavior)
		{
			this.commandText = command.CommandText;
			this.result = result;
			this.commandType = command.CommandType;
			this.conn = command.GetConnection();
			this.nativeConnection = this.conn.GetNativeConnection();
			this.messages = new ArrayList();
			weakRef = new WeakReference(command, false);
			validResult = -1;
		}

		/// <summary>
		/// A connection-only reader has no managed connection, so GetConnection returns null, and
		/// Close closes the native connection instead.
		/// </summary>
		internal SQLiteDataReader(SqliteProviderConnection connection, NativeCommand result)
			: base(CommandBehavior.Default)
		{
			this.result = result;
			conn = null;
			this.nativeConnection = connection;
			messages = new ArrayList();
			validResult = -1;
		}

		internal void Reset()
		{
			validResult = -1;
			fieldTypes = null;
			if (result != null)
			{
				if (!result.IsFirstNextResult())
				{
					result.HoldFirstNextResult();
				}
				else
				{
					// A null Params and an empty Params are treated alike and take the
					// parameterless path.
					if (result.Params == null || result.Params.Count == 0)
					{
						result.ExecuteWithoutParams();
					}
					else
					{
						result.BindParams();
					}
				}
				// RecordsAffected is captured once here, before any row is read.
				recordsAffected = result.RecordsAffected;
				if ((CommandBehavior & CommandBehavior.SchemaOnly) != 0)
				{
					validResult = 2;
				}
				else
				{
					// A statement with no row and no columns, such as an INSERT, is skipped by
					// moving to the next result, and the reader ends at state 1 if there is none.
					// A statement with columns but no rows goes to 1 directly. With a row, the
					// state stays -1.
					if (!result.Statement.HasRow())
					{
						if (result.Statement.GetFieldCount() == 0)
						{
							if (!NextResult())
							{
								validResult = 1;
							}
						}
						else
						{
							validResult = 1;
						}
					}
				}
			}
			// Reset also reopens a closed reader.
			closed = false;
		}

		/// <summary>
		/// The finalizer and the explicit Dispose both go through Dispose(true).
		/// </summary>
		~SQLiteDataReader()
		{
			Dispose(true);
		}

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		internal SQLiteConnection GetConnection()
		{
			return conn;
		}

		internal NativeCommand GetCursor()
		{
			return result;
		}

		/// <summary>
		/// The closed flag makes a second call do nothing, and the finalizer is suppressed because
		/// cleanup is already done. The native command is disposed first. Then a command-based
		/// reader unregisters and closes the connection only under CommandBehavior.CloseConnection,
		/// while a connection-only reader closes the native connection.
		/// </summary>
		public override void Close()
		{
			validResult = -1;
			if (closed)
			{
				return;
			}
			closed = true;
			GC.SuppressFinalize(this);
			if (result != null)
			{
				result.Dispose();
			}
			if (conn != null)
			{
				conn.RemoveDataReader(this);
				if (!base.IsCommandBehavior(CommandBehavior.CloseConnection))
				{
					return;
				}
				conn.Close();
				return;
			}
			if (nativeConnection != null)
			{
				nativeConnection.Close();
			}
		}

		/// <summary>
		/// Schema-only readers never return rows. At state -1 the row Reset already stepped to is
		/// returned without stepping, so the first row is not skipped. At 0 the statement steps,
		/// and a false Step moves to 1. States 1 and 2 fall through and return false.
		/// </summary>
		public override bool Read2()
		{
			if ((CommandBehavior & CommandBehavior.SchemaOnly) != 0)
			{
				return false;
			}
			bool hasRow = false;
			try
			{
				base.Read();
				if (validResult == -1)
				{
					validResult = 0;
					return true;
				}
				if (validResult == 0)
				{
					if (this.result.Statement.Step())
					{
						return true;
					}
					validResult = 1;
				}
			}
			catch (Exception ex)
			{
				// Errors are traced to the monitor and passed to the native connection's handler,
				// and a SQLiteException is also raised on the connection. The original exception
				// is then rethrown.
				SqliteProviderConnection providerConnection = GetConnection().GetNativeConnection();
				SQLiteDbMonitor.TraceError(ex, providerConnection);
				SQLiteException ex2 = ex as SQLiteException;
				providerConnection.HandleConnectionError(ex);
				if (ex2 != null)
				{
					conn.OnErrorRaised(this, ex2);
				}
				throw;
			}
			return hasRow;
		}

		/// <summary>
		/// A new result starts at -1 with an empty type cache, or at 1 when it has no row. When no
		/// further result exists, the state is left unchanged and false is returned.
		/// </summary>
		public override bool NextResult2()
		{
			base.NextResult();
			if (result.ProcessNextResult())
			{
				validResult = -1;
				fieldTypes = null;
				if (!result.Statement.HasRow())
				{
					validResult = 1;
				}
				return true;
			}
			return false;
		}

		public override DataTable GetSchemaTable()
		{
			return BuildSchemaTable(true);
		}

		/// <summary>
		/// With binaryGuid set, string default values are checked against the column's storage
		/// class before they are reported. GetSchemaTable always passes true.
		/// </summary>
		internal DataTable BuildSchemaTable(bool binaryGuid)
		{
			base.AssertReaderIsOpen("GetSchemaTable");
			DataTable dataTable = new DataTable("SchemaTable");
			dataTable.Locale = CultureInfo.InvariantCulture;
			dataTable.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
			dataTable.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
			dataTable.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
			dataTable.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
			dataTable.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));
			dataTable.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool));
			dataTable.Columns.Add(SchemaTableColumn.IsKey, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.BaseServerName, typeof(string));
			dataTable.Columns.Add(SchemaTableOptionalColumn.BaseCatalogName, typeof(string));
			dataTable.Columns.Add(SchemaTableColumn.BaseColumnName, typeof(string));
			dataTable.Columns.Add(SchemaTableColumn.BaseSchemaName, typeof(string));
			dataTable.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
			dataTable.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
			dataTable.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
			dataTable.Columns.Add(SchemaTableColumn.ProviderType, typeof(int));
			dataTable.Columns.Add(SchemaTableColumn.IsAliased, typeof(bool));
			dataTable.Columns.Add(SchemaTableColumn.IsExpression, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.IsAutoIncrement, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.IsRowVersion, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.IsHidden, typeof(bool));
			dataTable.Columns.Add(SchemaTableColumn.IsLong, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.IsReadOnly, typeof(bool));
			dataTable.Columns.Add(SchemaTableOptionalColumn.ProviderSpecificDataType, typeof(Type));
			dataTable.Columns.Add(SchemaTableOptionalColumn.DefaultValue, typeof(object));
			dataTable.Columns.Add("DataTypeName", typeof(string));
			dataTable.Columns.Add("IsIdentity", typeof(bool));
			Dictionary<string, DataTable> indexes = new Dictionary<string, DataTable>();
			Dictionary<string, DataTable> indexColumns = new Dictionary<string, DataTable>();
			dataTable.BeginLoadData();
			for (int i = 0; i < FieldCount; i++)
			{
				DataRow dataRow = dataTable.NewRow();
				// A Double or Time DbType overrides the storage class reported as ProviderType.
				SQLiteDbType columnMapping = GetStorageClass(i);
				DbType dbType = GetDbType(i);
				if (dbType == DbType.Double)
				{
					columnMapping = SQLiteDbType.Float;
				}
				else if (dbType == DbType.Time)
				{
					columnMapping = SQLiteDbType.Time;
				}
				string name = GetName(i);
				dataRow[SchemaTableColumn.ColumnName] = name;
				dataRow[SchemaTableColumn.ColumnOrdinal] = i;
				// ColumnSize, precision and scale start from the converter's defaults and may be
				// replaced below from a declared size such as VARCHAR(50).
				dataRow[SchemaTableColumn.ColumnSize] = SqliteTypeConverter.GetTypeFlags(dbType);
				dataRow[SchemaTableColumn.NumericPrecision] = SqliteTypeConverter.GetDefaultPrecision(dbType);
				dataRow[SchemaTableColumn.NumericScale] = SqliteTypeConverter.GetDefaultScale(dbType);
				dataRow[SchemaTableColumn.ProviderType] = (int)columnMapping;
				dataRow[SchemaTableColumn.IsLong] = columnMapping == SQLiteDbType.BLOB;
				dataRow[SchemaTableColumn.AllowDBNull] = true;
				dataRow[SchemaTableOptionalColumn.IsReadOnly] = false;
				dataRow[SchemaTableOptionalColumn.IsRowVersion] = false;
				dataRow[SchemaTableColumn.IsUnique] = false;
				dataRow[SchemaTableColumn.IsKey] = false;
				dataRow[SchemaTableOptionalColumn.IsAutoIncrement] = false;
				dataRow[SchemaTableOptionalColumn.IsReadOnly] = false;
				dataRow[SchemaTableColumn.DataType] = GetFieldType(i);
				dataRow[SchemaTableOptionalColumn.IsHidden] = false;
				dataRow[SchemaTableOptionalColumn.ProviderSpecificDataType] = GetProviderSpecificFieldType(i);
				string dbName = null;
				string tableName = null;
				string columnName = null;
				// The server version string chooses between two native column-metadata calls.
				// Versions that compare not lower than "03.06" use GetColumnParams.
				if (string.Compare(nativeConnection.ServerVersion(), "03.06") >= 0)
				{
					result.Statement.GetColumnParams(i, out dbName, out tableName, out columnName);
				}
				else
				{
					result.Statement.GetColumnParams_3_3_17(i, out dbName, out tableName, out columnName);
				}
				// An empty database name becomes "main", so BaseCatalogName is always set, and the
				// later casts and checks on it see a non-empty string.
				if (SqliteHelper.IsNullOrEmpty(dbName))
				{
					dbName = "main";
				}
				if (!SqliteHelper.IsNullOrEmpty(columnName))
				{
					dataRow[SchemaTableColumn.BaseColumnName] = columnName;
				}
				// A column with no base name is an expression. IsAliased compares names
				// case-insensitively, and an expression's null base name never matches, so
				// expressions are always reported as aliased.
				dataRow[SchemaTableColumn.IsExpression] = SqliteHelper.IsNullOrEmpty(columnName);
				dataRow[SchemaTableColumn.IsAliased] = string.Compare(GetName(i), columnName, true, CultureInfo.InvariantCulture) != 0;
				if (!SqliteHelper.IsNullOrEmpty(tableName))
				{
					dataRow[SchemaTableColumn.BaseTableName] = tableName;
				}
				if (!SqliteHelper.IsNullOrEmpty(dbName))
				{
					dataRow[SchemaTableOptionalColumn.BaseCatalogName] = dbName;
				}
				string text = null;
				// Table metadata is looked up only for columns that come directly from a table.
				if (!SqliteHelper.IsNullOrEmpty(columnName) && !SqliteHelper.IsNullOrEmpty(tableName))
				{
					bool autoInc = false;
					bool nonNull = false;
					bool valid = false;
					using (SQLiteDbCommand command = new SQLiteDbCommand(string.Format(CultureInfo.InvariantCulture, "PRAGMA {0}.TABLE_INFO({1})", SqliteHelper.QuoteString((string)dataRow[SchemaTableOptionalColumn.BaseCatalogName]), SqliteHelper.QuoteString((string)dataRow[SchemaTableColumn.BaseTableName])), conn))
					{
						using (SQLiteDataReader reader = command.ExecuteDataReader())
						{
							while (reader.Read())
							{
								// Names are matched case-insensitively. The first matching row
								// ends the loop, either through the break below or through the
								// early break on an invalid default.
								if (string.Compare((string)dataRow[SchemaTableColumn.BaseColumnName], reader.GetString(1), true, CultureInfo.InvariantCulture) != 0)
								{
									continue;
								}
								valid = true;
								if (!reader.IsDBNull(2))
								{
									text = reader.GetString(2);
								}
								if (!reader.IsDBNull(3))
								{
									nonNull = reader.GetBoolean(3);
								}
								if (!reader.IsDBNull(5))
								{
									autoInc = reader.GetBoolean(5);
								}
								if (!reader.IsDBNull(4))
								{
									object defaultValue = reader[4];
									if (defaultValue != null && defaultValue != DBNull.Value)
									{
										StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;
										string defaultText = defaultValue as string;
										// A default written as the text NULL is not reported as a
										// default value.
										if (!(defaultText != null && string.Equals(defaultText, "NULL", comparisonType)))
										{
											if (binaryGuid)
											{
												string guidText = defaultValue as string;
												if (guidText != null)
												{
													// A textual default that does not parse for the
													// storage class is dropped. For example, the default
													// 'abc' on an Integer column fails long.TryParse and
													// leaves DefaultValue unset.
													if (!IsValidGuidStr(guidText, columnMapping))
													{
														break;
													}
													dataRow[SchemaTableOptionalColumn.DefaultValue] = defaultValue;
												}
												else
												{
													dataRow[SchemaTableOptionalColumn.DefaultValue] = defaultValue;
												}
											}
											else
											{
												dataRow[SchemaTableOptionalColumn.DefaultValue] = defaultValue;
											}
										}
									}
								}
								break;
							}
						}
					}
					// A rowid column that does not appear in table_info is taken as the implicit
					// auto-increment key.
					if (!valid && name == "rowid")
					{
						autoInc = true;
					}
					// Example: pk=1, notnull=0 and declared type INTEGER give AllowDBNull false,
					// IsIdentity true, and both IsKey and IsUnique true.
					dataRow[SchemaTableColumn.AllowDBNull] = !autoInc && !nonNull;
					dataRow["IsIdentity"] = autoInc && !nonNull && 0 == string.Compare(text, "integer", true);
					dataRow[SchemaTableColumn.IsKey] = autoInc;
					if (autoInc)
					{
						dataRow[SchemaTableColumn.IsUnique] = autoInc;
					}
					// Sizes are parsed from the type text, and the text is cut to its base name.
					// "DECIMAL(10,2)" on a non-string column gives precision 10 and scale 2, while
					// "VARCHAR(50)" on a String column gives ColumnSize 50. A non-numeric size
					// makes Convert.ToInt32 throw FormatException.
					if (!string.IsNullOrEmpty(text))
					{
						string[] array = text.Split(new char[1] { '(' });
						if (1 < array.Length)
						{
							text = array[0].Trim();
							array = array[1].Split(new char[1] { ')' });
							if (1 < array.Length)
							{
								array = array[0].Split(new char[2] { ',', '.' });
								if (GetDbType(i) == DbType.String || GetDbType(i) == DbType.Binary)
								{
									dataRow[SchemaTableColumn.ColumnSize] = Convert.ToInt32(array[0], CultureInfo.InvariantCulture);
								}
								else
								{
									dataRow[SchemaTableColumn.NumericPrecision] = Convert.ToInt32(array[0], CultureInfo.InvariantCulture);
									if (1 < array.Length)
									{
										dataRow[SchemaTableColumn.NumericScale] = Convert.ToInt32(array[1], CultureInfo.InvariantCulture);
									}
								}
							}
						}
					}
					// With KeyInfo, the table's unique keys are fetched once per catalog and
					// table, and each key's columns once per key, through the two dictionaries.
					if (base.IsCommandBehavior(CommandBehavior.KeyInfo) && (!SqliteHelper.IsNullOrEmpty((string)dataRow[SchemaTableOptionalColumn.BaseCatalogName]) || !SqliteHelper.IsNullOrEmpty((string)dataRow[SchemaTableOptionalColumn.BaseCatalogName])))
					{
						string key = (string)dataRow[SchemaTableOptionalColumn.BaseCatalogName];
						string key2 = (string)dataRow[SchemaTableColumn.BaseTableName];
						DataTable dataTable2;
						if (!indexes.TryGetValue(key + " - " + key2, out dataTable2))
						{
							dataTable2 = GetConnection().GetSchema("UniqueKeys", new string[2] { key, key2 });
							indexes.Add(key + " - " + key2, dataTable2);
						}
						foreach (DataRow dataRow2 in dataTable2.Rows)
						{
							string key3 = (string)dataRow2["Name"];
							DataTable dataTable3;
							if (!indexColumns.TryGetValue(key + " - " + key2 + " - " + key3, out dataTable3))
							{
								dataTable3 = GetConnection().GetSchema("IndexColumns", new string[3] { key, key2, key3 });
								indexColumns.Add(key + " - " + key2 + " - " + key3, dataTable3);
							}
							foreach (DataRow indexColumn in dataTable3.Rows)
							{
								if (string.Compare((string)indexColumn["Name"], columnName, true, CultureInfo.InvariantCulture) != 0)
								{
									continue;
								}
								// Only a single-column key makes the column itself unique. A
								// column in a composite key keeps IsUnique as set above.
								if (dataTable3.Rows.Count == 1)
								{
									dataRow[SchemaTableColumn.IsUnique] = dataRow2["Unique"];
								}
								break;
							}
						}
					}
				}
				// Without a declared type from table_info, the statement's own column type text is
				// used.
				if (SqliteHelper.IsNullOrEmpty(text))
				{
					SQLiteDbType type;
					text = result.Statement.GetColumnConvertType(i, out type);
				}
				if (!SqliteHelper.IsNullOrEmpty(text))
				{
					dataRow["DataTypeName"] = text.ToUpperInvariant();
				}
				dataRow[SchemaTableColumn.BaseSchemaName] = dataRow[SchemaTableOptionalColumn.BaseCatalogName];
				dataTable.Rows.Add(dataRow);
			}
			// AcceptChanges leaves every row Unchanged before loading ends.
			dataTable.AcceptChanges();
			dataTable.EndLoadData();
			return dataTable;
		}

		/// <summary>
		/// Checks whether a default string parses for the given storage class. Integer is checked
		/// with long, LongInteger with int and ShortInteger with short. Date, Time and Float pass
		/// unless parsing throws, Text and Guid always pass, and every other class fails.
		/// </summary>
		private bool IsValidGuidStr(string value, SQLiteDbType type)
		{
			try
			{
				switch (type)
				{
				case SQLiteDbType.Integer:
				{
					long longValue;
					return long.TryParse(value, out longValue);
				}
				case SQLiteDbType.LongInteger:
				{
					int intValue;
					return int.TryParse(value, out intValue);
				}
				case SQLiteDbType.ShortInteger:
				{
					short shortValue;
					return short.TryParse(value, out shortValue);
				}
				case SQLiteDbType.Date:
				case SQLiteDbType.Time:
					SQLiteDateTime.Parse(value);
					return true;
				case SQLiteDbType.Float:
					Convert.ToDouble(value);
					return true;
				case SQLiteDbType.Text:
				case SQLiteDbType.Guid:
					return true;
				default:
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		public override string GetName(int i)
		{
			CheckCol(i);
			return result.Statement.GetFieldName(i);
		}

		public override int GetOrdinal(string name)
		{
			base.AssertReaderIsOpen("GetValues");
			return result.Statement.GetColumnIndex(name);
		}

		/// <summary>
		/// Returns Object when the column has no cached DbType, which GetDbType treats as a request
		/// to compute one.
		/// </summary>
		private DbType GetOriginalDbType(int index)
		{
			if (fieldTypes == null || fieldTypes.Length <= index || fieldTypes[index].GetValue() == null)
			{
				return DbType.Object;
			}
			return (DbType)fieldTypes[index].GetValue();
		}

		/// <summary>
		/// The cached DbType wins. Otherwise the declared type text is parsed, and only with no
		/// text is the storage class mapped. The call into GetStorageClass ends because that method
		/// stores the raw key before calling back here.
		/// </summary>
		internal DbType GetDbType(int index)
		{
			CheckCol(index);
			DbType dbType = GetOriginalDbType(index);
			if (dbType != DbType.Object)
			{
				return dbType;
			}
			SQLiteDbType type;
			string text = result.Statement.GetColumnConvertType(index, out type);
			if (!SqliteHelper.IsNullOrEmpty(text))
			{
				dbType = SqliteHelper.ParseDbType(text);
			}
			else
			{
				dbType = SqliteTypeConverter.StorageToDbType((SqliteStorageType)GetStorageClass(index));
			}
			return dbType;
		}

		private void CheckCol(int index)
		{
			if (closed)
			{
				throw new InvalidOperationException(string.Format(MessageResources.GetString("DataReaderClosed"), new object[1] { "access column" }));
			}
			if (result == null || result.Statement == null || result.Statement.GetFieldCount() <= index || index < 0)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Unlike the plain overload used by metadata calls, this one also requires a current row,
		/// so typed getters called before Read fail with DataReaderNoData.
		/// </summary>
		private void CheckCol(int index, string operation)
		{
			if (closed)
			{
				throw new InvalidOperationException(string.Format(MessageResources.GetString("DataReaderClosed"), new object[1] { operation }));
			}
			if (result == null || result.Statement.GetFieldCount() <= index || index < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (result == null || !IsValidRow)
			{
				throw new InvalidOperationException(MessageResources.GetString("DataReaderNoData"));
			}
		}

		/// <summary>
		/// Returns the column's storage class if the requested DbType can be read from it, and
		/// throws InvalidCastException otherwise. For example, a Float column requested as Int32
		/// throws.
		/// </summary>
		private SQLiteDbType GetColumnType(int index, DbType dbType)
		{
			SQLiteDbType columnConvertType = GetStorageClass(index);
			switch (columnConvertType)
			{
			case SQLiteDbType.Integer:
				switch (dbType)
				{
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.Boolean:
				case DbType.Byte:
				case DbType.DateTime:
				case DbType.Single:
				case DbType.Double:
				case DbType.Decimal:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.LongInteger:
				switch (dbType)
				{
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.Boolean:
				case DbType.Byte:
				case DbType.DateTime:
				case DbType.Single:
				case DbType.Double:
				case DbType.Decimal:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.ShortInteger:
				switch (dbType)
				{
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.Boolean:
				case DbType.Byte:
				case DbType.DateTime:
				case DbType.Single:
				case DbType.Double:
				case DbType.Decimal:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.Float:
				switch (dbType)
				{
				case DbType.Single:
				case DbType.Double:
				case DbType.Decimal:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.Text:
				switch (dbType)
				{
				case DbType.SByte:
				case DbType.String:
				case DbType.Guid:
				case DbType.DateTime:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.Date:
				switch (dbType)
				{
				case DbType.Date:
				case DbType.DateTime:
				case DbType.String:
				case DbType.Time:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.Time:
				switch (dbType)
				{
				case DbType.DateTime:
				case DbType.String:
				case DbType.Time:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.BLOB:
				switch (dbType)
				{
				case DbType.Guid:
				case DbType.String:
				case DbType.Binary:
					return columnConvertType;
				}
				break;
			case SQLiteDbType.Guid:
				switch (dbType)
				{
				case DbType.Guid:
				case DbType.String:
				case DbType.Binary:
					return columnConvertType;
				}
				break;
			}
			throw new InvalidCastException();
		}

		public override bool GetBoolean(int i)
		{
			CheckCol(i, "GetBoolean");
			object value = GetValue(i);
			int result;
			// Numeric strings become ints first, so "0" and "1" convert, where Convert.ToBoolean
			// on a string accepts only "True" or "False".
			if (value is string && int.TryParse(value as string, out result))
			{
				value = result;
			}
			return Convert.ToBoolean(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Fills at most values.Length entries and returns how many were filled.
		/// </summary>
		public override int GetValues(object[] values)
		{
			base.AssertReaderIsOpen("GetValues");
			base.AssertReaderHasData();
			int count = FieldCount;
			if (values.Length < count)
			{
				count = values.Length;
			}
			for (int i = 0; i < count; i++)
			{
				values[i] = GetValue(i);
			}
			return count;
		}

		public override byte GetByte(int i)
		{
			CheckCol(i, "GetByte");
			// Convert.ToByte throws OverflowException for values outside 0..255.
			return Convert.ToByte(result.Statement.GetInt32(i));
		}

		public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			CheckCol(i, "GetBytes");
			return result.Statement.GetBytes(i, (int)fieldOffset, buffer, bufferOffset, length);
		}

		public override char GetChar(int i)
		{
			CheckCol(i, "GetChar");
			return Convert.ToChar(result.Statement.Get(i, GetStorageClass(i)));
		}

		public override long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			CheckCol(i, "GetChars");
			return result.Statement.GetChars(i, (int)fieldOffset, buffer, bufferOffset, length);
		}

		public override string GetDataTypeName(int i)
		{
			CheckCol(i);
			// GetStorageClass runs for its caching and checks. Its result is then replaced by the
			// out argument. A null or empty type name is returned unchanged.
			SQLiteDbType type = GetStorageClass(i);
			string columnConvertType = result.Statement.GetColumnConvertType(i, out type);
			if (!SqliteHelper.IsNullOrEmpty(columnConvertType))
			{
				return columnConvertType.ToUpperInvariant();
			}
			return columnConvertType;
		}

		public override DateTime GetDateTime(int i)
		{
			CheckCol(i, "GetDateTime");
			return result.Statement.GetDateTime(i);
		}

		public override decimal GetDecimal(int i)
		{
			CheckCol(i, "GetDecimal");
			// Decimal values pass through double, so they carry only double's precision.
			return Convert.ToDecimal(result.Statement.GetDouble(i));
		}

		public override double GetDouble(int i)
		{
			CheckCol(i, "GetDouble");
			return result.Statement.GetDouble(i);
		}

		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator((IDataReader)this);
		}

		public override Type GetFieldType(int i)
		{
			CheckCol(i);
			return SqliteHelper.GetClrType(GetDbType(i));
		}

		public override float GetFloat(int i)
		{
			CheckCol(i, "GetFloat");
			return Convert.ToSingle(result.Statement.GetDouble(i));
		}

		/// <summary>
		/// NULL reads as Guid.Empty. Text and BLOB columns are parsed directly. Other classes try
		/// text and then bytes when shared cache is off, bytes and then text when it is on, and
		/// finally unbox what Get returns for the column's class.
		/// </summary>
		public override Guid GetGuid(int i)
		{
			CheckCol(i, "GetGuid");
			if (result.Statement.IsNull(i))
			{
				return Guid.Empty;
			}
			SQLiteDbType columnType = GetStorageClass(i);
			if (columnType == SQLiteDbType.BLOB || columnType == SQLiteDbType.Text)
			{
				if (columnType == SQLiteDbType.Text)
				{
					return new Guid((string)result.Statement.Get(i, SQLiteDbType.Text));
				}
				return new Guid((byte[])result.Statement.Get(i, SQLiteDbType.BLOB));
			}
			if (nativeConnection != null && !nativeConnection.IsSharedCacheEnabled())
			{
				try
				{
					return new Guid((string)result.Statement.Get(i, SQLiteDbType.Text));
				}
				catch
				{
					try
					{
						return new Guid((byte[])result.Statement.Get(i, SQLiteDbType.BLOB));
					}
					catch
					{
					}
				}
				return (Guid)result.Statement.Get(i, columnType);
			}
			try
			{
				return new Guid((byte[])result.Statement.Get(i, SQLiteDbType.BLOB));
			}
			catch
			{
				try
				{
					return new Guid((string)result.Statement.Get(i, SQLiteDbType.Text));
				}
				catch
				{
				}
			}
			return (Guid)result.Statement.Get(i, columnType);
		}

		public override short GetInt16(int i)
		{
			CheckCol(i, "GetInt16");
			// Convert.ToInt16 throws OverflowException outside the Int16 range.
			return Convert.ToInt16(result.Statement.GetInt32(i));
		}

		public override int GetInt32(int i)
		{
			CheckCol(i, "GetInt32");
			return result.Statement.GetInt32(i);
		}

		public override long GetInt64(int i)
		{
			CheckCol(i, "GetInt64");
			return result.Statement.GetInt64(i);
		}

		public override string GetString(int i)
		{
			CheckCol(i, "GetString");
			return result.Statement.GetString(i);
		}

		public TimeSpan GetTimeSpan(int i)
		{
			CheckCol(i, "GetTimeSpan");
			return result.Statement.GetTimeSpan(i);
		}

		public TimeSpan GetTimeSpan(string name)
		{
			return GetTimeSpan(GetOrdinal(name));
		}

		/// <summary>
		/// DateTime, string and byte[] map to the provider's own value types. Other types are
		/// reported as they are.
		/// </summary>
		public override Type GetProviderSpecificFieldType(int i)
		{
			CheckCol(i);
			Type fieldType = GetFieldType(i);
			if ((object)fieldType == typeof(DateTime))
			{
				return typeof(SQLiteDateTime);
			}
			if ((object)fieldType == typeof(string))
			{
				return typeof(SqliteText);
			}
			if ((object)fieldType == typeof(byte[]))
			{
				return typeof(SqliteBlob);
			}
			return fieldType;
		}

		/// <summary>
		/// NULL gives DBNull.Value. Boolean columns are converted from the raw value, Double
		/// columns are always fetched as Float, and all others come back as Get returns them for
		/// the resolved storage class.
		/// </summary>
		public override object GetValue(int i)
		{
			CheckCol(i, "GetValue");
			if (result.Statement.IsNull(i))
			{
				return DBNull.Value;
			}
			SQLiteDbType columnType = GetStorageClass(i);
			switch (GetDbType(i))
			{
			case DbType.Boolean:
				return Convert.ToBoolean(result.Statement.Get(i, columnType), CultureInfo.CurrentCulture);
			case DbType.Double:
				return Convert.ToDouble(result.Statement.Get(i, SQLiteDbType.Float), CultureInfo.CurrentCulture);
			default:
				return result.Statement.Get(i, columnType);
			}
		}

		public override object GetProviderSpecificValue(int i)
		{
			CheckCol(i, "GetProviderSpecificValue");
			switch (GetDbType(i))
			{
			case DbType.Binary:
				return result.Statement.GetBlob(i);
			case DbType.AnsiString:
			case DbType.String:
			case DbType.AnsiStringFixedLength:
			case DbType.StringFixedLength:
				return result.Statement.GetText(i);
			case DbType.Date:
			case DbType.DateTime:
			case DbType.DateTime2:
			case DbType.DateTimeOffset:
				return result.Statement.GetSQLiteDateTime(i);
			case DbType.Time:
				// A Time column returns only the TimeOfDay part of the SQLite date-time.
				return result.Statement.GetSQLiteDateTime(i).TimeOfDay;
			default:
				return GetValue(i);
			}
		}

		public override int GetProviderSpecificValues(object[] values)
		{
			base.AssertReaderIsOpen("GetProviderSpecificValues");
			base.AssertReaderHasData();
			int count = FieldCount;
			if (values.Length < count)
			{
				count = values.Length;
			}
			for (int i = 0; i < count; i++)
			{
				values[i] = GetProviderSpecificValue(i);
			}
			return count;
		}

		/// <summary>
		/// The array is sized by VisibleFieldCount on first use. A column's class comes from the
		/// row that is current at first access and is reused for later rows. The raw type is stored
		/// before GetDbType is called so the nested call returns without recursing. The key is then
		/// refined by the DbType. For example, an Integer column whose DbType is Int32 becomes
		/// LongInteger, and a Text column with DbType DateTime becomes Date.
		/// </summary>
		public SQLiteDbType GetStorageClass(int index)
		{
			CheckCol(index);
			if (fieldTypes == null)
			{
				fieldTypes = new MyKeyValuePair<SQLiteDbType, object>[VisibleFieldCount];
			}
			if (fieldTypes[index].GetKey() == default(SQLiteDbType))
			{
				SQLiteDbType columnType = result.Statement.GetColumnType(index);
				fieldTypes[index].SetKey(columnType);
				DbType dbType;
				switch (columnType)
				{
				// A NULL value carries no storage class, so the class is derived from the DbType
				// instead.
				case SQLiteDbType.Null:
					dbType = GetDbType(index);
					fieldTypes[index].SetKey((SQLiteDbType)SqliteHelper.ToStorageType(dbType));
					fieldTypes[index].SetValue(dbType);
					break;
				case SQLiteDbType.Integer:
					dbType = GetDbType(index);
					if (dbType == DbType.Int32 || dbType == DbType.UInt32)
					{
						fieldTypes[index].SetKey(SQLiteDbType.LongInteger);
					}
					else if (dbType == DbType.Int16 || dbType == DbType.UInt16 || dbType == DbType.Boolean)
					{
						fieldTypes[index].SetKey(SQLiteDbType.ShortInteger);
					}
					else if (dbType == DbType.Double || dbType == DbType.Decimal)
					{
						dbType = DbType.Double;
					}
					else if (dbType == DbType.Binary)
					{
						fieldTypes[index].SetKey(SQLiteDbType.BLOB);
					}
					else if (dbType == DbType.Date || dbType == DbType.DateTime)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Date);
					}
					else if (dbType == DbType.Time)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Time);
					}
					else if (dbType == DbType.String)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Text);
					}
					fieldTypes[index].SetValue(dbType);
					break;
				case SQLiteDbType.Text:
					dbType = GetDbType(index);
					if (dbType == DbType.Date || dbType == DbType.DateTime)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Date);
					}
					else if (dbType == DbType.Time)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Time);
					}
					else if (dbType == DbType.Binary)
					{
						fieldTypes[index].SetKey(SQLiteDbType.BLOB);
					}
					else if (dbType == DbType.Double || dbType == DbType.Decimal)
					{
						dbType = DbType.Double;
					}
					else if (dbType == DbType.Guid)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Guid);
					}
					fieldTypes[index].SetValue(dbType);
					break;
				case SQLiteDbType.BLOB:
					dbType = GetDbType(index);
					if (dbType == DbType.Guid)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Guid);
					}
					else if (dbType == DbType.String)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Text);
					}
					fieldTypes[index].SetValue(dbType);
					break;
				// A Float column caches a DbType only for String. Otherwise none is cached, and
				// GetDbType recomputes the DbType on each call.
				case SQLiteDbType.Float:
					dbType = GetDbType(index);
					if (dbType == DbType.String)
					{
						fieldTypes[index].SetKey(SQLiteDbType.Text);
						fieldTypes[index].SetValue(dbType);
					}
					break;
				default:
					// Other classes cache no DbType either.
					fieldTypes[index].SetValue(null);
					break;
				}
			}
			return fieldTypes[index].GetKey();
		}

		public SQLiteDbType GetStorageClass(string name)
		{
			return GetStorageClass(GetOrdinal(name));
		}

		public SqliteBlob GetSQLiteBlob(int i)
		{
			CheckCol(i, "GetSQLiteBlob");
			return result.Statement.GetBlob(i);
		}

		public SqliteBlob GetSQLiteBlob(string name)
		{
			return GetSQLiteBlob(GetOrdinal(name));
		}

		public SqliteText GetSQLiteText(int i)
		{
			CheckCol(i, "GetSQLiteText");
			return result.Statement.GetText(i);
		}

		public SqliteText GetSQLiteText(string name)
		{
			return GetSQLiteText(GetOrdinal(name));
		}

		public SQLiteDateTime GetSQLiteDateTime(int i)
		{
			CheckCol(i, "GetSQLiteDateTime");
			return result.Statement.GetSQLiteDateTime(i);
		}

		public SQLiteDateTime GetSQLiteDateTime(string name)
		{
			return GetSQLiteDateTime(GetOrdinal(name));
		}

		public override DateTimeOffset GetDateTimeOffset(int i)
		{
			CheckCol(i, "GetDateTimeOffset");
			SQLiteDateTime dateTime = GetSQLiteDateTime(i);
			return new DateTimeOffset(dateTime.ToDateTime(), dateTime.Offset);
		}

		public override bool IsDBNull(int i)
		{
			CheckCol(i);
			return result.Statement.IsNull(i);
		}

		protected override bool HasCurrentRow
		{
			get
			{
				if (validResult != 0)
				{
					return false;
				}
				return true;
			}
		}

		public override int RecordsAffected
		{
			get
			{
				return recordsAffected;
			}
		}

		/// <summary>
		/// True at state 0, or at -1 while the reader is open.
		/// </summary>
		public override bool IsExhausted
		{
			get
			{
				if (validResult != 0 && (validResult != -1 || IsClosed))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// A closed reader, and states 1 and 2, count as at end.
		/// </summary>
		public override bool IsAtEnd
		{
			get
			{
				if (!IsClosed)
				{
					return validResult > 0;
				}
				return true;
			}
		}

		public override int FieldCount
		{
			get
			{
				// Throws when the reader is closed, and returns zero when there is no statement.
				base.AssertReaderIsOpen("FieldCount");
				if (result.Statement != null)
				{
					return result.Statement.GetFieldCount();
				}
				return 0;
			}
		}
	}
}
