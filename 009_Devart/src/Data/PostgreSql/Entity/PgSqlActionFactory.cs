/*
 * Singleton PostgreSQL factory that inherits every DbActionFactory method unchanged and is reached
 * only through Instance.
 */
using Devart.Common.Entity;

namespace Devart.Data.PostgreSql.Entity
{
	internal class PgSqlActionFactory : DbActionFactory
	{
		private PgSqlActionFactory()
		{
		}

		internal static PgSqlActionFactory Instance = new PgSqlActionFactory();
	}
}
