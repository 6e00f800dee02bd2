/*
 * Base for the provider's type mappings. It adds an integer DatabaseSpecificType and a
 * PrimitiveTypeKind to EF Core's RelationalTypeMapping, so that FindMatchingMapping can match
 * mappings on these two values. Both EF Core Clone overrides route to abstract clone methods,
 * which each subclass implements to carry both values onto the copy.
 */
using System;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal abstract class ProviderTypeMappingBase : RelationalTypeMapping, IStoreTypeDescriptor
  {
    private int databaseSpecificType;
    private PrimitiveTypeKind primitiveTypeKind;

    protected abstract ProviderTypeMappingBase CloneWithStoreType(string storeType, int? size);

    protected abstract ProviderTypeMappingBase CloneWithConverter(ValueConverter converter);

    /// <summary>
    /// The kind is derived from the CLR type through TypeKindConverter, while the protected
    /// overload used for clones takes the kind as given.
    /// </summary>
    protected ProviderTypeMappingBase(string storeType, Type clrType, int databaseSpecificType)
      : base(storeType, clrType, null, false, null)
    {
      PrimitiveTypeKind = TypeKindConverter.GetPrimitiveKindByType(clrType);
      DatabaseSpecificType = databaseSpecificType;
    }

    protected ProviderTypeMappingBase(RelationalTypeMappingParameters parameters,
      PrimitiveTypeKind primitiveTypeKind, int databaseSpecificType)
      : base(parameters)
    {
      PrimitiveTypeKind = primitiveTypeKind;
      DatabaseSpecificType = databaseSpecificType;
    }

    /// <summary>
    /// EF Core asks for these variants when it applies a store type with a size or a value
    /// converter, and both calls defer to the subclass.
    /// </summary>
    public override RelationalTypeMapping Clone(string storeType, int? size)
    {
      return CloneWithStoreType(storeType, size);
    }

    public override CoreTypeMapping Clone(ValueConverter converter)
    {
      return CloneWithConverter(converter);
    }

    public int DatabaseSpecificType
    {
      get { return databaseSpecificType; }
      set { databaseSpecificType = value; }
    }

    public PrimitiveTypeKind PrimitiveTypeKind
    {
      get { return primitiveTypeKind; }
      set { primitiveTypeKind = value; }
    }
  }
}
