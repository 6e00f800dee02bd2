namespace Devart.SSIS.PostgreSql
{
  // The other half of 030's PostgreSqlConnectionManager: its prefix, icon and the SQLSTATEs it retries on.
  internal partial class PostgreSqlConnectionManager
  {
    internal const string PREFIX = "PostgreSql";
    internal const string LargeIconResourceName = "Devart.SSIS.PostgreSql.Images.ConnManager.ico";

    // serialization_failure, sqlclient_unable_to_establish_sqlconnection, protocol_violation
    private const string TRANSACTIONCONFLICT = "40001";
    private const string CLIENTCONNECTIONREFUSED = "08001";
    private const string PROTOCOLREADERROR = "08P01";

    internal static readonly PostgreSqlConnectionManager Instance;
  }
}
