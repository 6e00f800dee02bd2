/*
 * Holds a single connection string. The internal constructor sets nothing, so the value stays null
 * until the setter is called.
 */
namespace Devart.Common.Entity
{
  internal class ConnectionStringOption
  {
    internal ConnectionStringOption()
    {
    }

    public string ConnectionString()
    {
      return this.connectionString;
    }

    public void ConnectionString(string value)
    {
        this.connectionString = value;
    }

    private string connectionString;
  }
}
