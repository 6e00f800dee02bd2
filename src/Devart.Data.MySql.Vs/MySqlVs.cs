using System;
using Microsoft.VisualStudio.Data;

namespace Devart.Data.MySql.Vs
{
  internal static class Consts
  {
    public static readonly Guid guidPackage = new Guid("56ECB50E-9170-472e-8EED-67E016185FAB");
  }
}

namespace Devart.Data.MySql.Vs.Addin
{
  internal class SupInts : Devart.Common.Addin.SupInts
  {
  }
}

namespace Devart.Data.MySql.Vs.DDEX
{
  // The DDEX provider's object factory: Server Explorer asks it for the provider's objects by their DDEX kind.
  internal class MySqlProviderObjectFactory : DataProviderObjectFactory
  {
    public override object CreateObject(Type objType)
    {
      if (objType == typeof(DataObjectItemComparer))
        return new MySqlDataObjectItemComparer();
      if (objType == typeof(DataSourceVersionComparer))
        return new MySqlDataSourceVersionComparer();
      return null;
    }
  }
}
