/*
 * Creates a SalesforceConnection for any connection string; Default is the shared instance that
 * the services configuration registers as the default connection factory.
 */
using System.Data.Common;
using System.Data.Entity.Infrastructure;

namespace Devart.Data.Salesforce.Entity
{
  public class SalesforceConnectionFactory : IDbConnectionFactory
  {
    internal static SalesforceConnectionFactory Default = new SalesforceConnectionFactory();

    public DbConnection CreateConnection(string connectionString)
    {
      return new SalesforceConnection(connectionString);
    }
  }
}
