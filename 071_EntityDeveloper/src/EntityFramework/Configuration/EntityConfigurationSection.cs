/*
 * Typed, read-only access to optional section settings: a core assemblies path, plus a NuGet
 * package version and a NuGet source for each of MySql, PgSql, Oracle and SQLite. Each getter
 * reads the raw value by key through the base indexer and casts it to string.
 */
using System.Configuration;

namespace EntityDeveloper.EntityFramework.Configuration
{
  public class EntityConfigurationSection : EntityDeveloper.Configuration.ProviderConfigurationSection
  {
    /// <summary>
    /// The key in each ConfigurationProperty attribute must equal the key used in its getter, so
    /// renaming one without the other breaks the lookup. IsRequired = false lets the section load
    /// when the attribute is absent.
    /// </summary>
    [ConfigurationProperty("core-assemblies-path", IsRequired = false)]
    public string AssembliesPath
    {
      get
      {
        return ((string)base["core-assemblies-path"]);
      }
    }

    [ConfigurationProperty("mysql_nuget_version", IsRequired = false)]
    public string MySqlNugetVersion
    {
      get
      {
        return ((string)base["mysql_nuget_version"]);
      }
    }

    [ConfigurationProperty("pgsql_nuget_version", IsRequired = false)]
    public string PgSqlNugetVersion
    {
      get
      {
        return ((string)base["pgsql_nuget_version"]);
      }
    }

    [ConfigurationProperty("oracle_nuget_version", IsRequired = false)]
    public string OracleNugetVersion
    {
      get
      {
        return ((string)base["oracle_nuget_version"]);
      }
    }

    [ConfigurationProperty("sqlite_nuget_version", IsRequired = false)]
    public string SQLiteNugetVersion
    {
      get
      {
        return ((string)base["sqlite_nuget_version"]);
      }
    }

    [ConfigurationProperty("mysql_nuget_source", IsRequired = false)]
    public string MySqlNugetSource
    {
      get
      {
        return ((string)base["mysql_nuget_source"]);
      }
    }

    [ConfigurationProperty("oracle_nuget_source", IsRequired = false)]
    public string OracleNugetSource
    {
      get
      {
        return ((string)base["oracle_nuget_source"]);
      }
    }

    [ConfigurationProperty("pgsql_nuget_source", IsRequired = false)]
    public string PgSqlNugetSource
    {
      get
      {
        return ((string)base["pgsql_nuget_source"]);
      }
    }

    [ConfigurationProperty("sqlite_nuget_source", IsRequired = false)]
    public string SQLiteNugetSource
    {
      get
      {
        return ((string)base["sqlite_nuget_source"]);
      }
    }
  }
}
