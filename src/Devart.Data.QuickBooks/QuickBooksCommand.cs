// Own code: the QuickBooks command (its class is missing from 057; written from its callers after the Sugar
// command of 066): SQL over the QuickBooks Online entities, run by the shared cloud layer.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.QuickBooks
{
	[DesignTimeVisible(true)]
	[ToolboxItem(true)]
	[Designer("Devart.Data.QuickBooks.Design.QuickBooksCommandDesigner, Devart.Data.QuickBooks.Design")]
	public class QuickBooksCommand : SqlShimCommand
	{
		private QuickBooksParameterCollection parameters;

		public QuickBooksCommand()
		{
		}

		public QuickBooksCommand(string commandText)
			: this()
		{
			CommandText = commandText;
		}

		public QuickBooksCommand(string commandText, QuickBooksConnection connection)
			: this(commandText)
		{
			Connection = connection;
		}

		[Category("Behavior")]
		[Editor("Devart.Data.QuickBooks.Design.QuickBooksConnectionEditor, Devart.Data.QuickBooks.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public new QuickBooksConnection Connection
		{
			get { return (QuickBooksConnection)DbConnection; }
			set
			{
				// Only a different connection raises PropertyChanging. Assigning the same one
				// changes nothing.
				if (DbConnection != value)
				{
					PropertyChanging();
					DbConnection = value;
				}
			}
		}

		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new QuickBooksParameterCollection Parameters
		{
			get
			{
				// Created lazily. ClearParameters sets the field back to null, so the next read
				// gives a new, empty collection.
				if (parameters == null)
					parameters = new QuickBooksParameterCollection(this);
				return parameters;
			}
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return Parameters; }
		}

		public new QuickBooksParameter CreateParameter()
		{
			return new QuickBooksParameter();
		}

		protected override DbParameter CreateDbParameter()
		{
			return CreateParameter();
		}

		protected override void ClearParameters()
		{
			parameters = null;
		}

		public new QuickBooksCommand Clone()
		{
			return (QuickBooksCommand)base.Clone();
		}

		protected override SqlShimCommand InternalClone()
		{
			// Each parameter is cloned, so the copy shares no parameter objects with this command.
			// This is skipped when the collection was never created.
			QuickBooksCommand clone = (QuickBooksCommand)base.InternalClone();
			if (parameters != null)
				foreach (QuickBooksParameter parameter in parameters)
					clone.Parameters.Add((QuickBooksParameter)parameter.Clone());
			return clone;
		}

		public new QuickBooksDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public new QuickBooksDataReader ExecuteReader(CommandBehavior behavior)
		{
			return (QuickBooksDataReader)base.ExecuteReader(behavior);
		}

		internal override SqlShimDataReader CreateReader(ShimDataReader reader, CommandBehavior behavior)
		{
			return new QuickBooksDataReader(this, reader, behavior);
		}

		protected override DbException WrapException(Exception ex)
		{
			QuickBooksException qb = ex as QuickBooksException;
			// A QuickBooksException passes through unchanged. Any other exception is wrapped with
			// its message and kept as the inner exception.
			return qb ?? new QuickBooksException(ex.Message, ex);
		}
	}

	// The provider factory the program names by string (Devart.Data.QuickBooks.QuickBooksProviderFactory).
	public sealed class QuickBooksProviderFactory : DbProviderFactory
	{
		/// <summary>
		/// The constructor is private, so Instance is the only factory.
		/// </summary>
		public static readonly QuickBooksProviderFactory Instance = new QuickBooksProviderFactory();

		private QuickBooksProviderFactory()
		{
		}

		public override DbConnection CreateConnection() { return new QuickBooksConnection(); }
		public override DbCommand CreateCommand() { return new QuickBooksCommand(); }
		public override DbParameter CreateParameter() { return new QuickBooksParameter(); }
		public override System.Data.Common.DbDataAdapter CreateDataAdapter() { return new QuickBooksDataAdapter(); }
		public override DbCommandBuilder CreateCommandBuilder() { return new QuickBooksCommandBuilder(); }
		public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder() { return new QuickBooksConnectionStringBuilder(); }
	}

	internal static class QuickBooksInitializer
	{
		// The service takes TLS 1.2 connections only.
		internal static void EnableTls12()
		{
			// The |= adds TLS 1.2 to the protocols already enabled instead of replacing them.
			System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
		}
	}
}
