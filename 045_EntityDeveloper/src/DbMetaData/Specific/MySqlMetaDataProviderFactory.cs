/*
 * Chooses the MySQL metadata provider class from the server version and passes on two mapping
 * flags read from the connection string builder. Create tests the version ranges in order and
 * returns the first match, falling back to MySql564MetaDataProvider for any version that no range
 * catches.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace EntityDeveloper.DbMetaData.Specific
{
  public class MySqlMetaDataProviderFactory: IMetaDataProviderFactory
  {
    /// <summary>
    /// Returns false when the builder is null, when the key holds null, or when reading or casting
    /// throws, as happens when the stored value is not a boxed bool.
    /// </summary>
    private bool GetTinyAsBoolean(DbConnectionStringBuilder connectionStringBuilder) {
      try {
        return connectionStringBuilder != null && connectionStringBuilder["TinyAsBoolean"] != null
                 ? (bool) connectionStringBuilder["TinyAsBoolean"]
                 : false;
      } catch {
      }
      return false;
    }

    private bool GetBinaryAsGuid(DbConnectionStringBuilder connectionStringBuilder) {
      try {
        return connectionStringBuilder != null && connectionStringBuilder["BinaryAsGuid"] != null
                 ? (bool) connectionStringBuilder["BinaryAsGuid"]
                 : false;
      } catch {
      }
      return false;
    }

    #region IMetaDataProviderFactory Members

    public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
    {
      // Traced ranges: below 5 goes to MySql3x_41; 5.0 to MySql50; 5.1 through 5.5.2 to MySql51;
      // 5.5.3 through 5.6.3 to MySql553; 5.6.4 and 5.7 or later to MySql564; 6.x to MySql51; 7 and
      // above to MySql564.
      if (version.Major < 5)
      {
       return new MySql3x_41MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
      }
      else if(version.Major==5 && version.Minor==0)
      {
        return new MySql50MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
      }
      else if (version.Major == 5)
      {
        // Version.Build is -1 when the version has only two parts, so 5.5 matches here (-1 < 3),
        // while 5.6 lands in the MySql553 branch below.
        if(version.Minor>=1 && version.Minor<5 || (version.Minor==5 && version.Build<3))
        {
          return new MySql51MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
        }
      }
      if(version.Major==5)
      {
        if(version.Minor == 5 && version.Build>=3 || (version.Minor==6 && version.Build<4))
        {
          return new MySql553MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
        }
      }
      if (version.Major == 5)
      {
        if (version.Minor == 6 && version.Build >= 4 || version.Minor>6)
        {
          return new MySql564MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
        }
      }
      if (version.Major == 6)
      {
        // Major version 6 goes back to the MySql51 provider rather than the newest one.
        return new MySql51MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
      }
      
      return new MySql564MetaDataProvider(MySqlServerInfo.Instance, connection, GetTinyAsBoolean(connectionStringBuilder), GetBinaryAsGuid(connectionStringBuilder));
    }

    #endregion
  }
}
