// Own code: the base of a provider's bulk loader (SalesforceLoader derives from it), its columns and their
// collection, written from SalesforceLoader and SalesforceLoaderColumnCollection.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;

namespace Devart.Common
{
	// A column of the loaded table.
	public abstract class DbLoaderColumn
	{
		private string name;

		protected DbLoaderColumn(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}

	// The loader's columns in order, found by index or by name.
	public class DbLoaderColumnCollection : CollectionBase
	{
		public DbLoaderColumn this[int index]
		{
			get { return (DbLoaderColumn)List[index]; }
			set { List[index] = value; }
		}

		public DbLoaderColumn this[string name]
		{
			get { return this[IndexOf(name)]; }
			set { this[IndexOf(name)] = value; }
		}

		public int Add(DbLoaderColumn column)
		{
			return List.Add(column);
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
				if (string.Equals(this[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new ArgumentException(string.Format("Column '{0}' is not found.", name));
		}
	}

	// Sends rows to a table of the connection's database: Open, SetValue per column, NextRow per row, Close.
	public abstract class DbLoader : Component
	{
		private DbLoaderColumnCollection columns;
		private DbConnection connection;
		private string tableName;
		protected int loaderBufferSize;
		protected bool isOpened;

		public DbLoaderColumnCollection Columns
		{
			get { return columns ?? (columns = InitColumns()); }
		}

		public DbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public int BufferSize
		{
			get { return loaderBufferSize; }
			set { loaderBufferSize = value; }
		}

		public abstract void Open();

		public void Close()
		{
			Close(true);
		}

		public abstract void Close(bool sendData);

		public abstract void NextRow();

		public abstract void SetValue(int i, object value);

		public void SetValue(string name, object value)
		{
			SetValue(Columns.IndexOf(QuoteIfNeed(name)), value);
		}

		public abstract void CreateColumns();

		protected abstract DbLoaderColumnCollection InitColumns();

		protected abstract DbLoaderColumn CreateColumn(string name, Type type);

		protected virtual string QuoteIfNeed(string name)
		{
			return name;
		}

		protected virtual string UnQuote(string name)
		{
			return name;
		}

		protected void CheckTableName()
		{
			if (string.IsNullOrEmpty(tableName))
				throw new InvalidOperationException("TableName must be set.");
		}

		protected void CheckConnection()
		{
			if (connection == null || connection.State != System.Data.ConnectionState.Open)
				throw new InvalidOperationException("Connection must be opened.");
		}

		protected void CheckOpen()
		{
			if (!isOpened)
				throw new InvalidOperationException("The loader is not open.");
		}
	}
}
