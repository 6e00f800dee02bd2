using System;
using System.Data;
using System.Data.SqlClient;
using Devart.Data.Linq;
using Devart.Data.Linq.Mapping;
using Devart.Data.SqlServer.Linq.Provider;
using Xunit;

namespace Backend.Tests.Providers
{
  // The LinqConnect provider for SQL Server (part 021). Its licence check runs when a data context initializes the
  // provider, before any query is translated; no licence is installed here, so the provider refuses the context.
  [Collection("Program")]
  public class SqlServerLinqTests
  {
    [Provider(typeof(SqlDataProvider))]
    private class ShopContext : DataContext
    {
      public ShopContext(IDbConnection connection) : base(connection) { }
    }

    [Fact]
    public void ProviderRefusesContextWithoutLicence()
    {
      var connection = new SqlConnection("Data Source=127.0.0.1;Initial Catalog=Shop;Integrated Security=false;User ID=sa");
      Exception refusal = Assert.Throws<Exception>(() => new ShopContext(connection));
      Assert.Contains("SqlDataProvider.Initialize", refusal.StackTrace);
    }
  }
}
