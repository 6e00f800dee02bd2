// Own code: the contracts of the statement operations, their result sets and the schema provider, and the field
// list a result set describes, written from their implementations (041's *Operation, *ResultSet, OperationFactory2.cs) and callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
	internal interface IResultSet : IDisposable
	{
		int RecordsAffected { get; }
		FieldInfoCollection FieldsInfo { get; }
		bool HasRows { get; }
		bool Eof { get; }
		bool Read();
		IDataRecord GetDataRecordImpl();
	}

	internal interface IOperation : IDisposable
	{
		IResultSet Execute(object[] values, bool flag = false);
	}

	internal interface IOperationFactory
	{
		IOperation CreateOperation(object statement, bool behaviorFlag, string returningText, bool batchFlag, ParameterInfo[] parameters);
	}

	internal interface IMetaDataProvider
	{
		DataTable GetMetaDataCollections();
		DataTable GetDataSourceInformation(DbConnection dbConnection);
		DataTable GetReservedWords();
		DataTable GetDataTypes();
		DataTable GetRestrictions();
		DataTable GetTables(string[] restrictions);
		DataTable GetColumns(string[] restrictions);
		DataTable GetIndexes(string[] restrictions);
		DataTable GetIndexColumns(string[] restrictions);
		DataTable GetPrimaryKeys(string[] restrictions);
		DataTable GetPrimaryKeyColumns(string[] restrictions);
		DataTable GetUniqueKeys(string[] restrictions);
		DataTable GetUniqueKeyColumns(string[] restrictions);
		DataTable GetForeignKeys(string[] restrictions);
		DataTable GetForeignKeyColumns(string[] restrictions);
	}

	// The columns of a result set in order; Init (spelled b by some callers) closes the list once it is filled.
	internal sealed class FieldInfoCollection
	{
		private readonly List<FieldInfo> items = new List<FieldInfo>();

		internal int Count
		{
			get { return items.Count; }
		}

		internal FieldInfo this[int index]
		{
			get { return items[index]; }
		}

		internal void Add(FieldInfo field)
		{
			items.Add(field);
		}

		public List<FieldInfo>.Enumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		internal FieldInfo Add(string name, string table, string alias, DbType dbType)
		{
			FieldInfo field = new FieldInfo();
			field.Name = name;
			field.Table = table;
			field.Alias = alias;
			field.DbType = dbType;
			items.Add(field);
			return field;
		}

		internal void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		internal void Init()
		{
			items.TrimExcess();
		}
	}
}
