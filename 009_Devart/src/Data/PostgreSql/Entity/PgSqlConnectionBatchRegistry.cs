/*
 * PostgreSQL registry whose shared Instance creates a PgSqlBatchController, with itself as the
 * manager, for each new connection.
 */
namespace Devart.Data.PostgreSql.Entity
{
	using Common.Entity;

	internal class PgSqlConnectionBatchRegistry : ConnectionBatchRegistry
	{
		internal static PgSqlConnectionBatchRegistry Instance = new PgSqlConnectionBatchRegistry();
		protected override BatchController CreateBatchController()
		{
			return new PgSqlBatchController(this);
		}

		public PgSqlConnectionBatchRegistry()
		{
		}
	}
}
