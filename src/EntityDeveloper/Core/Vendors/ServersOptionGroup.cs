using Devart.Shell.Utils;

namespace EntityDeveloper
{
  // The "ServersOptions" option group: each server's type mapping options, which the server infos
  // read through GetServerOptions.
  public class ServersOptionGroup : SimpleOptionGroup
  {
    public ServersOptionGroup()
    {
      AddOption(Options.EntityDeveloperOptions.SQLiteOptions, new SQLiteServerOptions());
      // The part's PgSqlServerOptions and MySqlServerOptions fill its stock rules only on Reset.
      PgSqlServerOptions pgSql = new PgSqlServerOptions();
      pgSql.Reset();
      AddOption(Options.EntityDeveloperOptions.PgSqlOptions, pgSql);
      MySqlServerOptions mySql = new MySqlServerOptions();
      mySql.Reset();
      AddOption(Options.EntityDeveloperOptions.MySqlOptions, mySql);
    }
  }
}
