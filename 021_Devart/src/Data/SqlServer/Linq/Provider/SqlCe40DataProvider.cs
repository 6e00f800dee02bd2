/*
 * Connects SQL Server Compact 4.0 to the LINQ provider framework by overriding the factory members
 * of DataProvider. Only the provider name and the DataSourceInfo instance pick the 4.0 variant.
 * Type system, materializer, schema building, method-call conversion and submit commands reuse the
 * shared SQL Server engine classes. TypeProvider creates its type system on first use and keeps it
 * in a field, which CreateMethodCallConverter passes on.
 */
using System;
using System.Data.Common;

using Devart.Data.Linq;
using Devart.Data.Linq.Engine;

using Devart.Data.SqlServer.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Provider
{
  /// <summary>
  /// Describes internal provider that implements all necessary LINQ to SQL connectivity.
  /// </summary>
  public class SqlCe40DataProvider : DataProvider
  {
    #region Construction
    public SqlCe40DataProvider()
      : base()
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the name of underlying provider (System.Data.SqlServerCe.4.0).
    /// </summary>
    protected internal override string ProviderName { get { return "System.Data.SqlServerCe.4.0"; } }

    /// <summary>
    /// Static instance read through the type name, so all instances of this provider share one data
    /// source description.
    /// </summary>
    internal override DataSourceInfo DataSourceInfo { get { return SqlCe40DataSourceInfo.InvariantInfo; } }

    /// <summary>
    /// Cache behind TypeProvider; it is null until that getter runs once.
    /// </summary>
    DataSourceInfo.TypeSystemProvider providerTypes;
    internal override DataSourceInfo.TypeSystemProvider TypeProvider
    {
      get 
      {
        // Requires the 4.0 data source info to be a SqlDataSourceInfo; if it is not, the cast
        // throws InvalidCastException.
        if (providerTypes == null)
          providerTypes = new SqlDataSourceInfo.SqlTypeSystemProvider((SqlDataSourceInfo)DataSourceInfo);
        return providerTypes;
      }
    }

    #endregion

    #region Methods
    protected override void ProcessParameterValue(DbParameter parameter, Type clrType, ProviderType providerType, object value)
    {
      // Null turns into DBNull.Value so the base parameter handling receives a SQL NULL and not a
      // missing value.
      if (value == null)
        value = System.DBNull.Value;
      base.ProcessParameterValue(parameter, clrType, providerType, value);
    }

    #region Create...
    protected override IProviderNamingUtils CreateNamingUtils()
    {
      return null;
    }

    protected override IBaseDataTypeGenerator CreateDataTypeGenerator()
    {
      return null;
    }

    internal override SqlBuilder CreateSqlBuilder()
    {
      return null;
    }

    internal override IMaterializerHelper CreateMaterializerHelper()
    {
      return SqlMaterializerHelper.Instance;
    }

    internal override SqlSchemaBuilder CreateSchemaBuilder()
    {
      return new SqlServerSchemaBuilder(SqlFactory);
    }

    internal override DbMethodCallConverter CreateMethodCallConverter(SqlFactory sql)
    {
      // Always false here: geometry values are not treated as geography.
      bool geometryIsGeography = false;

      // Uses the field directly, which is non-null only after TypeProvider has been read at least
      // once.
      return new SqlMethodCallConverter(sql, DataSourceInfo, providerTypes, geometryIsGeography);
    }

    internal override ISubmitCommandBuilder CreateSubmitCommandBuilderInternal(IKeyGeneratorManager keyGeneratorManager)
    {
      // The submit builder gets this provider, its data source info and the supplied key generator
      // manager.
      return new SqlSubmitCommandBuilder(this, DataSourceInfo, keyGeneratorManager);
    }
    #endregion

    #endregion
  }
}
