extern alias salesforce;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using salesforce::Devart.Data.Salesforce;
using Devart.Data.Salesforce.Entity;
using Xunit;

namespace Backend.Tests.Entity
{
    public class SalesforceEfAccount
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int NumberOfEmployees { get; set; }
    }

    // The EF6 Salesforce provider (part 061). No licence is installed: a DbContext's first use clones its connection
    // through the provider factory, which refuses; the model is built and the query translated behind it, on an
    // object context over the connection as given (never opened: only the command text is generated).
    [Collection("Program")]
    public class SalesforceEntityTests
    {
        [Fact]
        public void Ef6LinqQueryBecomesSalesforceSql()
        {
            DbConfiguration.SetConfiguration(new SalesforceEntityProviderServicesConfiguration());
            DbModelBuilder builder = new DbModelBuilder();
            builder.Entity<SalesforceEfAccount>().ToTable("Account");
            string name = "Acme";
            using (SalesforceConnection connection = new SalesforceConnection("Host=login.example.test;User Id=u;Password=p"))
            using (ObjectContext context = builder.Build(connection).Compile().CreateObjectContext<ObjectContext>(connection))
            {
                IQueryable query = context.CreateObjectSet<SalesforceEfAccount>()
                    .Where(a => a.Name == name && a.NumberOfEmployees > 10).OrderBy(a => a.Name).Select(a => new { a.Id, a.Name });
                // EF6 keeps NumberOfEmployees (an int never null) as the row's type marker.
                Assert.Equal("SELECT Project1.NumberOfEmployees AS NumberOfEmployees, Project1.Id AS Id, Project1.Name AS Name FROM "
                    + "(SELECT Extent1.Id AS Id, Extent1.Name AS Name, Extent1.NumberOfEmployees AS NumberOfEmployees FROM Account AS Extent1 "
                    + "WHERE (Extent1.Name = :p__linq__0) AND (Extent1.NumberOfEmployees > 10)) AS Project1 ORDER BY Project1.Name ASC",
                    ((ObjectQuery)query).ToTraceString());
            }
        }
    }
}
