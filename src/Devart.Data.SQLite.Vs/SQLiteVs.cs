using System;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace Devart.Data.SQLite.Vs
{
  internal static class GuidList
  {
    // The command set of the package's menu commands.
    public static readonly Guid guidVsPackageCmdSet = new Guid("4B7E9C21-8D3A-4F6B-A1C5-97E2D04B3F68");
  }
}

namespace Devart.Data.SQLite.Addin
{
  internal class SQLiteDataProviderAddinHelper : Devart.Common.Addin.AddinHelper
  {
  }
}

namespace Devart.Data.SQLite.Vs.DDEX
{
  // The DDEX provider's object factory (the ADO.NET base's objects).
  internal class SQLiteProviderObjectFactory : AdoDotNetProviderObjectFactory
  {
  }
}
