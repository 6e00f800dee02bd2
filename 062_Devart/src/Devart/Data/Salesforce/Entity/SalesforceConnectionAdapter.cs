/*
 * Entity Framework connection wrapper around a SalesforceConnection, created from a connection
 * string or adopted from a caller, and exposed through ISalesforceConnectionAdapter for
 * GetSalesforceConnection.
 */
using Devart.Common.Entity;
using System;
using System.Data.Common;
using System.Transactions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.Salesforce.Entity
{
    internal class SalesforceConnectionAdapter : DbConnectionWrapper, ISalesforceConnectionAdapter
    {
        public SalesforceConnectionAdapter(string connectionString)
            : base(connectionString)
        {
        }

		public SalesforceConnectionAdapter(DbConnection connection)
			: base(connection)
		{
		}

		protected override DbConnection CreateInnerConnection()
		{
			return new SalesforceConnection();
		}

		#region DbConnectionWrapper overloads
		protected override DbCommand CreateDbCommand()
		{
			// Commands are built directly as SalesforceDbCommand bound to the inner connection, so
			// WrapCommand is not reached from here; the cast throws if the inner connection is not
			// a SalesforceConnection.
			return new SalesforceDbCommand() { Connection = (SalesforceConnection)GetInnerConnection() };
		}

		protected override DbCommandWrapper WrapCommand(Devart.Common.DbCommandBase command)
		{
			throw new NotSupportedException();
		}
		#endregion

		SalesforceConnection ISalesforceConnectionAdapter.Connection
		{
			get 
			{
				return (SalesforceConnection)GetInnerConnection();
			}
		}
	}
}
