/*
 * SQL builder the provider creates for SQL Server; it adds nothing to the base SqlBuilder.
 */
using Devart.Data.Linq;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Mapping;
using Devart.Data.Utils;

namespace Devart.Data.SqlServer.Linq.Engine
{
	sealed class SqlSqlBuilder : SqlBuilder
	{
		public SqlSqlBuilder()
		{}
    }
}
