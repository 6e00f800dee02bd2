using System.Data;

namespace Devart.Data.PostgreSql
{
    // A PostgreSQL connection as its users hold it.
    public interface IPgSqlConnection : IDbConnection
    {
    }
}
