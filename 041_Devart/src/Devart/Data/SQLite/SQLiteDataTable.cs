using System;
using System.ComponentModel;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Resources;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.Data;
using Devart.Data.SqlTypes;
namespace Devart.Data.SQLite
{
	[Serializable]
	[DesignTimeVisible(true)]
	[ToolboxItem(true)]
	[DesignerSerializer("Devart.Data.SQLite.Design.SQLiteDataTableSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[Designer("Devart.Data.SQLite.Design.SQLiteDataTableDesigner, Devart.Data.SQLite.Design")]
	internal class SQLiteDataTable : DbDataTable, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Subscribers live on the table, not the adapter, so they still fire after
		/// InitializeAdapter replaces the adapter.
		/// </summary>
		private SQLiteRowUpdatedEventHandler rowUpdatedHandler;

		private SQLiteRowUpdatingEventHandler rowUpdatingHandler;

		private bool connectionSet;

		private bool selectCommandSet;

		private bool updateCommandSet;

		private bool insertCommandSet;

		private bool deleteCommandSet;

		/// <summary>
		/// Row refresh starts as RefreshRowMode.None; callers must turn it on.
		/// </summary>
		public SQLiteDataTable()
		{
			this.connectionSet = false;
			this.selectCommandSet = false;
			this.updateCommandSet = false;
			this.insertCommandSet = false;
			this.deleteCommandSet = false;
			base.RefreshMode = RefreshRowMode.None;
		}

		/// <summary>
		/// Designer serialization hooks matched by name: each property is written when its flag is
		/// raised or its value is non-null.
		/// </summary>
		private bool ShouldSerializeConnection()
		{
			return this.connectionSet || this.SQLiteConnection != null;
		}

		private bool ShouldSerializeSelectCommand()
		{
			return this.selectCommandSet || this.SelectQueryCommand != null;
		}

		private bool ShouldSerializeUpdateCommand()
		{
			return this.updateCommandSet || this.UpdateQueryCommand != null;
		}

		private bool ShouldSerializeInsertCommand()
		{
			return this.insertCommandSet || this.InsertQueryCommand != null;
		}

		private bool ShouldSerializeDeleteCommand()
		{
			return this.deleteCommandSet || this.DeleteQueryCommand != null;
		}

		/// <summary>
		/// The mapping is written only if it differs from an empty one, meaning it has a column
		/// mapping, a non-empty DataSetTable or a non-null SourceTable.
		/// </summary>
		private bool ShouldSerializeTableMapping()
		{
			if (this.CurrentTableMapping != null)
			{
				return this.CurrentTableMapping.ColumnMappings.Count > 0 || this.CurrentTableMapping.DataSetTable != "" || this.CurrentTableMapping.SourceTable != null;
			}
			return false;
		}

		public SQLiteDataTable(string tableName) : this()
		{
			base.TableName = tableName;
		}

		public SQLiteDataTable(SQLiteDbCommand selectCommand) : this()
		{
			this.SelectQueryCommand = selectCommand;
		}

		public SQLiteDataTable(SQLiteDbCommand selectCommand, SQLiteConnection connection) : this()
		{
			this.SelectQueryCommand = selectCommand;
			this.SQLiteConnection = connection;
		}

		public SQLiteDataTable(string selectCommandText, SQLiteConnection connection) : this()
		{
			this.SelectQueryCommand = new SQLiteDbCommand(selectCommandText, connection);
			this.SQLiteConnection = connection;
		}

		/// <summary>
		/// The connection is assigned first because the command is built on this.SQLiteConnection.
		/// </summary>
		public SQLiteDataTable(string selectCommandText, string connectionString) : this()
		{
			this.SQLiteConnection = new SQLiteConnection(connectionString);
			this.SelectQueryCommand = new SQLiteDbCommand(selectCommandText, this.SQLiteConnection);
		}

		/// <summary>
		/// Deserialization constructor; the designer flags start cleared here.
		/// </summary>
		protected SQLiteDataTable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.connectionSet = false;
			this.selectCommandSet = false;
			this.updateCommandSet = false;
			this.insertCommandSet = false;
			this.deleteCommandSet = false;
		}

		/// <summary>
		/// Each call replaces the adapter. The command builder, which derives insert, update and
		/// delete commands from the adapter's select command, and the forwarding handlers are
		/// attached before base.CreateDataAdapter runs.
		/// </summary>
		protected override void InitializeAdapter()
		{
			if (this.dataAdapter != null)
			{
				this.dataAdapter.TableMappings.Clear();
			}
			this.dataAdapter = new SQLiteDataAdapter();
			this.dataAdapter.SelectCommand = this.currenSelectCommand;
			this.commandBuilder = new SQLiteCommandBuilder((SQLiteDataAdapter)this.dataAdapter);
			((SQLiteDataAdapter)this.dataAdapter).AddInternalRowUpdatedHandler(new SQLiteRowUpdatedEventHandler(this.OnAdapterRowUpdated));
			((SQLiteDataAdapter)this.dataAdapter).AddInternalRowUpdatingHandler(new SQLiteRowUpdatingEventHandler(this.OnAdapterRowUpdating));
			base.CreateDataAdapter();
		}

		/// <summary>
		/// Forwards the adapter's event with the adapter's sender, not the table; nothing happens
		/// when no subscriber is attached.
		/// </summary>
		private void OnAdapterRowUpdating(object sender, SQLiteRowUpdatingEventArgs e)
		{
			if (this.rowUpdatingHandler != null)
			{
				this.rowUpdatingHandler(sender, e);
			}
		}

		private void OnAdapterRowUpdated(object sender, SQLiteRowUpdatedEventArgs e)
		{
			if (this.rowUpdatedHandler != null)
			{
				this.rowUpdatedHandler(sender, e);
			}
		}

		protected override void SetOwner(object owner)
		{
			base.SetOwnerReal(owner);
		}

		/// <summary>
		/// Sets nullability, read-only, uniqueness and the key from the reader's schema. With no
		/// schema it throws only if throwIfMissing is set, otherwise it leaves the table unchanged.
		/// Without a SQLiteDataReader it falls back to the adapter's FillSchema.
		/// </summary>
		protected override void ApplySchema(bool throwIfMissing)
		{
			System.Data.DataTable schemaTable = GetSchemaTable();
			SQLiteDataReader dataReader = this.reader as SQLiteDataReader;
			if (schemaTable == null)
			{
				if (throwIfMissing)
				{
					throw new ArgumentNullException("schemaTable");
				}
				return;
			}
			if (dataReader != null)
			{
				// Maps reader ordinal to table column index; a negative index means the field has
				// no column and is skipped below.
				this.readerMappings = new Hashtable();
				SQLiteDataAdapter.ConfigureColumns(this, dataReader, this.CurrentTableMapping, base.ReturnProviderSpecificTypes, this.readerMappings);
				int rowCount = schemaTable.Rows.Count;
				ArrayList keyColumns = new ArrayList();
				string baseTableName = null;
				bool keyAllowsNull = false;
				int rowIndex;
				int columnIndex;
				System.Data.DataRow schemaRow;
				System.Data.DataColumn column;
				string rowTableName;
				object isKey;
				bool allowNull;
				object isUnique;
				// Schema row i describes reader ordinal i.
				for (rowIndex = 0; rowIndex < rowCount; rowIndex++)
				{
					columnIndex = (int)this.readerMappings[rowIndex];
					if (columnIndex >= 0)
					{
						schemaRow = schemaTable.Rows[rowIndex];
						column = base.Columns[columnIndex];
						rowTableName = (schemaRow[SchemaColumnNames.BaseTableName] as string);
						// Keys are collected only while all mapped columns come from one base
						// table. The first mapped column without a table name, or a later one
						// naming a different table, sets baseTableName to "" and drops the list
						// for good. For example, columns from orders, orders, customers give no
						// key.
						if (baseTableName == null)
						{
							if (rowTableName == null)
							{
								baseTableName = "";
								keyColumns = null;
							}
							else
							{
								baseTableName = rowTableName;
							}
						}
						else if (rowTableName != null && baseTableName != rowTableName)
						{
							baseTableName = "";
							keyColumns = null;
						}
						isKey = schemaRow[SchemaColumnNames.IsKey];
						// An integer key is treated as nullable whatever the schema says, because
						// SQLite fills an INTEGER PRIMARY KEY left null on insert. The type name
						// is compared ignoring case.
						if (isKey is bool && (bool)isKey)
						{
							allowNull = (string.Compare(schemaRow["DataTypeName"] as string, "integer", true) == 0 || (bool)schemaRow[SchemaColumnNames.AllowDBNull]);
						}
						else
						{
							allowNull = (bool)schemaRow[SchemaColumnNames.AllowDBNull];
						}
						// Key columns count only when MissingSchemaAction includes AddWithKey; any
						// nullable one is remembered for the choice below.
						if (keyColumns != null && (base.MissingSchemaAction & MissingSchemaAction.AddWithKey) == MissingSchemaAction.AddWithKey && isKey is bool && (bool)isKey)
						{
							keyColumns.Add(column);
							if (!keyAllowsNull && allowNull)
							{
								keyAllowsNull = true;
							}
						}
						// Only non-key unique columns get Unique; key columns are covered by the
						// key built after the loop.
						isUnique = schemaRow[SchemaColumnNames.IsUnique];
						if ((base.MissingSchemaAction & MissingSchemaAction.AddWithKey) == MissingSchemaAction.AddWithKey && isUnique is bool && (bool)isUnique)
						{
							object keyFlag = isKey;
							if (!(keyFlag is bool) || !(bool)keyFlag)
							{
								column.Unique = true;
							}
						}
						// IsReadOnly and AllowDBNull must hold booleans; the casts throw
						// otherwise.
						column.ReadOnly = (bool)schemaRow[ProviderSchemaColumnNames.IsReadOnly];
						column.AllowDBNull = allowNull;
					}
				}
				// A primary key cannot contain nullable columns, so such a key becomes an unnamed
				// UniqueConstraint instead. It is added only if no equal constraint is already
				// present.
				if (keyColumns != null && keyColumns.Count > 0)
				{
					if (!keyAllowsNull)
					{
						base.SetPrimaryKey((DataColumn[])keyColumns.ToArray(typeof(DataColumn)));
					}
					else
					{
						UniqueConstraint uniqueConstraint = new System.Data.UniqueConstraint("", (DataColumn[])keyColumns.ToArray(typeof(DataColumn)));
						System.Data.ConstraintCollection constraints = base.Constraints;
						for (int constraintIndex = 0; constraintIndex < constraints.Count; constraintIndex++)
						{
							if (uniqueConstraint.Equals(constraints[constraintIndex]))
							{
								uniqueConstraint = null;
								break;
							}
						}
						if (uniqueConstraint == null)
						{
							return;
						}
						constraints.Add(uniqueConstraint);
					}
				}
			}
			else
			{
				// SchemaType.Mapped applies the table mappings while the adapter reads the schema.
				this.GetDataAdapter().FillSchema(this, SchemaType.Mapped);
			}
		}

		/// <summary>
		/// Plain concatenation, so commandText must not already end in WHERE or other trailing
		/// clauses: "SELECT * FROM t" with "id = 1" gives "SELECT * FROM t WHERE id = 1".
		/// </summary>
		protected override string AppendWhereClause(string commandText, string condition)
		{
			return commandText + " WHERE " + condition;
		}

		/// <summary>
		/// Places the field at the mapped column index and returns provider-specific values when
		/// returnProviderSpecificTypesInternal is set.
		/// </summary>
		protected override void GetField(object[] values, int index, IDataReader source, int ordinal)
		{
			SQLiteDataReader dataReader = (SQLiteDataReader)source;
			object value;
			if (this.returnProviderSpecificTypesInternal)
				value = dataReader.GetProviderSpecificValue(ordinal);
			else value = dataReader.GetValue(ordinal);
			values[index] = value;
		}

		/// <summary>
		/// One slot per reader field; the value goes to the column index readerMappings gives for
		/// that ordinal.
		/// </summary>
		protected override object[] ReadValues()
		{
			object[] values = new object[this.reader.FieldCount];
			int fieldCount = this.reader.FieldCount;
			for (int ordinal = 0; ordinal < fieldCount; ordinal++)
			{
				object mapping = this.readerMappings[ordinal];
				int index = -1;
				if (mapping != null)
				{
					index = (int)mapping;
				}
				if (index >= 0)
				{
					this.GetField(values, index, this.reader, ordinal);
				}
			}
			return values;
		}

		protected override void OnRowInserted(DataRow row)
		{
		}

		protected override void OnRowChanging(DataRow row)
		{
		}

		public override DataTable Clone()
		{
			return (SQLiteDataTable)base.Clone();
		}

		protected override PropertyDescriptorCollection FilterProperties(PropertyDescriptor[] properties)
		{
			if (properties == null || properties.Length == 0 || base.Columns.IndexOf(properties[0].Name) < 0)
			{
				return base.GetProperties(properties);
			}
			PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
			DataRow dataRow = null;
			for (int i = 0; i < base.Rows.Count; i++)
			{
				DataRow dataRow2 = base.Rows[i];
				if (dataRow2.RowState != DataRowState.Deleted)
				{
					dataRow = dataRow2;
					break;
				}
			}
			if (dataRow == null)
			{
				return propertyDescriptorCollection;
			}
			propertyDescriptorCollection.Clear();
			return propertyDescriptorCollection;
		}

		protected override object ReadPropertyValue(object component, Type propertyType, IEditableObject editableObject, PropertyDescriptor property)
		{
			return base.GetPropertyValue(component, propertyType, editableObject, property);
		}

		protected override Type MapType(Type type)
		{
			return type;
		}

		protected override void PrepareNewRow(DataRow row)
		{
			base.InitNewRow(row);
		}

		protected override void RunCommand()
		{
			global::Helpers.SupportHelper.Notify(2);
			base.ExecuteCommand();
		}

		/// <summary>
		/// Reads one page through ExecutePageReader(startRecord, maxRecords). A closed connection
		/// is opened here and CloseConnection replaces ExecuteCommBehavior, so closing the reader
		/// closes it again; an already open connection stays open.
		/// </summary>
		protected override int ExecuteDbCommand(DbCommand command, int startRecord, int maxRecords)
		{
			CommandBehavior commandBehavior = this.ExecuteCommBehavior;
			if (command.Connection != null && command.Connection.State == ConnectionState.Closed)
			{
				command.Connection.Open();
				commandBehavior = CommandBehavior.CloseConnection;
			}
			SQLiteDataReader dataReader = ((SQLiteDbCommand)command).ExecutePageReader(commandBehavior, startRecord, maxRecords);
			int result;
			try
			{
				result = ((SQLiteDataAdapter)this.GetDataAdapter()).FillTable(this, dataReader);
			}
			finally
			{
				// Runs even if FillTable throws, so a connection opened above is released.
				dataReader.Close();
			}
			return result;
		}

		protected override void AddProperty(PropertyDescriptorCollection properties, DataColumn column)
		{
			base.AddPropertyDescriptor(properties, column);
		}

		/// <summary>
		/// Creates the adapter on first use before returning it.
		/// </summary>
		internal Devart.Common.DbDataAdapter GetDataAdapter()
		{
			base.CheckDataAdapterCreated();
			return this.dataAdapter;
		}

		/// <summary>
		/// Designer reset hook found by name; it empties both names and removes all column
		/// mappings.
		/// </summary>
		private void ResetTableMapping()
		{
			this.CurrentTableMapping.DataSetTable = "";
			this.CurrentTableMapping.SourceTable = "";
			this.CurrentTableMapping.ColumnMappings.Clear();
		}

		public SQLiteConnection SQLiteConnection
		{
			get
			{
				return (SQLiteConnection)base.Connection;
			}
			set
			{
				base.Connection = value;
			}
		}

		/// <summary>
		/// Typed views of the base commands; the getters throw InvalidCastException when the base
		/// holds a command of another type.
		/// </summary>
		public SQLiteDbCommand SelectQueryCommand
		{
			get
			{
				return (SQLiteDbCommand)base.SelectCommand;
			}
			set
			{
				base.SelectCommand = value;
			}
		}

		public SQLiteDbCommand InsertQueryCommand
		{
			get
			{
				return (SQLiteDbCommand)base.InsertCommand;
			}
			set
			{
				base.InsertCommand = value;
			}
		}

		public SQLiteDbCommand UpdateQueryCommand
		{
			get
			{
				return (SQLiteDbCommand)base.UpdateCommand;
			}
			set
			{
				base.UpdateCommand = value;
			}
		}

		public SQLiteDbCommand DeleteQueryCommand
		{
			get
			{
				return (SQLiteDbCommand)base.DeleteCommand;
			}
			set
			{
				base.DeleteCommand = value;
			}
		}

		public DataTableMapping CurrentTableMapping
		{
			get
			{
				return base.TableMapping;
			}
		}

		/// <summary>
		/// Adds to the row-updating handlers called by OnAdapterRowUpdating. Adding null changes
		/// nothing, and a handler added twice runs twice.
		/// </summary>
		public void AddFillErrorHandler(SQLiteRowUpdatingEventHandler handler)
		{
			this.rowUpdatingHandler = (SQLiteRowUpdatingEventHandler)Delegate.Combine(this.rowUpdatingHandler, handler);
		}

		/// <summary>
		/// Removing a handler that was never added leaves the list unchanged.
		/// </summary>
		public void RemoveFillErrorHandler(SQLiteRowUpdatingEventHandler handler)
		{
			this.rowUpdatingHandler = (SQLiteRowUpdatingEventHandler)Delegate.Remove(this.rowUpdatingHandler, handler);
		}

		public void AddRowUpdatedHandler(SQLiteRowUpdatedEventHandler handler)
		{
			this.rowUpdatedHandler = (SQLiteRowUpdatedEventHandler)Delegate.Combine(this.rowUpdatedHandler, handler);
		}

		public void RemoveRowUpdatedHandler(SQLiteRowUpdatedEventHandler handler)
		{
			this.rowUpdatedHandler = (SQLiteRowUpdatedEventHandler)Delegate.Remove(this.rowUpdatedHandler, handler);
		}

		internal bool ComplexFieldsEnabled
		{
			set
			{
				this.hasComplexFields = value;
			}
		}

		/// <summary>
		/// Returns the live map, not a copy; each ApplySchema with a reader replaces it.
		/// </summary>
		internal Hashtable ReaderColumnMap
		{
			get
			{
				return this.readerMappings;
			}
		}

		public string UpdatingTableName
		{
			get
			{
				return base.UpdatingTable;
			}
			set
			{
				base.UpdatingTable = value;
			}
		}

		public string UpdatingKeyColumns
		{
			get
			{
				return base.UpdatingKeyFields;
			}
			set
			{
				base.UpdatingKeyFields = value;
			}
		}

		public string UpdatingColumnList
		{
			get
			{
				return base.UpdatingFields;
			}
			set
			{
				base.UpdatingFields = value;
			}
		}

		public string RefreshingColumnList
		{
			get
			{
				return base.RefreshingFields;
			}
			set
			{
				base.RefreshingFields = value;
			}
		}
	}
}
