// Own code: the statement that mirrors an insert, update or delete into a cached table (DmlOperation prepares it
// through CacheSession.CreateStatementResult with the statement transformed for the cache, and runs it with the
// values of each row it changed on the service). TempTableCommand reads; this one writes.
using System;
using System.Data.Common;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
	internal sealed class CacheStatementCommand : CommandBase, ITempTableHost
	{
		private DbCommand command;

		internal CacheStatementCommand(CacheTransaction transaction) : base(transaction)
		{
		}

		public override void Prepare(object statement, ParameterInfo[] parameters)
		{
			ThrowIfDisposed();
			SqlDmlStatement dml = statement as SqlDmlStatement;
			if (dml == null)
				throw new InvalidOperationException("Invalid statement.");
			command = GetTransaction().CreateCommand();
			command.CommandText = SqlGenerator.Perform(dml);
			if (parameters != null)
				AddParameters(command, parameters);
			command.Prepare();
		}

		public override IResultSet Execute(object[] parameterValues)
		{
			ThrowIfDisposed();
			if (parameterValues != null)
				for (int i = 0; i < parameterValues.Length; i++)
					command.Parameters[i].Value = parameterValues[i];
			return new EmptyResultSet(command.ExecuteNonQuery());
		}

		public string CreateTemporaryTable(FieldInfoCollection fields)
		{
			throw new InvalidOperationException("A cache statement holds no temporary tables.");
		}

		public void FillTemporaryTable(string tableName, IResultSet resultSet)
		{
			throw new InvalidOperationException("A cache statement holds no temporary tables.");
		}

		public IResultSet ExecuteWithRequiredFields(object[] parameterValues, FieldInfoCollection requiredFields)
		{
			throw new InvalidOperationException("A cache statement returns no rows.");
		}

		protected override void ReleaseResources()
		{
			try
			{
				if (command != null)
				{
					command.Dispose();
					command = null;
				}
			}
			finally
			{
				base.ReleaseResources();
			}
		}
	}
}
