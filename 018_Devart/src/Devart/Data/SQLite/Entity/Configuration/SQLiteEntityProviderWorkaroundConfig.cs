/*
 * Exposes workaround switches for the SQLite Entity provider. The four boolean properties have no
 * storage of their own: they read and write the shared Common.Entity.EntityConfig.Workarounds
 * object, so a change made through this instance shows up there. ProviderManifestToken is
 * different: it keeps a per-instance SQLiteStorage built from a version token.
 */
using System;

namespace Devart.Data.SQLite.Entity.Configuration
{
  public class SQLiteEntityProviderWorkaroundConfig
  {
    internal SQLiteEntityProviderWorkaroundConfig()
    {
    }

    public bool IgnoreSchemaName
    {
      get { return Common.Entity.EntityConfig.Workarounds.IgnoreSchemaName; }
      set { Common.Entity.EntityConfig.Workarounds.IgnoreSchemaName = value; }
    }

    public bool IgnoreDboSchemaName
    {
      get { return Common.Entity.EntityConfig.Workarounds.IgnoreDboSchemaName; }
      set { Common.Entity.EntityConfig.Workarounds.IgnoreDboSchemaName = value; }
    }

    public bool DisableQuoting
    {
      get { return Common.Entity.EntityConfig.Workarounds.DisableQuoting; }
      set { Common.Entity.EntityConfig.Workarounds.DisableQuoting = value; }
    }

    public bool UseInvariantProviderManifestToken
    {
      get { return Common.Entity.EntityConfig.Workarounds.UseInvariantProviderManifestToken; }
      set { Common.Entity.EntityConfig.Workarounds.UseInvariantProviderManifestToken = value; }
    }

    public string ProviderManifestToken
    {
      // When no storage is set, this reads as String.Empty, so setting null or "" and reading it
      // back both give an empty string.
      get { return ExplicitStorage == null ? String.Empty : ExplicitStorage.VersionToken; }
      set
      {
        if (String.IsNullOrEmpty(value))
        {
          ExplicitStorage = null;
          return;
        }

        // The storage is rebuilt only when the token differs from the current one, so assigning
        // the same token again keeps the existing storage.
        if (ExplicitStorage == null || ExplicitStorage.VersionToken != value)
        {
          // Clearing first means that if CreateStorage throws, ExplicitStorage is left null rather
          // than still holding the storage for the old token.
          ExplicitStorage = null;
          ExplicitStorage = SQLiteStorageFactory.Instance.CreateStorage(value);
        }
      }
    }

    internal SQLiteStorage ExplicitStorage { get; set; }
  }
}
