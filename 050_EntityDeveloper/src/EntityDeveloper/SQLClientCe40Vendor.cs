/*
 * Provides the SQL Server Compact 4.0 vendor by reusing the 3.5 vendor and changing only the
 * provider invariant name, the default manifest token and the LinqConnect provider class name.
 * Everything else, including the provider assembly name, is inherited.
 */
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;
using System.Reflection;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper
{
  [Obfuscation]
  class SQLClientCe40Vendor : SQLClientCeVendor
  {
    #region Constructors

    /// <summary>
    /// Goes through the protected base constructor. The public one would pass the 3.5 invariant
    /// name and set the 3.5 token.
    /// </summary>
    public SQLClientCe40Vendor(string connectionString)
      : base("System.Data.SqlServerCe.4.0", connectionString)
    {
      // Assigned after the base constructor has run, so this value wins.
      this.defaultProviderManifestToken = "4.0";
    }
    #endregion

    #region LinqConnectClassName
    public override string LinqConnectClassName
    {
      get { return "Devart.Data.SqlServer.Linq.Provider.SqlCe40DataProvider"; }
    }
    #endregion
  }
}
