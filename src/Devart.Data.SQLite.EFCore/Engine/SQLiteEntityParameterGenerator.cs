using Devart.Common;

namespace Devart.Data.SQLite.Entity
{
  // Sets up a command parameter for the column type it is bound to.
  internal class SQLiteEntityParameterGenerator
  {
    public static readonly SQLiteEntityParameterGenerator Instance = new SQLiteEntityParameterGenerator();

    public void ProcessParameter(DbParameterBase parameter, SQLiteTypeMapping mapping)
    {
      if (mapping.DbType.HasValue)
        parameter.DbType = mapping.DbType.Value;
      if (mapping.Size.HasValue)
        parameter.Size = mapping.Size.Value;
    }
  }
}
