/*
 * Streams rows into a QuickBooks table in batches. Open resolves the table metadata, builds one
 * insert, update or delete statement with a parameter per value slot, and lays out a per-row
 * object array. SetValue fills the array and NextRow files it in updateRows, keyed by Id outside
 * Create mode or by row number in Create mode. Every BatchSize rows, and once more in Close, Save
 * fetches current key values for update and delete rows, passes the rows to BatchBuilder and
 * records one LoaderResult per outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;

using Devart.Data.Expressions;
using Devart.Common;

namespace Devart.Data.QuickBooks
{
	[ToolboxBitmap(typeof(QuickBooksLoader), "Images.QuickBooksLoader.bmp")]
	[LocalizedDescription("DbLoader_Description")]
	[Designer("Devart.Data.QuickBooks.Design.QuickBooksLoaderDesigner, Devart.Data.QuickBooks.Design")]
	[DesignerSerializer("Devart.Data.QuickBooks.Design.QuickBooksLoaderSerializer, Devart.Data.QuickBooks.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class QuickBooksLoader : SqlShimLoader
	{
		private QuickBooksRestClient _providerConnection;

		/// <summary>
		/// Current row buffer: slots 0 to columnProperties.Count-1 hold column values, and the
		/// remaining slots hold key column values in keyColumnProperties order.
		/// </summary>
		private object[] values;
		/// <summary>
		/// Counts rows filed since the last Save, including repeated Ids, so an update batch can
		/// hold fewer distinct rows than BatchSize.
		/// </summary>
		int currentRow;
		/// <summary>
		/// Holds the table's UseBatch setting; it is read only to choose the command name for
		/// delete.
		/// </summary>
		bool isUpdateMode;

		List<QuickBooksColumn> columnProperties;
		/// <summary>
		/// Id first, then SyncToken, then any required-for-update columns the user did not list;
		/// this stays unset in Create mode.
		/// </summary>
		List<FieldMetadata> keyColumnProperties;
		/// <summary>
		/// Pending rows keyed by Id, or by row number in Create mode; a repeated Id replaces the
		/// earlier row.
		/// </summary>
		Dictionary<object, object[]> updateRows;

		/// <summary>
		/// One Id constant per distinct pending Id, used as the IN filter when Save fetches key
		/// values.
		/// </summary>
		List<SqlNode> updateIds;

		RowReader operationGetExecutor;
		DmlPlan operationDmlPool;
		BatchBuilder batchExecutor;

		/// <summary>
		/// Maps a values slot index to its statement parameter name so RowReader can bind each
		/// slot.
		/// </summary>
		Dictionary<int, string> columnIndexToNameMap;
		string commandName;

		/// <summary>
		/// Slot of the Id column among the user columns; outside Create mode Open fails if it stays
		/// -1.
		/// </summary>
		int idIndex = -1;
		int numColumns;

		public QuickBooksLoader() : this(string.Empty)
		{
		}

		public QuickBooksLoader(string tableName) : this(tableName, null)
		{
		}

		public QuickBooksLoader(string tableName, QuickBooksConnection connection) : base(tableName, connection)
		{
			// Default of 25 rows per Save.
			BatchSize = 25;
		}

		[RefreshProperties(RefreshProperties.Repaint), MergableProperty(false), Category("Behavior")]
		[TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
		[Editor("Devart.Data.QuickBooks.Design.QuickBooksConnectionEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[LocalizedDescription("DbLoader_Connection")]
		public new QuickBooksConnection Connection
		{
			get
			{
				return (QuickBooksConnection)base.Connection;
			}
			set
			{
				base.DestroyConnection("Connection");
				base.Connection = value;
			}
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Data"), LocalizedDescription("DbLoader_TableName")]
		[Editor("Devart.Data.QuickBooks.Design.QuickBooksTableNameEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public new string TableName
		{
			get
			{
				return base.TableName;
			}
			set
			{
				DestroyConnection("TableName");
				base.TableName = value;
			}
		}

		public override void Open()
		{
			// A second Open on an open loader does nothing; Close clears the flag.
			if (isOpened)
				return;
			CheckTableName();
			CheckConnection();
			_providerConnection = (QuickBooksRestClient)Connection.GetInternalConnection().GetProviderConnection();
			table = _providerConnection.GetMetadata().GetTable(TableName);
			isUpdateMode = ((ProviderSettings)table).UseBatch;
			currentRow = 0;
			InitSchema(table, Mode);
			if (Columns.Count == 0)
				CreateColumns();
			else
				InitColumns();
			columnProperties = new List<QuickBooksColumn>(Columns.Count);
			updateRows = new Dictionary<object, object[]>();
			columnIndexToNameMap = new Dictionary<int, string>();
			updateIds = new List<SqlNode>();
			List<FieldMetadata> remainingKeyColumns = null;
			// Id and SyncToken identify the record being changed. Required-for-update columns are
			// gathered so that those the user did not set can be fetched and sent with each row.
			if (Mode != LoaderMode.Create)
			{
				keyColumnProperties = new List<FieldMetadata>();
				keyColumnProperties.Add(table.GetColumn("Id"));
				keyColumnProperties.Add(table.GetColumn("SyncToken"));
				remainingKeyColumns = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(table.GetProperties(), (x => 
				{
					return ((QuickBooksColumn)x).RequiredForUpdate;
				}
					)));
			}
			for (int i = 0; i < Columns.Count; i++)
			{
				columnProperties.Add((QuickBooksColumn)table.GetColumn(Columns[i].Name));
				if (Mode != LoaderMode.Create)
				{
					// A required column the user already supplies is dropped from the extra list,
					// so its value comes from the user and not from the fetch.
					if (remainingKeyColumns.Contains((FieldMetadata)columnProperties[i]))
						remainingKeyColumns.Remove((FieldMetadata)columnProperties[i]);
					if (keyColumnProperties[0].Equals((FieldMetadata)columnProperties[i]))
						idIndex = i;
				}
			}
			// Runs before numColumns and the parameter map are built, so appended companion
			// columns get value slots and parameters. Their slots stay null because SetValue
			// accepts only indexes below Columns.Count.
			SetDefaultValue();
			if (Mode != LoaderMode.Create)
			{
				keyColumnProperties.AddRange(remainingKeyColumns);
				// Example: 4 columns, no companions and one extra required column give Id,
				// SyncToken and that column as keys, so 4 + 3 = 7 slots, with the keys in slots 4
				// to 6.
				numColumns = columnProperties.Count + keyColumnProperties.Count;
				if (idIndex == -1)
					throw new InvalidOperationException("Id field is required for update and delete operations.");
			}
			else
				numColumns = columnProperties.Count;

			// An update in which every column is read-only has nothing to set, so it fails here
			// instead of at Save.
			if (Mode == LoaderMode.Update && System.Linq.Enumerable.All(columnProperties, (x => 
			{
				return x.IsReadOnly();
			}
				)))
				throw new InvalidOperationException(string.Format("There are no columns to update for the '{0}' table - all the specified columns are non-updatable columns.", table.GetName()));
			InitValuesArray();
			if (Mode == LoaderMode.Update)
			{
				commandName = "update";
				SqlUpdate updateStatement = new SqlUpdate();
				updateStatement.Table = new SqlTable(TableName);
				// Key columns are left out of SET because they go into the WHERE; each other
				// column i gets parameter p{i}, mapped to slot i.
				for (int i = 0; i < columnProperties.Count; i++)
					if (!keyColumnProperties.Contains((FieldMetadata)columnProperties[i]))
					{
						SqlColumn column = new SqlColumn
						{
							Name = columnProperties[i].GetFieldName(),
							TableName = columnProperties[i].GetTable().GetName()
						};
						updateStatement.AddColumn(column);
						SqlParameter parameter = new SqlParameter(string.Format("p{0}", i), Utils.GetSqlDataType(columnProperties[i].GetColumnDbType()));
						updateStatement.AddValue(parameter);
						columnIndexToNameMap.Add(i, parameter.Name);
					}

				// Adds the p_<name> key parameters for the slots after the columns; both loops
				// write to the same map with distinct slot indexes.
				updateStatement.Where = GetWhereCondition(keyColumnProperties);
				ProviderCommand updateCommand = ProviderSqlGenerator.GetSqlCommand(updateStatement);
				operationDmlPool = OperationFactory.CreateOperation(((ProviderSettings)table), updateStatement, updateCommand);
				batchExecutor = new BatchBuilder(_providerConnection, table, false);
				operationGetExecutor = new RowReader(updateCommand, columnIndexToNameMap);
			}
			else if (Mode == LoaderMode.Create)
			{
				commandName = "create";
				SqlInsert insertStatement = new SqlInsert();
				insertStatement.Table = new SqlTable(TableName);
				// Every column, including appended companions, is inserted; with no WHERE, only
				// slots 0 to count-1 are mapped.
				for (int i = 0; i < columnProperties.Count; i++)
				{
					SqlColumn column = new SqlColumn
					{
						Name = columnProperties[i].GetFieldName(),
						TableName = columnProperties[i].GetTable().GetName()
					};
					insertStatement.AddColumn(column);
					SqlParameter parameter = new SqlParameter(string.Format("p{0}", i), Utils.GetSqlDataType(columnProperties[i].GetColumnDbType()));
					insertStatement.AddValue(parameter);
					columnIndexToNameMap.Add(i, parameter.Name);
				}

				ProviderCommand insertCommand = ProviderSqlGenerator.GetSqlCommand(insertStatement);
				operationDmlPool = OperationFactory.CreateOperation(((ProviderSettings)table), insertStatement, insertCommand);
				batchExecutor = new BatchBuilder(_providerConnection, table, false);
				operationGetExecutor = new RowReader(insertCommand, columnIndexToNameMap);
			}
			else if (Mode == LoaderMode.Delete)
			{
				// When the table's UseBatch setting is on, the delete batch runs under the update
				// command name.
				commandName = isUpdateMode ? "update" : "delete";
				SqlDelete deleteStatement = new SqlDelete();
				deleteStatement.Table = new SqlTable(TableName);

				deleteStatement.Where = GetWhereCondition(keyColumnProperties);
				ProviderCommand deleteCommand = ProviderSqlGenerator.GetSqlCommand(deleteStatement);
				operationDmlPool = OperationFactory.CreateOperation(table, deleteStatement, deleteCommand);
				batchExecutor = new BatchBuilder(_providerConnection, table, false);
				operationGetExecutor = new RowReader(deleteCommand, columnIndexToNameMap);
			}
			else
				throw new InvalidOperationException(string.Format("Unsupported Loader Mode '{0}'" ,Mode));

			// Results accumulate across every batch until Close.
			errorString = new List<LoaderResult>();
			isOpened = true;
			propertiesChanged = true;
		}

		/// <summary>
		/// Appends companion columns. In Create mode: Employee with
		/// PrimaryAddr_CountrySubDivisionCode gets City and PostalCode, Item with SubItem or
		/// ParentRefId gets both, and TimeActivity with NameOf gets EmployeeRefId and VendorRefId.
		/// In other modes: any PrimaryAddr column on Employee pulls in every PrimaryAddr child,
		/// Bill always gets VendorRefId, and Item and TimeActivity pair similarly. A column is
		/// added only if absent.
		/// </summary>
		void SetDefaultValue()
		{
			if (Mode == LoaderMode.Create)
			{
				if (table.GetName() == "Employee")
				{
					if (columnProperties.Find(x => x.GetFieldName() == "PrimaryAddr_CountrySubDivisionCode") != null)
					{
						if (columnProperties.Find(x => x.GetFieldName() == "PrimaryAddr_City") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("PrimaryAddr_City"));
						if (columnProperties.Find(x => x.GetFieldName() == "PrimaryAddr_PostalCode") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("PrimaryAddr_PostalCode"));
					}
				}
				else if (table.GetName() == "Item")
				{
					if (columnProperties.Find(x => x.GetFieldName() == "SubItem" || x.GetFieldName() == "ParentRefId") != null)
					{
						if (columnProperties.Find(x => x.GetFieldName() == "SubItem") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("SubItem"));
						if (columnProperties.Find(x => x.GetFieldName() == "ParentRefId") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("ParentRefId"));
					}
				}
				else if ((table.GetName() == "TimeActivity") && (columnProperties.Find(x => x.GetFieldName() == "NameOf") != null))
				{
					if (columnProperties.Find(x => x.GetFieldName() == "EmployeeRefId") == null)
						columnProperties.Add((QuickBooksColumn)table.GetColumn("EmployeeRefId"));
					if (columnProperties.Find(x => x.GetFieldName() == "VendorRefId") == null)
						columnProperties.Add((QuickBooksColumn)table.GetColumn("VendorRefId"));
				}
			}
			else
			{
				if (table.GetName() == "Employee")
				{
					if (columnProperties.Find(x => x.GetFieldName().StartsWith("PrimaryAddr", StringComparison.InvariantCultureIgnoreCase)) != null)
					{
						foreach (var primaryAddrProp in table.GetProperties().Where(x => ((QuickBooksColumn)x).ParentFieldName == "PrimaryAddr"))
						{
							if (columnProperties.Find(x => x.GetFieldName() == primaryAddrProp.GetName()) == null)
								columnProperties.Add((QuickBooksColumn)primaryAddrProp);
						}
					}
				}
				else if (table.GetName() == "Bill")
				{
					if (columnProperties.Find(x => x.GetFieldName() == "VendorRefId") == null)
						columnProperties.Add((QuickBooksColumn)table.GetColumn("VendorRefId"));
				}
				else if (table.GetName() == "Item")
				{
					if (columnProperties.Find(x => x.GetFieldName() == "SubItem" || x.GetFieldName() == "ParentRefId") != null)
					{
						if (columnProperties.Find(x => x.GetFieldName() == "SubItem") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("SubItem"));
						if (columnProperties.Find(x => x.GetFieldName() == "ParentRefId") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("ParentRefId"));
					}
				}
				else if (table.GetName() == "TimeActivity")
				{
					if (columnProperties.Find(x => x.GetFieldName() == "NameOf" || x.GetFieldName() == "EmployeeRefId" || x.GetFieldName() == "VendorRefId") != null)
					{
						if (columnProperties.Find(x => x.GetFieldName() == "EmployeeRefId") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("EmployeeRefId"));
						if (columnProperties.Find(x => x.GetFieldName() == "VendorRefId") == null)
							columnProperties.Add((QuickBooksColumn)table.GetColumn("VendorRefId"));
					}
				}
			}
		}

		/// <summary>
		/// Allocates a fresh array for each row, so a row already filed in updateRows is not
		/// changed by later SetValue calls; key slots start from each key column's GetValue result.
		/// </summary>
		void InitValuesArray()
		{
			values = new object[numColumns];
			if (Mode != LoaderMode.Create)
				for (int i = 0; i < keyColumnProperties.Count; i++)
					values[columnProperties.Count + i] = keyColumnProperties[i].GetValue();
		}

		/// <summary>
		/// Stores values as given with no conversion; a null Id is rejected at once because rows
		/// are keyed by Id.
		/// </summary>
		public override void SetValue(int i, object value)
		{
			CheckOpen();
			if (i < 0 || i >= Columns.Count)
				throw new IndexOutOfRangeException(string.Format(Devart.Common.Localization.GetString("DbLoader_ColunmWithIndexDoesNotExist"), i.ToString()));
			if (i == idIndex && value == null)
				throw new InvalidOperationException("Id field cannot be null.");
			values[i] = value;
		}

		public override void NextRow()
		{
			CheckOpen();
			if (Mode != LoaderMode.Create)
			{
				// Copies the Id into the first key slot, which feeds the p_Id parameter; Save
				// later overwrites it with the fetched Id.
				values[columnProperties.Count] = values[idIndex];
				if (!updateRows.ContainsKey(values[idIndex]))
				{
					updateRows.Add(values[idIndex], values);
					// Id values must be strings here, or the cast throws.
					updateIds.Add(new SqlConstant((string)values[idIndex], SqlDataType.VarChar));
				}
				else
					updateRows[values[idIndex]] = values;
			}
			else
				updateRows.Add(currentRow, values);
			// Create rows use currentRow as their key, and currentRow restarts at 0 only after
			// Save clears updateRows, so keys never collide; with BatchSize 25, the 25th NextRow
			// triggers Save.
			if (++currentRow >= BatchSize)
				Save();

			InitValuesArray();
		}

		public override void Close()
		{
			if (!isOpened)
				return;
			// Cleared before saving, so a failing Save still leaves the loader closed and a
			// repeated Close returns at once.
			isOpened = false;
			try
			{
				if (updateRows.Count > 0)
					Save();
				var errsList = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(errorString, (x =>
				{
					return !x.Success;
				}
					)));
				// The first argument is the success count: for example, 30 results with 2 failures
				// give 28.
				if (errsList.Length != 0)
					throw new SqlShimLoaderException(errorString.Count - errsList.Length, errsList);
			}
			catch (Exception ex)
			{
				// Loader errors pass through unchanged; any other exception, including one from
				// Save, is wrapped.
				if (ex is SqlShimLoaderException)
					throw;
				throw new Exception(Devart.Common.Localization.GetString("SqlShimLoader_CloseFailed"), ex);
			}
		}

		/// <summary>
		/// Builds Id = p_Id AND SyncToken = p_SyncToken AND so on, left-nested, and maps slot
		/// columnProperties.Count + i to each parameter. For example, with 3 columns, p_Id maps to
		/// slot 3 and p_SyncToken to slot 4; an empty list returns null.
		/// </summary>
		SqlBinary GetWhereCondition(List<FieldMetadata> conditionColumns)
		{
			SqlBinary result = null;
			for (int i = 0; i < conditionColumns.Count; i++)
			{
				SqlBinary binary = new SqlBinary(BinaryOperation.Equal);
				SqlColumn headColumn = new SqlColumn
				{
					Name = conditionColumns[i].GetName(),
					TableName = conditionColumns[i].GetOwner().GetName()
				};
				binary.Left = headColumn;
				SqlParameter parameter = new SqlParameter(string.Format("p_{0}", conditionColumns[i].GetName()), Utils.GetSqlDataType(conditionColumns[i].GetDbType()));
				binary.Right = parameter;
				columnIndexToNameMap.Add(columnProperties.Count + i, parameter.Name);
				if (result == null)
					result = binary;
				else
					result = new SqlBinary(BinaryOperation.And) { Left = result, Right = binary };
			}
			return result;
		}

		void Save()
		{
			if (Mode != LoaderMode.Create)
			{
				// Fetches current key values for all pending Ids in one query; each key column is
				// aliased p_<name> and filtered by Id IN the pending Ids.
				SqlSelect operationValues = new SqlSelect();
				operationValues.From = new SqlTable(TableName);
				for (int i = 0; i < keyColumnProperties.Count; i++)
				{
					SqlColumn column = new SqlColumn
					{
						Name = keyColumnProperties[i].GetName(),
						Alias = string.Format("p_{0}", keyColumnProperties[i].GetName()),
						TableName = keyColumnProperties[i].GetOwner().GetName()
					};
					operationValues.AddColumn(column);
				}
				SqlColumn idColumn = new SqlColumn
				{
					Name = columnProperties[idIndex].GetFieldName(),
					TableName = columnProperties[idIndex].GetTable().GetName()
				};
				operationValues.Where = new SqlIn(idColumn, updateIds, null);
				// Reused for every fetched row; entry 0 is the Id because keyColumnProperties
				// starts with Id.
				object[] operationValuesArr = new object[keyColumnProperties.Count];

				using (ActiveFilterQuery executor = new ActiveFilterQuery((IQuickBooksService)_providerConnection, operationValues, false))
				{
					using (ResultSetInfo reader = ((IQueryExecutor)executor).ExecuteReader(null, ReaderBehavior.Default))
						while (reader.MoveNext())
						{
							((System.Data.IDataRecord)reader).GetValues(operationValuesArr);
							// Fetched rows are matched to pending rows by Id; a pending Id the
							// query does not return keeps its copied Id and its initial key
							// values.
							if (updateRows.ContainsKey(operationValuesArr[0]))
							{
								object[] rowValues = updateRows[operationValuesArr[0]];
								// Writes the fetched keys into the row's tail; for example, with 4
								// columns, slots 4 onward receive Id, SyncToken and the rest.
								Array.Copy(operationValuesArr, 0, rowValues, columnProperties.Count, operationValuesArr.Length);
							}
						}
				}
			}
			operationGetExecutor.SetRows(updateRows);
			// A result with Required set is a success whose Name is the record id; otherwise Name
			// carries the error text.
			foreach (NameFlag result in batchExecutor.Build(operationDmlPool, operationGetExecutor, commandName))
			{
				LoaderResult loaderResult = new LoaderResult();
				if (result.Required)
				{
					loaderResult.Id = result.Name;
					loaderResult.Success = true;
				}
				else
				{
					loaderResult.ErrorText = result.Name;
					loaderResult.Success = false;
				}
				errorString.Add(loaderResult);
			}
			// Cleared after each batch whatever the outcome, so each row is sent once.
			updateRows.Clear();
			updateIds.Clear();
			currentRow = 0;
		}
	}
}
