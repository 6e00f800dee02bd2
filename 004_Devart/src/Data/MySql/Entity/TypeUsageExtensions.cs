/*
 * Derives a MySqlDataType from an EDM type usage. The primitive kind is read through FacetReader
 * and, together with the type name, decides the result: only a binary type named exactly
 * rowversion yields DateTimeType, and everything else yields Unknown.
 */
using System;
using System.Data.Common;
using System.Data.Metadata.Edm;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
  internal static class TypeUsageExtensions
  {
    internal static MySqlDataType GetEntityDbType(this TypeUsage type)
    {
      PrimitiveTypeKind primitiveKind;
      // A usage whose primitive kind cannot be read throws InvalidOperationException naming the
      // usage.
      if (!FacetReader.TryGetPrimitiveTypeKind(type, out primitiveKind))
        throw new InvalidOperationException(string.Format("MySqlEntityDbType detection failed: Unexpected TypeUsage: '{0}'.", type));

      string name = type.EdmType.Name;
      return GetEntityDbType(primitiveKind, name);
    }

    private static MySqlDataType GetEntityDbType(PrimitiveTypeKind primitiveKind, string name)
    {
      if ((primitiveKind == PrimitiveTypeKind.Binary) && (name == "rowversion"))
        return MySqlDataType.DateTimeType;

      return MySqlDataType.Unknown;
    }
  }
}
