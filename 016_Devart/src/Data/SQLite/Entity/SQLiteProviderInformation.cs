/*
 * Reports a fixed provider name and version string to the base provider information, which also
 * receives the connection settings.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteProviderInformation : ProviderInformation
  {
    internal SQLiteProviderInformation(SQLiteConnectionSettings settings)
      : base(settings)
    {
    }

    protected override string ProviderName
    {
      get { return "SQLite"; }
    }

    protected override string ProviderVersion
    {
      get { return "6.3.10"; }
    }
  }
}
