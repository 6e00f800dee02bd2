/*
 * Adapts the Vendor base to the Salesforce data provider. It fixes the provider name and a default
 * manifest token, reports the server type, and treats the connection's user id as the database
 * name. The metadata provider factory is created on first access and reused after that. Server
 * version, LinqConnect class name and LinqConnect assembly are returned empty.
 */
using System;
using System.Windows.Forms;

using Devart.Shell.Utils;

using Devart.Shell.Controls;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper
{
  internal class SalesforceVendor : Vendor, ICloudVendor
  {
    SalesforceMetaDataProviderFactory metaDataProviderFactory;

    #region .ctor
    public SalesforceVendor(string connectionString)
      : base("Devart.Data.Salesforce", connectionString)
    {
      defaultProviderManifestToken = "Salesforce";
    }

    #endregion

    public override ServerType ServerType
    {
      get { return ServerType.Salesforce; }
    }

    /// <summary>
    /// Returns the "User Id" value when a builder exists, or null when that key has no value.
    /// Returns an empty string when there is no builder or when reading it throws.
    /// </summary>
    public override string GetConnectionStringDatabase()
    {
      try
      {
        if (connectionStringBuilder != null)
          return connectionStringBuilder["User Id"] != null ? (string)connectionStringBuilder["User Id"] : null;
      }
      catch { }
      return "";
    }

    /// <summary>
    /// Always a new 0.0 version, because no version is read from the server.
    /// </summary>
    public override System.Version ServerVersion
    {
      get
      {
        return new Version();
      }
    }

    /// <summary>
    /// Uses the same user id as the connection-string database.
    /// </summary>
    public override string GetCurrentDatabase()
    {
      return GetConnectionStringDatabase();
    }

    protected override EntityDeveloper.DbMetaData.IMetaDataProviderFactory MetaDataProviderFactory
    {
      get
      {
        if (metaDataProviderFactory == null)
          metaDataProviderFactory = new SalesforceMetaDataProviderFactory();
        return metaDataProviderFactory;
      }
    }

    public void RefreshCacheMetadata()
    {
    }

    public override System.Windows.Forms.UserControl GetConnectionFrame()
    {
      return new SalesforceConnectionUIControl(this);
    }

    public override string LinqConnectClassName
    {
      get
      {
        return "";
      }
    }

    public override string LinqConnectClassAssembly
    {
      get
      {
        return "";
      }
    }
  }
}
