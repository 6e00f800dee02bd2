using System.Data;
using Devart.Data.Linq.Engine;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
  // The names the type system provider and the method converter call the helper's type makers by.
  internal partial class SqlTypeSystemProviderHelper
  {
    public static ProviderType GetProviderType(SqlDbType type)
    {
      return CreateType(type);
    }

    public static ProviderType GetProviderType(SqlDbType type, int size)
    {
      return CreateType(type, size);
    }

    public static ProviderType GetProviderType(SqlDbType type, int size, int scale)
    {
      return CreateType(type, size, scale);
    }

    public static ProviderType ParseProviderType(string typeName, bool isRuntimeClrType)
    {
      return Parse(typeName, isRuntimeClrType);
    }

    public static SqlDbType ToSqlDbType(SqlProviderType type)
    {
      return type.SqlDbType;
    }

    // The most precise type of the type's family (the type itself for a family of one).
    public static SqlDbType GetMostPreciseType(SqlProviderType type)
    {
      switch (GetUICategory(type))
      {
        case SqlDbType.Int:
          return type.SqlDbType == SqlDbType.Int || type.SqlDbType == SqlDbType.BigInt ? SqlDbType.BigInt : SqlDbType.Int;
        case SqlDbType.Decimal:
          return type.SqlDbType == SqlDbType.Real || type.SqlDbType == SqlDbType.Float ? SqlDbType.Float : SqlDbType.Decimal;
        case SqlDbType.Char:
          return SqlDbType.NChar;
        case SqlDbType.VarChar:
          return SqlDbType.NVarChar;
        case SqlDbType.Text:
          return SqlDbType.NText;
        default:
          return type.SqlDbType;
      }
    }
  }
}
