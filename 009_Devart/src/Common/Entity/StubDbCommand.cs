/*
 * Placeholder command handed back for commands queued in a batch. It executes nothing, reports one
 * affected row per call and ignores PrepareCommand. The static constructor creates the single
 * Instance. Clone copies the command text and a clone of each parameter, and each parameter must
 * implement ICloneable. Connection and transaction are not copied.
 */
namespace Devart.Common.Entity
{
	using System;
	using System.Data.Common;

	internal class StubDbCommand : DbCommandBase, ICloneable
	{
		private EntityParameterCollection parameters;
		private static StubDbCommand instance;
		private DbConnection connection;
		private DbTransaction transaction;

		public StubDbCommand()
		{
			this.parameters = new EntityParameterCollection();
		}

		static StubDbCommand()
		{
			StubDbCommand.Instance = new StubDbCommand();
		}

		internal static StubDbCommand Instance
		{
			get
			{
				return StubDbCommand.instance;
			}
			private set
			{
				StubDbCommand.instance = value;
			}
		}

		public new EntityParameterCollection Parameters
		{
			get
			{
				return this.parameters;
			}
		}

		/// <summary>
		/// This is the same collection as Parameters, so both views stay in sync.
		/// </summary>
		protected override DbParameterCollection DbParameterCollection
		{
			get
			{
				return this.parameters;
			}
		}

		public override int ExecuteAndCountRows()
		{
			return 1;
		}

		public override void PrepareCommand()
		{
		}

		protected override DbConnection DbConnection { get { return this.connection; } set { this.connection = value; } }
		protected override DbTransaction DbTransaction { get { return this.transaction; } set { this.transaction = value; } }

		public object Clone()
		{
			StubDbCommand clone = new StubDbCommand();
			clone.CommandText = this.CommandText;
			foreach (DbParameter parameter in this.Parameters)
			{
				clone.Parameters.Add(((ICloneable)parameter).Clone());
			}
			return clone;
		}
	}
}
