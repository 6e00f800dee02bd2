/*
 * Supplies fixed identity values for the LinqConnect provider, and its static constructor stores
 * an instance in the inherited field ek.
 */
using System;

namespace EntityDeveloper
{
  internal class LinqConnectProvider: ProviderBase
  {
    /// <summary>
    /// Private, so outside code cannot create instances; the static constructor makes one.
    /// </summary>
    private LinqConnectProvider()
      : base()
    {
    }

    public override Guid ProviderGuid
    {
      get
      {
        return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
      }
    }

    public override string ProviderName
    {
      get
      {
        return "LinqConnect";
      }
    }

    public override string ProviderIdKey
    {
      get
      {
        return "LCProviderID";
      }
    }

    static LinqConnectProvider()
    {
      ek = new LinqConnectProvider();
    }
  }
}
