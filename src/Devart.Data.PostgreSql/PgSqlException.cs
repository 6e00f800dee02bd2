using System.Data.Common;

namespace Devart.Data.PostgreSql
{
    // An error the server reports; Code is its SQLSTATE.
    public class PgSqlException : DbException
    {
        public PgSqlException(string message, string code) : base(message)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
