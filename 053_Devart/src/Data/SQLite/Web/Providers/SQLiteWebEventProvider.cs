using System.Data.Common;
using System.Web.Configuration;
using System.Web.Management;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// A web event provider that stores web events in a SQLite database.
  /// SQLiteWebEventProvider can be used for system logging, management, and troubleshooting issues 
  /// either on the individual site or an entire farm of ASP.NET servers. 
  ///</summary>
  public class SQLiteWebEventProvider : DbWebEventProvider
  {
    ///<remarks/>
    protected override DbConnection CreateConnection()
    {
      return new SQLiteConnection();
    }

    ///<remarks/>
    protected override void InitializeParams(DbCommand command)
    {
      ((SQLiteParameter)command.Parameters["Details"]).SQLiteType = SQLiteType.Text;
    }

    ///<remarks/>
    protected override int MaxDetailsLength
    {
      // No practical upper limit applies, so any non-negative maxEventDetailsLength is accepted.
      get { return int.MaxValue; }
    }
  }
}
