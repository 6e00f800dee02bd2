using Devart.Data.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Engine
{
  // The SQL Server naming of database objects made from a model.
  internal class SqlNamingUtils : IProviderNamingUtils
  {
  }

  // The SQL Server data types of a database made from a model.
  internal class SqlServerDataTypeGenerator : IBaseDataTypeGenerator
  {
  }
}
