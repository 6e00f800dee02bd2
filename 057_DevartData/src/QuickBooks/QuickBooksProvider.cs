/*
 * Registers QuickBooks as a provider on DataProviderBase. It supplies its factory, monitor,
 * connection options and schema provider, all through the single static Instance.
 */
using Devart.Common;

namespace Devart.Data.QuickBooks
{
  internal class QuickBooksProvider : DataProviderBase
  {
    /// <summary>
    /// Private, so Instance is the only object this class creates.
    /// </summary>
    private QuickBooksProvider()
    { }

    public override System.Data.Common.DbProviderFactory GetProviderFactory()
    {
      return QuickBooksProviderFactory.Instance;
    }

    internal override DbMonitor GetMonitor()
    {
      return QuickBooksMonitor.SingletonInstance;
    }

    protected override DbConnectionOptions CreateConnectionOptions(string connectionString, DbConnectionOptions options)
    {
      return new QuickBooksConnectionStringBuilder2(connectionString);
    }

    internal override IQuickBooksMetadata CreateSchemaProvider(ProviderConnection connection)
    {
      // The cast through object compiles for any type, so at run time the connection must be a
      // QuickBooksConnectionStringBuilder2 or an InvalidCastException is thrown.
      return new QuickBooksRestClient((QuickBooksConnectionStringBuilder2)(object)connection);
    }

    protected override string GetProviderName()
    {
      return "QuickBooks";
    }

    public static QuickBooksProvider Instance = new QuickBooksProvider();
  }
}
