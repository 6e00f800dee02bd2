// Own code: the data-table base members SQLiteDataTable calls, written from it: a table fills itself through a
// data adapter over its select command (ExecuteCommand), its command builder makes the insert, update and delete
// commands from the updating settings, and its rows are offered to bound controls through property descriptors.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
	internal abstract partial class DbDataTable
	{
		protected DbDataAdapter dataAdapter;
		protected DbCommand currenSelectCommand;
		protected DbCommandBuilder commandBuilder;
		// The reader a fill reads, its ordinal-to-column map, and how values are read.
		protected IDataReader reader;
		protected Hashtable readerMappings;
		protected bool returnProviderSpecificTypesInternal;
		protected bool hasComplexFields;
		private object owner;
		private DbCommand insertCommand;
		private DbCommand updateCommand;
		private DbCommand deleteCommand;
		private string updatingTable;
		private string updatingKeyFields;
		private string updatingFields;
		private string refreshingFields;

		public DbConnection Connection { get; set; }
		public MissingSchemaAction MissingSchemaAction { get; set; } = MissingSchemaAction.Add;
		public RefreshRowMode RefreshMode { get; set; }
		protected CommandBehavior ExecuteCommBehavior { get; set; } = CommandBehavior.Default;

		public bool ReturnProviderSpecificTypes
		{
			get { return returnProviderSpecificTypesInternal; }
			set { returnProviderSpecificTypesInternal = value; }
		}

		public DbCommand SelectCommand
		{
			get { return currenSelectCommand; }
			set
			{
				currenSelectCommand = value;
				if (dataAdapter != null)
					dataAdapter.SelectCommand = value;
			}
		}

		public DbCommand InsertCommand
		{
			get { return insertCommand; }
			set { insertCommand = value; CreateDataAdapterCommands(); }
		}

		public DbCommand UpdateCommand
		{
			get { return updateCommand; }
			set { updateCommand = value; CreateDataAdapterCommands(); }
		}

		public DbCommand DeleteCommand
		{
			get { return deleteCommand; }
			set { deleteCommand = value; CreateDataAdapterCommands(); }
		}

		// The mapping of the adapter's "Table" to this table.
		protected DataTableMapping TableMapping
		{
			get
			{
				CheckDataAdapterCreated();
				return dataAdapter.TableMappings.Contains("Table") ? dataAdapter.TableMappings["Table"] : dataAdapter.TableMappings.Add("Table", TableName);
			}
		}

		public string UpdatingTable
		{
			get { return updatingTable; }
			set { updatingTable = value; ApplyBuilderSettings(); }
		}

		public string UpdatingKeyFields
		{
			get { return updatingKeyFields; }
			set { updatingKeyFields = value; ApplyBuilderSettings(); }
		}

		public string UpdatingFields
		{
			get { return updatingFields; }
			set { updatingFields = value; ApplyBuilderSettings(); }
		}

		public string RefreshingFields
		{
			get { return refreshingFields; }
			set { refreshingFields = value; ApplyBuilderSettings(); }
		}

		// After the subclass has made the adapter and its builder: the mapping, the commands and the builder's
		// settings of the table.
		protected void CreateDataAdapter()
		{
			if (!dataAdapter.TableMappings.Contains("Table"))
				dataAdapter.TableMappings.Add("Table", TableName);
			CreateDataAdapterCommands();
			ApplyBuilderSettings();
		}

		private void CreateDataAdapterCommands()
		{
			if (dataAdapter == null)
				return;
			dataAdapter.InsertCommand = insertCommand;
			dataAdapter.UpdateCommand = updateCommand;
			dataAdapter.DeleteCommand = deleteCommand;
		}

		private void ApplyBuilderSettings()
		{
			if (commandBuilder == null)
				return;
			commandBuilder.RefreshMode = RefreshMode;
			if (updatingTable != null)
				commandBuilder.UpdatingTable = updatingTable;
			if (updatingKeyFields != null)
				commandBuilder.KeyFields = updatingKeyFields;
			if (updatingFields != null)
				commandBuilder.UpdatingFields = updatingFields;
			if (refreshingFields != null)
				commandBuilder.RefreshingFields = refreshingFields;
		}

		protected void CheckDataAdapterCreated()
		{
			if (dataAdapter == null)
				InitializeAdapter();
		}

		protected void SetOwnerReal(object value)
		{
			owner = value;
		}

		// The schema of the reader being read.
		protected DataTable GetSchemaTable()
		{
			return reader == null ? null : reader.GetSchemaTable();
		}

		protected void SetPrimaryKey(DataColumn[] columns)
		{
			PrimaryKey = columns;
		}

		// Fills the table from its select command.
		protected void ExecuteCommand()
		{
			CheckDataAdapterCreated();
			if (currenSelectCommand == null)
				throw new InvalidOperationException(ResourceStrings.GetString("SelectCommandNotSet"));
			if (currenSelectCommand.Connection == null)
				currenSelectCommand.Connection = Connection;
			ExecuteDbCommand(currenSelectCommand, 0, -1);
		}

		// A new row: DataTable.NewRow has given its columns their default values already.
		protected void InitNewRow(DataRow row)
		{
		}

		// The properties of the table's rows (those of its default view).
		protected PropertyDescriptorCollection GetProperties(PropertyDescriptor[] listAccessors)
		{
			return ((ITypedList)DefaultView).GetItemProperties(listAccessors);
		}

		protected object GetPropertyValue(object component, Type propertyType, IEditableObject editableObject, PropertyDescriptor property)
		{
			return property.GetValue(component);
		}

		protected void AddPropertyDescriptor(PropertyDescriptorCollection properties, DataColumn column)
		{
			PropertyDescriptor descriptor = ((ITypedList)DefaultView).GetItemProperties(null)[column.ColumnName];
			if (descriptor != null)
				properties.Add(descriptor);
		}
	}
}

namespace Devart.Data.SQLite
{
	internal static class ProviderSchemaColumnNames
	{
		internal const string IsReadOnly = "IsReadOnly";
	}
}
