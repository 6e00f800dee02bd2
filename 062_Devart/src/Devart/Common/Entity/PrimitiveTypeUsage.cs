using System.Diagnostics.CodeAnalysis;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Pairs a primitive type kind with a numeric store type code, for error reporting and type
  /// mapping.
  /// </summary>
  internal class PrimitiveTypeUsage : ITypeMapping
  {
    private PrimitiveTypeKind typeKind;
    /// <summary>
    /// The store type code is a provider-specific integer that is not checked here.
    /// </summary>
    private int databaseType;

    public PrimitiveTypeUsage(PrimitiveTypeKind typeKind, int databaseType)
    {
      this.SetTypeKind(typeKind);
      this.SetDatabaseType(databaseType);
    }

    /// <summary>Gets the Entity Framework type of this object.</summary>
    public PrimitiveTypeKind GetTypeKind()
    {
      return typeKind;
    }

    /// <summary>Sets the Entity Framework type of this object.</summary>
    public void SetTypeKind(PrimitiveTypeKind value)
    {
      typeKind = value;
    }

    /// <summary>Gets the type of this object in the data store.</summary>
    public int GetDatabaseType()
    {
      return databaseType;
    }

    /// <summary>Sets the type of this object in the data store.</summary>
    public void SetDatabaseType(int value)
    {
      databaseType = value;
    }
  }
}
