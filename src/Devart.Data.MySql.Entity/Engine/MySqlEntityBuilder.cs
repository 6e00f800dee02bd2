// Own code: the MySQL connection action of MySqlActionFactory (005).
namespace Devart.Data.MySql.Entity
{
    internal class MySqlEntityBuilder : Devart.Common.Entity.ActionFactoryResult
    {
    }
}
