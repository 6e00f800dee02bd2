/*
 * Classifies PrimitiveTypeKind values: IsIntegral is true only for Int16, Int32, Int64, Byte and
 * SByte, and IsUnsupported returns false for every kind.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Common.Entity
{
  internal static class PrimitiveTypeKindExtensions
  {
    public static bool IsIntegral(this PrimitiveTypeKind typeKind)
    {
      return (typeKind == PrimitiveTypeKind.Int32) || (typeKind == PrimitiveTypeKind.Int64) || (typeKind == PrimitiveTypeKind.Int16) || (typeKind == PrimitiveTypeKind.Byte) || (typeKind == PrimitiveTypeKind.SByte);
    }

    public static bool IsUnsupported(this PrimitiveTypeKind typeKind)
    {
      return false;
    }
  }
}
