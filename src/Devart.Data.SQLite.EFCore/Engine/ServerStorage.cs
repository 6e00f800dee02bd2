using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
  // What the provider knows of the database server it talks to: its version and the manifest token
  // that names it.
  internal abstract class ServerStorage
  {
    public const int UnknownMajorVersion = 0;

    private readonly Version detailedVersion;

    protected ServerStorage(Version version)
    {
      ValidateVersion(version);
      detailedVersion = version;
    }

    public Version DetailedVersion
    {
      get { return detailedVersion; }
    }

    // The version as major.minor.build.
    public Version NormalizedDetailedVersion
    {
      get { return new Version(detailedVersion.Major, detailedVersion.Minor, Math.Max(detailedVersion.Build, 0)); }
    }

    public string VersionToken
    {
      get { return GetVersionToken(detailedVersion); }
    }

    protected abstract void ValidateVersion(Version version);

    protected abstract string GetVersionToken(Version version);

    protected abstract string DefaultProviderManifestToken { get; }
  }

  internal abstract class ServerStorageFactory
  {
    protected virtual Version GetVersion(string versionText)
    {
      Version version;
      return Version.TryParse(versionText, out version) ? version : null;
    }

    protected Version GetDefaultVersion()
    {
      return new Version(ServerStorage.UnknownMajorVersion, 0);
    }

    // Opens the connection when it is closed, reads the server version and leaves the state as it was.
    protected Version GetServerVersion(DbConnection connection)
    {
      bool needClose = connection.State != ConnectionState.Open;
      if (needClose)
        connection.Open();
      try
      {
        return GetVersion(connection.ServerVersion) ?? GetDefaultVersion();
      }
      finally
      {
        if (needClose)
          connection.Close();
      }
    }

    protected Exception InvalidVersionHint(string versionHint)
    {
      return new ArgumentException("Invalid provider manifest token '" + versionHint + "'.");
    }
  }
}
