using System;
using System.Activities.DurableInstancing;
using System.IO;
using System.Runtime.DurableInstancing;
using System.Xml.Linq;
using Backend.Tests.Core;
using Devart.Data.MySql;
using Devart.Data.MySql.DurableInstancing;
using Devart.Data.PostgreSql;
using Devart.Data.PostgreSql.DurableInstancing;
using Xunit;

namespace Backend.Tests.Hosts
{
  [Collection("Program")]
  public class WorkflowInstanceStoreTests : IClassFixture<MySqlServer>, IClassFixture<PgSqlServer>
  {
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
    private static readonly XName Order = XName.Get("Order", "urn:test");
    private readonly MySqlServer server;
    private readonly PgSqlServer pgServer;

    public WorkflowInstanceStoreTests(MySqlServer server, PgSqlServer pgServer)
    {
      this.server = server;
      this.pgServer = pgServer;
    }

    private string NewPgStoreDatabase()
    {
      string name = "wfs_" + Guid.NewGuid().ToString("N");
      string connectionString = "Host=127.0.0.1;Port=" + pgServer.Port + ";User Id=postgres;Pooling=false;Database=";
      using (var connection = new PgSqlConnection(connectionString + "postgres"))
      {
        connection.Open();
        new PgSqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
      }
      using (var connection = new PgSqlConnection(connectionString + name))
      {
        connection.Open();
        new PgSqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "PgSqlInstanceStore.sql")), connection).ExecuteNonQuery();
      }
      return connectionString + name;
    }

    private string NewStoreDatabase()
    {
      string name = "wfs_" + Guid.NewGuid().ToString("N");
      string connectionString = "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Pooling=false;Database=";
      using (var connection = new MySqlConnection(connectionString + "mysql"))
      {
        connection.Open();
        new MySqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
        connection.ChangeDatabase(name);
        new MySqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "MySqlInstanceStore.sql")), connection).ExecuteNonQuery();
      }
      return connectionString + name;
    }

    // A store with its owner, as a workflow host makes it.
    private static InstanceStore NewStore(InstanceStore store)
    {
      InstanceHandle ownerHandle = store.CreateInstanceHandle();
      InstanceView owner = store.Execute(ownerHandle, new CreateWorkflowOwnerCommand(), Timeout);
      store.DefaultInstanceOwner = owner.InstanceOwner;
      return store;
    }

    private static SaveWorkflowCommand Save(string order, bool unlock)
    {
      var save = new SaveWorkflowCommand { UnlockInstance = unlock };
      save.InstanceData.Add(Order, new InstanceValue(order));
      return save;
    }

    [Fact]
    public void MySqlStoreSavesLocksAndLoadsAnInstance()
    {
      string connectionString = NewStoreDatabase();
      SavesLocksAndLoads(new MySqlInstanceStore(connectionString), new MySqlInstanceStore(connectionString));
    }

    [Fact]
    public void PgSqlStoreSavesLocksAndLoadsAnInstance()
    {
      string connectionString = NewPgStoreDatabase();
      SavesLocksAndLoads(new PgSqlInstanceStore(connectionString), new PgSqlInstanceStore(connectionString));
    }

    // Two hosts on one database: the one that saved an instance without unlocking it holds it; once it saves
    // with unlocking, the other loads the instance and holds it.
    private static void SavesLocksAndLoads(InstanceStore firstStore, InstanceStore secondStore)
    {
      InstanceStore first = NewStore(firstStore);
      InstanceStore second = NewStore(secondStore);
      Guid instanceId = Guid.NewGuid();

      InstanceHandle handle = first.CreateInstanceHandle(instanceId);
      first.Execute(handle, Save("3 chairs", false), Timeout);
      Assert.Throws<InstanceLockedException>(() => second.Execute(second.CreateInstanceHandle(instanceId), new LoadWorkflowCommand(), Timeout));

      first.Execute(handle, Save("4 chairs", true), Timeout);
      InstanceView loaded = second.Execute(second.CreateInstanceHandle(instanceId), new LoadWorkflowCommand(), Timeout);
      Assert.Equal("4 chairs", loaded.InstanceData[Order].Value);
      Assert.True(loaded.IsBoundToLock);
    }
  }
}
