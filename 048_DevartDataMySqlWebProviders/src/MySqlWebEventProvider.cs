using System.Data.Common;
using Devart.Common.Web;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  /// <summary>
  /// Provides access to the Health Monitoring database used with the MySQL data source.
  /// </summary>
  public class MySqlWebEventProvider : DbWebEventProvider
  {
    #region Protected Methods

    /// <summary>
    /// Creates a new <see cref="MySqlConnection"/> without opening it.
    /// </summary>
    /// <returns>A new <b>MySqlConnection</b>.</returns>
    protected override DbConnection CreateConnection()
    {
      return new MySqlConnection();
    }

    /// <summary>
    /// Details is typed as Text so long event details are not truncated by a shorter string type.
    /// </summary>
    protected override void InitializeParams(DbCommand command)
    {
      ((MySqlParameter)command.Parameters["Details"]).MySqlType = MySqlType.Text;
    }

    /// <summary>
    /// int.MaxValue means details are effectively never shortened before being stored.
    /// </summary>
    protected override int MaxDetailsLength
    {
      get { return int.MaxValue; }
    }
    #endregion

  }
}
