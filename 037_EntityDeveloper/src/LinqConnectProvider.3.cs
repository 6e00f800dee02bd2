/*
 * Supplies one shared provider object that reports a fixed identifier, display name and key
 * through its ProviderBase overrides.
 */
using System;
using Devart.Common;

namespace EntityDeveloper
{
  internal class LinqConnectProvider : ProviderBase
  {
    internal static LinqConnectProvider Instance = new LinqConnectProvider();

    /// <summary>
    /// Private, so Instance stays the only object of this class.
    /// </summary>
    private LinqConnectProvider()
    {
    }

    public override Guid ProviderId()
    {
      return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
    }

    public override string ProviderName()
    {
      return "LinqConnect";
    }

    public override string ProviderKey()
    {
      return "LCProviderID";
    }
  }
}
