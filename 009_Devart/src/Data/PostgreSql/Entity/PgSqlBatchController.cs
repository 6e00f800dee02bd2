/*
 * PostgreSQL batch controller whose only addition is creating a PgSqlCommandBatch bound to itself.
 */
namespace Devart.Data.PostgreSql.Entity
{
	using Common.Entity;

	internal class PgSqlBatchController : BatchController
	{
		public PgSqlBatchController(IEntityManager manager)
			: base(manager)
		{
		}

		protected override CommandBatch CreateBatch()
		{
			return new PgSqlCommandBatch(this);
		}
	}
}
