using System;
using System.Collections.Generic;

namespace EntityDeveloper.EntityFramework
{
  /// <summary>
  /// Maps model data types to SQL Server store types for System.Data.SqlClient. The store types
  /// are read from the Entity Framework's own SQL Server provider for the manifest token.
  /// </summary>
  public class SqlServerManifestProvider : EfManifestProvider
  {
    private static List<StoragePrimitiveType> _primitiveTypes;

    public override string InvariantProviderName
    {
      get { return "System.Data.SqlClient"; }
    }

    // The SQL Server vendor's token until a server is asked.
    public override string DefaultProviderManifestToken
    {
      get { return "2008"; }
    }

    // The token the SQL Server vendor gives a server of that version: from 2012 on "2012" only
    // under Visual Studio with Entity Framework 6, else "2008".
    public override string GetProviderManifestTokenByVersion(string version)
    {
      if (string.IsNullOrEmpty(version))
        return DefaultProviderManifestToken;

      Version serverVersion = SqlServerInfo.Instance.GetVersion(version);
      if (serverVersion.Major >= 11)
        return EntityFrameworkVersion == EntityFrameworkVersion.Version6 && StartupInfo.IsUnderVs ? "2012" : "2008";

      switch (serverVersion.Major)
      {
        case 10:
          return "2008";
        case 9:
          return "2005";
        default:
          return "2000";
      }
    }

    public override List<StoragePrimitiveType> EdmPrimitiveTypes
    {
      get
      {
        if (_primitiveTypes == null)
          _primitiveTypes = ConvertProviderManifest();

        return _primitiveTypes;
      }
    }

    // The store type Entity Framework's SQL Server manifest gives each kind; SQL Server 2000 has no
    // (max) types, so unbounded strings and binaries take its text and image types there.
    public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
    {
      bool max = ProviderManifestToken != "2000";
      switch (typeName)
      {
        case EntityDataType.Binary:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 8000)
            return typeInfo.IsFixedLength ? "binary" : "varbinary";
          typeInfo.MaxLength = -1;
          return max ? "varbinary(max)" : "image";

        case EntityDataType.String:
          typeInfo.Precision = -1;
          typeInfo.Scale = -1;
          if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= (typeInfo.IsUnicode ? 4000 : 8000))
          {
            if (typeInfo.IsFixedLength)
              return typeInfo.IsUnicode ? "nchar" : "char";
            return typeInfo.IsUnicode ? "nvarchar" : "varchar";
          }
          typeInfo.MaxLength = -1;
          if (typeInfo.IsUnicode)
            return max ? "nvarchar(max)" : "ntext";
          return max ? "varchar(max)" : "text";

        case EntityDataType.Decimal:
          typeInfo.MaxLength = -1;
          return "decimal";

        case EntityDataType.DateTimeOffset:
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "datetimeoffset";

        case EntityDataType.Time:
          typeInfo.Scale = -1;
          typeInfo.MaxLength = -1;
          return "time";
      }

      typeInfo.Precision = -1;
      typeInfo.Scale = -1;
      typeInfo.MaxLength = -1;
      switch (typeName)
      {
        case EntityDataType.Boolean:
          return "bit";
        case EntityDataType.Byte:
          return "tinyint";
        // SQL Server has no signed byte, so it is widened.
        case EntityDataType.SByte:
        case EntityDataType.Int16:
          return "smallint";
        case EntityDataType.Int32:
          return "int";
        case EntityDataType.Int64:
          return "bigint";
        case EntityDataType.Double:
          return "float";
        case EntityDataType.Single:
          return "real";
        case EntityDataType.Guid:
          return "uniqueidentifier";
        case EntityDataType.DateTime:
          return "datetime";
        case EntityDataType.Geography:
        case EntityDataType.GeographyCollection:
        case EntityDataType.GeographyLineString:
        case EntityDataType.GeographyMultiLineString:
        case EntityDataType.GeographyMultiPoint:
        case EntityDataType.GeographyMultiPolygon:
        case EntityDataType.GeographyPoint:
        case EntityDataType.GeographyPolygon:
          return "geography";
        case EntityDataType.Geometry:
        case EntityDataType.GeometryCollection:
        case EntityDataType.GeometryLineString:
        case EntityDataType.GeometryMultiLineString:
        case EntityDataType.GeometryMultiPoint:
        case EntityDataType.GeometryMultiPolygon:
        case EntityDataType.GeometryPoint:
        case EntityDataType.GeometryPolygon:
          return "geometry";
        default:
          throw new ArgumentException("typeName");
      }
    }

    protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
    {
      return "System.Data.Entity.SqlServer.SqlProviderServices";
    }
  }
}
