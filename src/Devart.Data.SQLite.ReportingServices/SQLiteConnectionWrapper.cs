using Devart.Data.ReportingServices;

namespace Devart.Data.SQLite.ReportingServices
{
  // The SQLite data extension a report server loads by type name: its commands run on the SQLite provider.
  public class SQLiteConnectionWrapper : DbConnectionWrapper
  {
    public SQLiteConnectionWrapper() : base(new SQLiteConnection())
    {
    }

    public override string LocalizedName
    {
      get { return "SQLite"; }
    }
  }
}
