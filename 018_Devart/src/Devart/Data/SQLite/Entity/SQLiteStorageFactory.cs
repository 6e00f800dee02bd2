/*
 * Creates SQLiteStorage objects either from a live connection or from a manifest token string, and
 * a configured explicit storage overrides both paths. For a connection, the GUID setting comes
 * from its connection string and the version is read through a separate in-memory connection. For
 * a token, the text is parsed in the format GetVersionToken writes. The single factory lives in
 * Instance, created by the static constructor.
 */
namespace Devart.Data.SQLite.Entity
{
  using System;
  using System.Data;
  using System.Linq;

  using Microsoft.EntityFrameworkCore.Storage;



  internal class SQLiteStorageFactory : Devart.Common.Entity.ServerStorageFactory
  {
    public static SQLiteStorageFactory Instance;
    private SQLiteStorage defaultStorage;
    /// <summary>
    /// Makes the explicit-storage path open and close a connection at most once for the shared
    /// instance.
    /// </summary>
    private bool connectionInitialized;

    private SQLiteStorageFactory()
    {
    }

    static SQLiteStorageFactory()
    {
      Instance = new SQLiteStorageFactory();
    }

    public SQLiteStorage CreateStorage(IRelationalConnection connection)
    {
      // Throws InvalidCastException unless the EF connection wraps an SQLiteEntityConnection whose
      // inner connection is an SQLiteConnection.
      var sqliteConnection = (SQLiteConnection)((SQLiteEntityConnection)connection.DbConnection).InternalConnection;
      return this.CreateStorage(sqliteConnection);
    }

    public SQLiteStorage CreateStorage(SQLiteConnection connection)
    {
      SQLiteStorage storage = Configuration.SQLiteEntityProviderConfig.Instance.Workarounds.ExplicitStorage;
      if (storage != null)
      {
        // With an explicit storage, a closed connection is opened and closed only on the first
        // call, and the explicit storage is returned either way.
        if (!this.connectionInitialized && connection.State != ConnectionState.Open)
        {
          this.connectionInitialized = true;
          connection.Open();
          connection.Close();
        }
        return storage;
      }

      string connectionString = connection.ConnectionString;
      string licenseKey = string.Empty;

      var builder = new SQLiteConnectionStringBuilder(connectionString);
      // GUIDs count as non-binary exactly when the connection string turns BinaryGUID off.
      bool nonBinaryGuid = !builder.BinaryGUID;

      if (!string.IsNullOrEmpty(connectionString))
      {
        if (!string.IsNullOrEmpty(builder.LicenseKey))
        {
          licenseKey = "License Key=" + builder.LicenseKey;
        }
      }
      else
      {
        // An empty connection string skips the version probe and gives version 999.0, kept in
        // defaultStorage.
        this.defaultStorage = new SQLiteStorage(new Version(999, 0), nonBinaryGuid);
        return this.defaultStorage;
      }

      // The version is read from a fresh in-memory database that carries over only the license
      // key. That connection is disposed in finally even when reading the version fails.
      var memoryConnection = new SQLiteConnection("data source=:memory:;version=3;" + licenseKey);
      try
      {
        return new SQLiteStorage(this.GetServerVersion(memoryConnection), nonBinaryGuid);
      }
      finally
      {
        memoryConnection.Dispose();
      }
    }

    /// <summary>
    /// Parses a token such as "System.Data.SQLite, 3.35;NonBinaryGuid" into at most two ';' parts,
    /// then splits the first part on ',' into at most two tokens. The name must be exactly
    /// "System.Data.SQLite"; any other name, or an empty hint, throws. In the example the version
    /// text is " 3.35", passed with its leading space to GetVersion, and a null result throws. With
    /// no version part, the default version is used. NonBinaryGuid is set when any part equals that
    /// word exactly.
    /// </summary>
    public SQLiteStorage CreateStorage(string versionHint)
    {
      SQLiteStorage storage = Configuration.SQLiteEntityProviderConfig.Instance.Workarounds.ExplicitStorage;
      if (storage != null)
      {
        return storage;
      }
      if (string.IsNullOrEmpty(versionHint))
      {
        throw InvalidVersionHint(versionHint);
      }
      string[] parts = versionHint.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length > 2)
      {
        throw InvalidVersionHint(versionHint);
      }
      string[] tokens = parts[0].Split(new char[] { ',' }, StringSplitOptions.None);
      if (tokens.Length > 2)
      {
        throw InvalidVersionHint(versionHint);
      }

      Version version;
      string name = tokens[0];
      if (name == "System.Data.SQLite")
      {
        version = null;
      }
      else
      {
        throw InvalidVersionHint(versionHint);
      }

      if (tokens.Length == 2)
      {
        if (version != null)
        {
          throw InvalidVersionHint(versionHint);
        }
        string versionText = tokens[1];
        version = GetVersion(versionText);
        if (version == null)
        {
          throw InvalidVersionHint(versionHint);
        }
      }
      if (version == null)
      {
        version = GetDefaultVersion();
      }
      bool nonBinaryGuid = parts.Contains("NonBinaryGuid");

      return new SQLiteStorage(version, nonBinaryGuid);
    }

    protected override Version GetVersion(string versionText)
    {
      return base.GetVersion(versionText);
    }
  }
}
