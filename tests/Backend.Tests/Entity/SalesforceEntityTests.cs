extern alias salesforce;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using salesforce::Devart.Data.Salesforce;
using Devart.Data.Expressions;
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

    public class SalesforceEfContact
    {
        public string Id { get; set; }
        public string LastName { get; set; }
        public string AccountId { get; set; }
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
                // Paging keeps the skip's order; a skip or a filter over a limited select runs over that select's rows.
                IQueryable<SalesforceEfAccount> accounts = context.CreateObjectSet<SalesforceEfAccount>();
                Assert.Equal("SELECT Extent1.Id AS Id FROM Account AS Extent1 ORDER BY Extent1.Name ASC LIMIT 2 OFFSET 1", ((ObjectQuery)accounts.OrderBy(a => a.Name).Skip(1).Take(2).Select(a => a.Id)).ToTraceString());
                Assert.Equal("SELECT Limit1.Id AS Id FROM (SELECT Extent1.Id AS Id, Extent1.Name AS Name, Extent1.NumberOfEmployees AS NumberOfEmployees FROM Account AS Extent1 "
                    + "ORDER BY Extent1.Name ASC LIMIT 5) AS Limit1 ORDER BY Limit1.Name ASC LIMIT 9223372036854775807 OFFSET 1", ((ObjectQuery)accounts.OrderBy(a => a.Name).Take(5).Skip(1).Select(a => a.Id)).ToTraceString());
                Assert.Equal("SELECT Limit1.Id AS Id FROM (SELECT Id AS Id, Name AS Name, NumberOfEmployees AS NumberOfEmployees FROM Account LIMIT 5) AS Limit1 "
                    + "WHERE Limit1.NumberOfEmployees > 10", ((ObjectQuery)accounts.Take(5).Where(a => a.NumberOfEmployees > 10).Select(a => a.Id)).ToTraceString());
            }
        }

        // Against the replacement server, over a connection opened behind the licence check (OpenInternal).
        [Fact]
        public void Ef6InsertsQueriesUpdatesAndDeletes()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            DbConfiguration.SetConfiguration(new SalesforceEntityProviderServicesConfiguration());
            DbModelBuilder builder = new DbModelBuilder();
            builder.Entity<SalesforceEfAccount>().ToTable("Account").Property(a => a.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            using (var server = new SalesforceServer.Server(port, "admin", "secret"))
            using (SalesforceConnection connection = new SalesforceConnection("Host=" + server.Url + ";User Id=admin;Password=secret"))
            {
                connection.OpenInternal();
                var acme = new SalesforceEfAccount { Name = "Acme", NumberOfEmployees = 50 };
                using (ObjectContext context = builder.Build(connection).Compile().CreateObjectContext<ObjectContext>(connection))
                {
                    ObjectSet<SalesforceEfAccount> accounts = context.CreateObjectSet<SalesforceEfAccount>();
                    accounts.AddObject(acme);
                    accounts.AddObject(new SalesforceEfAccount { Name = "Bolt", NumberOfEmployees = 5 });
                    Assert.Equal(2, context.SaveChanges());
                    acme.NumberOfEmployees = 60;
                    accounts.DeleteObject(accounts.Single(a => a.Name == "Bolt"));
                    Assert.Equal(2, context.SaveChanges());
                }
                using (ObjectContext context = builder.Build(connection).Compile().CreateObjectContext<ObjectContext>(connection))
                    Assert.Equal(new[] { acme.Id + " Acme 60" }, context.CreateObjectSet<SalesforceEfAccount>().ToList().Select(a => a.Id + " " + a.Name + " " + a.NumberOfEmployees));

                // A join runs over each object's rows; an OR with the other object's condition narrows neither.
                builder.Entity<SalesforceEfContact>().ToTable("Contact").Property(c => c.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
                using (ObjectContext context = builder.Build(connection).Compile().CreateObjectContext<ObjectContext>(connection))
                {
                    var bolt = new SalesforceEfAccount { Name = "Bolt", NumberOfEmployees = 5 };
                    context.CreateObjectSet<SalesforceEfAccount>().AddObject(bolt);
                    context.SaveChanges();
                    context.CreateObjectSet<SalesforceEfContact>().AddObject(new SalesforceEfContact { LastName = "Jones", AccountId = acme.Id });
                    context.CreateObjectSet<SalesforceEfContact>().AddObject(new SalesforceEfContact { LastName = "Smith", AccountId = bolt.Id });
                    context.SaveChanges();
                    var names = from c in context.CreateObjectSet<SalesforceEfContact>() join a in context.CreateObjectSet<SalesforceEfAccount>() on c.AccountId equals a.Id
                                where a.Name == "Acme" || c.LastName == "Smith" orderby a.Name select a.Name;
                    Assert.Equal(new[] { "Acme", "Bolt" }, names.ToList());

                    // An inner join's comparison of two objects leaves each its own filter.
                    IMetadataSource map = connection.GetInnerConnection().GetBulkApi().GetMetadata();
                    var join = new SqlJoin { JoinType = SqlJoinType.Inner, Left = new SqlTable { Name = "Contact" }, Right = new SqlTable { Name = "Account" },
                        Condition = new SqlBinary { Operation = BinaryOperation.Equals, Left = new SqlColumn { Name = "AccountId", TableName = "Contact" }, Right = new SqlColumn { Name = "Id", TableName = "Account" } } };
                    var joined = new SqlSelect { From = join, Where = new SqlBinary { Operation = BinaryOperation.Equals, Left = new SqlColumn { Name = "LastName", TableName = "Contact" }, Right = new SqlConstant { Value = "Jones" } } };
                    Assert.Equal(new[] { "SELECT AccountId, LastName FROM Contact WHERE LastName = 'Jones'", "SELECT Id FROM Account" },
                        SelectFieldCollector.CollectSelectFields(map, joined, new List<IObjectInfo> { map.GetObject("Contact"), map.GetObject("Account") }).Select(p => SqlTranslator.ToSql(p.Key)));
                    // A left join's condition on the kept object narrows none of its rows.
                    Assert.Equal(new[] { "Acme:Jones", "Bolt:" }, (from a in context.CreateObjectSet<SalesforceEfAccount>() join c in context.CreateObjectSet<SalesforceEfContact>()
                        on new { Id = a.Id, Staff = a.NumberOfEmployees } equals new { Id = c.AccountId, Staff = 60 } into contacts from c in contacts.DefaultIfEmpty()
                        orderby a.Name select new { a.Name, c.LastName }).AsEnumerable().Select(r => r.Name + ":" + r.LastName));
                }
            }
        }
    }
}
