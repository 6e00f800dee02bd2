using System;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Facet names as used by the EDM metadata API; these are used as exact keys for facet lookups.
  /// </summary>
  internal class FacetNames
  {
    public FacetNames()
    {
    }

    // Summary:
    //     Facet MaxLength for ADO Entity Model
    public static readonly string MaxLength = "MaxLength";
    //
    // Summary:
    //	   Facet FixedLength for ADO Entity Model
    public static readonly string FixedLength = "FixedLength";
    //
    // Summary:
    //	   Facet Unicode for ADO Entity Model
    public static readonly string Unicode = "Unicode";
    //
    // Summary:
    //	   Facet Precision for ADO Entity Model
    public static readonly string Precision = "Precision";
    //
    // Summary:
    //	   Facet Scale for ADO Entity Model
    public static readonly string Scale = "Scale";
    //
    // Summary:
    //	   Facet DefaultValue for ADO Entity Model
    public static readonly string DefaultValue = "DefaultValue";
    //
    // Summary:
    //	   Facet Maximum for ADO Entity Model
    public static readonly string Maximum = "Maximum";
    //
    // Summary:
    //	   Facet StoreGeneratedPattern for ADO Entity Model
    public static readonly string StoreGeneratedPattern = "StoreGeneratedPattern";
  }

  /// <summary>
  /// Base for deriving a storage version from a live server version string.
  /// </summary>
  internal abstract class StoreVersionResolver
  {
    protected StoreVersionResolver()
    {
    }

    /// <summary>
    /// Determines the version of the database server behind the connection.
    /// </summary>
    /// <param name="connection">connection to the database server</param>
    /// <returns>The server version</returns>
    protected Version GetServerVersion(System.Data.Common.DbConnection connection)
    {
      return GetStorageVersionFromDatabase(connection);
    }

    /// <summary>
    /// Queries DbConnection to obtain ServerVersion expressed by connection string
    /// and parses it.
    /// </summary>
    /// <param name="connection">connecting to a runtime Database server</param>
    /// <returns>
    /// version of the runtime Database, or the maximum version 999.0
    /// if the connection cannot be opened and the whole database is to be deleted.
    /// </returns>
    private Version GetStorageVersionFromDatabase(System.Data.Common.DbConnection connection)
    {
      bool openingConnection = connection.State == System.Data.ConnectionState.Closed;
      if (openingConnection)
      {
        try
        {
          connection.Open();
        }
        catch // connection may not open if database is missing
        {
          // When the config deletes the whole database, a connection that fails to open gives the
          // maximum version instead of an error, so deletion can go on.
          if (ConfigAccessor.Instance.GetConfig().DeleteDatabaseBehaviour == DeleteDatabaseBehaviour.Database)
            return MaximumVersion();
          else
            throw;
        }
      }

      string serverVersion = null;
      try
      {
        serverVersion = connection.ServerVersion;
      }
      finally
      {
        if (openingConnection)
          connection.Close();
      }

      // A string that cannot be parsed ends in an exception. A null string gives the maximum
      // version instead.
      Version version = ParseServerVersion(serverVersion);
      if (version == null)
      {
        throw CreateUnexpectedVersionException(serverVersion);
      }
      return version;
    }

    /// <summary>
    /// Parse failures are swallowed and return null, so the caller decides to throw.
    /// </summary>
    protected virtual Version ParseServerVersion(string version)
    {
      if(version == null)
        return MaximumVersion();
      try
      {
        return new Version(version);
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// 999.0 ranks above any real server version, so every version check passes.
    /// </summary>
    protected static Version MaximumVersion()
    {
      return new Version(999, 0);
    }

    protected static Exception CreateUnexpectedVersionException(string version) 
    {
      return new InvalidOperationException(
        string.Format(
        "Unexpected server version '{0}'. Could not determine storage version; a valid storage connection is required.",
        version));
    }

    protected static Exception CreateInvalidTokenException(string requestedVersion)
    {
      return new InvalidOperationException(
        string.Format("Unexpected provider manifest token '{0}'. Could not determine storage version; a valid version hint is required."
        , requestedVersion));
    }
  }
}
