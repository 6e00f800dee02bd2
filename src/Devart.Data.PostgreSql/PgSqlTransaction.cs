using System.Data;

namespace Devart.Data.PostgreSql
{
    public partial class PgSqlTransaction
    {
        // The connection, the isolation level, and whether BEGIN has run and no COMMIT/ROLLBACK yet.
        private PgSqlConnection connection;
        private IsolationLevel isolationLevel;
        private bool isActive;
    }
}
