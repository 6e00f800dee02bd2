// Own code: a statement on the local cache (TempTableCommand derives from it) and the contract the operations hold
// it by, written from TempTableCommand and the operations that use it.
using System;
using System.Data.Common;

namespace Devart.Data.Salesforce
{
	// A statement on the cache, shared by the operation that made it and the result sets reading from it; the
	// callers spell the calls in several ways (AddRef: Initialize, Container; Prepare: PrepareStatement;
	// Execute: ExecuteStatement; CreateTemporaryTable: CreateTable; FillTemporaryTable: FillTable).
	internal interface ITempTableHost : IDisposable
	{
		void AddRef();
		void Initialize();
		void Container();
		void Prepare(object statement, ParameterInfo[] parameters);
		void PrepareStatement(object statement, ParameterInfo[] parameters);
		IResultSet Execute(object[] parameterValues);
		IResultSet ExecuteStatement(object[] parameterValues);
		string CreateTemporaryTable(FieldInfoCollection fields);
		void FillTemporaryTable(string tableName, IResultSet resultSet);
		string CreateTable(FieldInfoCollection fields);
		void FillTable(string tableName, IResultSet resultSet);
		IResultSet ExecuteWithRequiredFields(object[] parameterValues, FieldInfoCollection requiredFields);
		IResultSet Execute(object[] parameterValues, FieldInfoCollection requiredFields);
	}

	// The connection to the cache database a statement runs on: ExecuteCommand(sql, args) runs a statement,
	// CopyResultSetToTable(table, rows) copies a result set into a table, CreateCommand() makes a command on it.
	internal interface CacheTransaction : IDisposable
	{
		void ExecuteCommand(string commandText, object[] args);
		void CopyResultSetToTable(string tableName, IResultSet resultSet);
		DbCommand CreateCommand();
	}

	// Counts its holders: each AddRef is matched by a Dispose, and the last Dispose releases the statement and the
	// cache connection it runs on.
	internal abstract class CommandBase
	{
		private CacheTransaction transaction;
		private int references;

		protected CommandBase(CacheTransaction transaction)
		{
			this.transaction = transaction;
		}

		public abstract void Prepare(object statement, ParameterInfo[] parameters);

		public abstract IResultSet Execute(object[] parameterValues);

		public void AddRef()
		{
			ThrowIfDisposed();
			references++;
		}

		public void Initialize()
		{
			AddRef();
		}

		public void Container()
		{
			AddRef();
		}

		public void PrepareStatement(object statement, ParameterInfo[] parameters)
		{
			Prepare(statement, parameters);
		}

		public IResultSet ExecuteStatement(object[] parameterValues)
		{
			return Execute(parameterValues);
		}

		public IResultSet Execute(object[] parameterValues, FieldInfoCollection requiredFields)
		{
			return ((ITempTableHost)this).ExecuteWithRequiredFields(parameterValues, requiredFields);
		}

		public string CreateTable(FieldInfoCollection fields)
		{
			return ((ITempTableHost)this).CreateTemporaryTable(fields);
		}

		public void FillTable(string tableName, IResultSet resultSet)
		{
			((ITempTableHost)this).FillTemporaryTable(tableName, resultSet);
		}

		public void Dispose()
		{
			if (transaction == null)
				return;
			if (--references <= 0)
				ReleaseResources();
		}

		protected virtual void ReleaseResources()
		{
			transaction.Dispose();
			transaction = null;
		}

		// Throws once the statement is released.
		protected void ThrowIfDisposed()
		{
			if (transaction == null)
				throw new ObjectDisposedException(GetType().Name);
		}

		protected CacheTransaction GetTransaction()
		{
			return transaction;
		}

		// Adds one parameter per entry, in order, named and typed as the entry says.
		protected static void AddParameters(DbCommand command, ParameterInfo[] parameters)
		{
			foreach (ParameterInfo info in parameters)
			{
				DbParameter parameter = command.CreateParameter();
				parameter.ParameterName = info.Name;
				parameter.DbType = info.Type;
				command.Parameters.Add(parameter);
			}
		}
	}
}
