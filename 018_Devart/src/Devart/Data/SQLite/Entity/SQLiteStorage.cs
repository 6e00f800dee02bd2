/*
 * Holds the SQLite server version and the GUID storage choice, builds the manifest token that
 * encodes both, and offers version checks against 3.25 and 3.35.
 */
namespace Devart.Data.SQLite.Entity
{
  using System;
  using System.Text;
  using System.Linq;

  internal class SQLiteStorage : Devart.Common.Entity.ServerStorage
  {
    /// <summary>
    /// Set only in the constructor and read through NonBinaryGuid, which adds the ";NonBinaryGuid"
    /// suffix to the token.
    /// </summary>
    private bool nonBinaryGuid;

    public SQLiteStorage(Version version, bool nonBinaryGuid)
        : base(version)
    {
      SetNonBinaryGuid(nonBinaryGuid);
    }

    /// <summary>
    /// Left empty, so any version, including an unknown one, is accepted.
    /// </summary>
    protected override void ValidateVersion(Version version)
    {
    }

    /// <summary>
    /// Builds a manifest token such as "System.Data.SQLite, 3.35;NonBinaryGuid"; the version part is
    /// left out when the major version is unknown.
    /// </summary>
    protected override string GetVersionToken(Version version)
    {
      StringBuilder token = new StringBuilder("System.Data.SQLite");
      if (version.Major != UnknownMajorVersion)
      {
        token.Append(", ");
        token.Append(version.ToString());
      }
      if (NonBinaryGuid)
      {
        token.Append(';');
        token.Append("NonBinaryGuid");
      }
      return token.ToString();
    }

    protected override string DefaultProviderManifestToken
    {
      get { return "System.Data.SQLite"; }
    }

    public bool NonBinaryGuid
    {
      get { return nonBinaryGuid; }
    }

    private void SetNonBinaryGuid(bool value)
    {
      nonBinaryGuid = value;
    }

    /// <summary>
    /// True for 3.25 and above in major version 3 and for any higher major version. For example,
    /// 3.24 gives false, while 3.25 and 4.0 give true.
    /// </summary>
    public bool Is_3_25_OrHigher
    {
      get
      {
        return (DetailedVersion.Major == 3 && DetailedVersion.Minor >= 25) ||
               (DetailedVersion.Major > 3);
      }
    }

    public bool Is_3_35_OrHigher
    {
      get
      {
        return (DetailedVersion.Major == 3 && DetailedVersion.Minor >= 35) ||
               (DetailedVersion.Major > 3);
      }
    }
  }
}
