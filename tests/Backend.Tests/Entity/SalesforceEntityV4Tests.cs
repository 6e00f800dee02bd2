extern alias salesforce;
extern alias salesforceef4;
using System;
using System.Data.EntityClient;
using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.Data.Common;
using System.Data.Mapping;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Xunit;
using SalesforceConnection = salesforce::Devart.Data.Salesforce.SalesforceConnection;
using SalesforceEntityProviderServices = salesforceef4::Devart.Data.Salesforce.Entity.SalesforceEntityProviderServices;

namespace Backend.Tests.Entity
{
    // The entity class the conceptual model below maps (found by name in this assembly).
    public class SalesforceEf4Account
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int NumberOfEmployees { get; set; }
    }

    // The EF v4 Salesforce provider (part 060): the SSDL names the provider Devart.Data.Salesforce, whose factory hands
    // out the provider services of Devart.Data.Salesforce.Entity.EF4.
    public class SalesforceEntityV4Tests
    {
        private const string Csdl = @"<Schema Namespace='SalesforceEf4Model' Alias='Self' xmlns='http://schemas.microsoft.com/ado/2008/09/edm'>
  <EntityContainer Name='SalesforceEf4Entities'>
    <EntitySet Name='Accounts' EntityType='SalesforceEf4Model.SalesforceEf4Account' />
  </EntityContainer>
  <EntityType Name='SalesforceEf4Account'>
    <Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='String' Nullable='false' MaxLength='18' xmlns:a='http://schemas.microsoft.com/ado/2009/02/edm/annotation' a:StoreGeneratedPattern='Identity' />
    <Property Name='Name' Type='String' Nullable='false' MaxLength='255' />
    <Property Name='NumberOfEmployees' Type='Int32' Nullable='false' />
  </EntityType>
</Schema>";

        private const string Ssdl = @"<Schema Namespace='SalesforceEf4Model.Store' Alias='Self' Provider='Devart.Data.Salesforce' ProviderManifestToken='Salesforce' xmlns='http://schemas.microsoft.com/ado/2009/02/edm/ssdl'>
  <EntityContainer Name='SalesforceEf4Store'>
    <EntitySet Name='Account' EntityType='SalesforceEf4Model.Store.Account' Table='Account' />
  </EntityContainer>
  <EntityType Name='Account'>
    <Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='string' Nullable='false' MaxLength='18' StoreGeneratedPattern='Identity' />
    <Property Name='Name' Type='string' Nullable='false' MaxLength='255' />
    <Property Name='NumberOfEmployees' Type='int' Nullable='false' />
  </EntityType>
</Schema>";

        private const string Msl = @"<Mapping Space='C-S' xmlns='http://schemas.microsoft.com/ado/2008/09/mapping/cs'>
  <EntityContainerMapping StorageEntityContainer='SalesforceEf4Store' CdmEntityContainer='SalesforceEf4Entities'>
    <EntitySetMapping Name='Accounts'>
      <EntityTypeMapping TypeName='SalesforceEf4Model.SalesforceEf4Account'>
        <MappingFragment StoreEntitySet='Account'>
          <ScalarProperty Name='Id' ColumnName='Id' />
          <ScalarProperty Name='Name' ColumnName='Name' />
          <ScalarProperty Name='NumberOfEmployees' ColumnName='NumberOfEmployees' />
        </MappingFragment>
      </EntityTypeMapping>
    </EntitySetMapping>
  </EntityContainerMapping>
</Mapping>";

        private static XmlReader[] Read(string xml)
        {
            return new[] { XmlReader.Create(new StringReader(xml)) };
        }

        private static MetadataWorkspace Workspace()
        {
            Devart.Common.Entity.SchemaResources.Register();
            var edm = new EdmItemCollection(Read(Csdl));
            var store = new StoreItemCollection(Read(Ssdl));
            var workspace = new MetadataWorkspace();
            workspace.RegisterItemCollection(edm);
            workspace.RegisterItemCollection(store);
            workspace.RegisterItemCollection(new StorageMappingItemCollection(edm, store, Read(Msl)));
            return workspace;
        }

        // Against the replacement server, over a connection opened behind the licence check (OpenInternal) once the
        // entity connection is made on it (which takes a closed one); the entity connection is opened on it then, so
        // that the object context neither opens nor closes it.
        [Fact]
        public void ObjectContextQueriesInsertsUpdatesAndDeletes()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var server = new SalesforceServer.Server(port, "admin", "secret"))
            using (var connection = new SalesforceConnection("Host=" + server.Url + ";User Id=admin;Password=secret"))
            {
                var acme = new SalesforceEf4Account { Name = "Acme", NumberOfEmployees = 50 };
                var bolt = new SalesforceEf4Account { Name = "Bolt", NumberOfEmployees = 5 };
                var entityConnection = new EntityConnection(Workspace(), connection);
                connection.OpenInternal();
                entityConnection.Open();
                using (var context = new ObjectContext(entityConnection) { DefaultContainerName = "SalesforceEf4Entities" })
                {
                    ObjectSet<SalesforceEf4Account> accounts = context.CreateObjectSet<SalesforceEf4Account>();
                    accounts.AddObject(acme);
                    accounts.AddObject(bolt);
                    Assert.Equal(2, context.SaveChanges());
                    Assert.StartsWith("001", acme.Id);

                    int least = 10;
                    IQueryable<string> query = accounts.Where(a => a.NumberOfEmployees > least && a.Name != "Bolt").Select(a => a.Id);
                    Assert.Equal("SELECT Extent1.Id AS Id FROM Account AS Extent1 WHERE (Extent1.NumberOfEmployees > :p__linq__0) AND (NOT ('Bolt' = Extent1.Name))",
                        ((ObjectQuery)query).ToTraceString());
                    Assert.Equal(new[] { acme.Id }, query.ToArray());
                    // Paging keeps the skip's order; a skip or a filter over a limited select runs over that select's rows.
                    Assert.Equal("SELECT Extent1.Id AS Id FROM Account AS Extent1 ORDER BY Extent1.Name ASC LIMIT 2 OFFSET 1", ((ObjectQuery)accounts.OrderBy(a => a.Name).Skip(1).Take(2).Select(a => a.Id)).ToTraceString());
                    Assert.Equal("SELECT Limit1.Id AS Id FROM (SELECT Extent1.Id AS Id, Extent1.Name AS Name, Extent1.NumberOfEmployees AS NumberOfEmployees FROM Account AS Extent1 "
                        + "ORDER BY Extent1.Name ASC LIMIT 5) AS Limit1 ORDER BY Limit1.Name ASC LIMIT 9223372036854775807 OFFSET 1", ((ObjectQuery)accounts.OrderBy(a => a.Name).Take(5).Skip(1).Select(a => a.Id)).ToTraceString());
                    Assert.Equal("SELECT Limit1.Id AS Id FROM (SELECT Id AS Id, Name AS Name, NumberOfEmployees AS NumberOfEmployees FROM Account LIMIT 5) AS Limit1 "
                        + "WHERE Limit1.NumberOfEmployees > 10", ((ObjectQuery)accounts.Take(5).Where(a => a.NumberOfEmployees > 10).Select(a => a.Id)).ToTraceString());
                    acme.NumberOfEmployees = 60;
                    accounts.DeleteObject(bolt);
                    Assert.Equal(2, context.SaveChanges());
                }
                DbCommand command = connection.CreateCommand();
                command.CommandText = "SELECT Id, Name, NumberOfEmployees FROM Account";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(acme.Id + " Acme 60", reader.GetString(0) + " " + reader.GetString(1) + " " + reader.GetValue(2));
                    Assert.False(reader.Read());
                }
            }
        }

        // Model types to store types: strings and binaries longer than 8000 become unbounded (Max); a type with no store
        // type (Decimal) is refused.
        [Fact]
        public void ManifestMapsLongStringsAndBinariesUnbounded()
        {
            DbProviderManifest manifest = SalesforceEntityProviderServices.Instance.GetProviderManifest("Salesforce");
            Func<TypeUsage, string> store = t =>
            {
                TypeUsage type = manifest.GetStoreType(t);
                Facet length;
                return type.EdmType.Name + (type.Facets.TryGetValue("MaxLength", false, out length) && length.Value != null ? "(" + length.Value + ")" : "");
            };
            Func<PrimitiveTypeKind, PrimitiveType> edm = PrimitiveType.GetEdmPrimitiveType;
            Assert.Equal("string(8000) string(Max) binary(100) binary(Max)", string.Join(" ", new[]
            {
                store(TypeUsage.CreateStringTypeUsage(edm(PrimitiveTypeKind.String), true, false, 8000)),
                store(TypeUsage.CreateStringTypeUsage(edm(PrimitiveTypeKind.String), true, false, 9000)),
                store(TypeUsage.CreateBinaryTypeUsage(edm(PrimitiveTypeKind.Binary), false, 100)),
                store(TypeUsage.CreateBinaryTypeUsage(edm(PrimitiveTypeKind.Binary), false))
            }));
            Assert.Throws<NotSupportedException>(() => manifest.GetStoreType(TypeUsage.CreateDecimalTypeUsage(edm(PrimitiveTypeKind.Decimal), 18, 2)));
        }
    }
}
