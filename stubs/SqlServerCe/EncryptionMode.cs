// Stand-in for the SQL Server Compact data provider (not available here), written from its callers.
namespace System.Data.SqlServerCe
{
  // How a SQL Server Compact database file is encrypted.
  public enum EncryptionMode
  {
    PlatformDefault,
    EngineDefault,
    PPC2003Compatibility
  }
}
