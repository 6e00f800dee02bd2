// Own code: the ADO.NET connection EF Core runs on (made by 067's SugarRelationalConnection): a ProviderConnection
// over a SugarConnection, whose Open keeps its licence check.
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Common.Entity
{
  // A connection that passes everything to the provider's own connection; its transactions pair it with the
  // provider's transaction (EntityTransaction).
  internal abstract class ProviderConnection : DbConnection
  {
    private readonly DbConnection inner;

    protected ProviderConnection(DbConnection inner)
    {
      GuardHelper.CheckArgumentNotNull(inner, "inner");
      this.inner = inner;
      inner.StateChange += (sender, e) => OnStateChange(e);
    }

    public override string ConnectionString
    {
      get { return inner.ConnectionString; }
      set { inner.ConnectionString = value; }
    }

    public override string Database { get { return inner.Database; } }
    public override string DataSource { get { return inner.DataSource; } }
    public override string ServerVersion { get { return inner.ServerVersion; } }
    public override ConnectionState State { get { return inner.State; } }

    public override void Open()
    {
      inner.Open();
    }

    public override void Close()
    {
      inner.Close();
    }

    public override void ChangeDatabase(string databaseName)
    {
      inner.ChangeDatabase(databaseName);
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      return new EntityTransaction(this, inner.BeginTransaction(isolationLevel));
    }

    protected override DbCommand CreateDbCommand()
    {
      return inner.CreateCommand();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        inner.Dispose();
      base.Dispose(disposing);
    }
  }

  internal static class GuardHelper
  {
    internal static void CheckArgumentNotNull(object value, string name)
    {
      if (value == null)
        throw new System.ArgumentNullException(name);
    }
  }
}

namespace Devart.Data.Sugar.Entity
{
  internal class SugarDbConnection : ProviderConnection
  {
    public SugarDbConnection(string connectionString)
      : base(new SugarConnection(connectionString))
    {
    }
  }
}
