/*
 * Supplies the SQL Server Compact 3.5 vendor. It sets the invariant name and default manifest
 * token, builds SqlCe connection string builders and connection UI, reads the database name from
 * the DataSource key, and creates its metadata provider factory on first use. A protected
 * constructor lets a subclass give a different invariant name and token while keeping the rest.
 */
using System;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;
using System.IO;
using EntityDeveloper.DbMetaData.Specific;
using System.Reflection;

namespace EntityDeveloper
{
  [Obfuscation]
  class SQLClientCeVendor : Vendor
  {
    private SqlServerCeMetaDataProviderFactory metaDataProviderFactory;

    #region Constructors
    public SQLClientCeVendor(string connectionString)
      : this("System.Data.SqlServerCe.3.5", connectionString)
    {
      defaultProviderManifestToken = "3.5";
    }

    /// <summary>
    /// Used by subclasses. Unlike the public constructor, it leaves defaultProviderManifestToken
    /// for the caller to set.
    /// </summary>
    protected SQLClientCeVendor(string invariantName, string connectionString)
      : base(invariantName, connectionString)
    {
    }
    #endregion

    #region Public Properties

    ///<summary>
    ///Returns SQL Server CE as ServerType
    ///</summary>
    public override ServerType ServerType
    {
      get { return ServerType.SQLServerCE; }
    }

    /// <summary>
    /// Created on the first read and reused afterwards, so every caller on this instance gets the
    /// same factory object.
    /// </summary>
    protected override IMetaDataProviderFactory MetaDataProviderFactory
    {
      get
      {
        if (metaDataProviderFactory == null)
        {
          metaDataProviderFactory = new SqlServerCeMetaDataProviderFactory();
        }

        return metaDataProviderFactory;
      }
    }

    #endregion

    #region GetConnectionStringDatabase()
    public override string GetConnectionStringDatabase()
    {
      try
      {
        if (connectionStringBuilder != null)
        {
          // Uses the file name without folder or extension as the database name, e.g. DataSource
          // "C:\data\Orders.sdf" gives "Orders". It returns null when the DataSource value is
          // null.
          return connectionStringBuilder["DataSource"] == null ? null : Path.GetFileNameWithoutExtension((string)connectionStringBuilder["DataSource"]);
        }
      }
      catch { /* Ignore Exception */ }

      // Reached when no builder exists or reading the key throws. It then returns an empty string,
      // which is distinct from the null returned for an unset DataSource.
      return "";
    }
    #endregion

    #region Public Methods

    #region CreateConnectionStringBuilder

    public override DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      return new SqlCeConnectionStringBuilder();
    }
    #endregion

    #region GetConnectionFrame
    /// <summary>
    /// The frame is handed this vendor, so it works against this instance's settings.
    /// </summary>
    public override UserControl GetConnectionFrame()
    {
      return new SqlCeConnectionUIControl(this);
    }

    #endregion
    #endregion

    #region LinqConnectClassName
    public override string LinqConnectClassName
    {
      get { return "Devart.Data.SqlServer.Linq.Provider.SqlCe35DataProvider"; }
    }
    #endregion

    #region LinqConnectClassAssembly
    public override string LinqConnectClassAssembly
    {
      get { return "Devart.Data.SqlServer.Linq"; }
    }
    #endregion

    #region public IsValidProviderManifestToken method

    /// <summary>
    /// Only defers to the base check, so version tokens are not validated differently for SQL
    /// Server Compact.
    /// </summary>
    public override bool IsValidProviderManifestToken(string providerManifestToken)
    {
      return base.IsValidProviderManifestToken(providerManifestToken);
    }

    #endregion
  }
}
