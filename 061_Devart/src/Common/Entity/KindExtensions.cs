/*
 * Classifies StoreTypeCode values: IsKnownKind accepts exactly Int16, Int32, Int64, String and
 * DateTime and rejects every other code.
 */
using System;

namespace Devart.Common.Entity
{
  static class KindExtensions
  {
    public static bool IsKnownKind(this StoreTypeCode kind)
    {
      return kind == StoreTypeCode.Int64 || kind == StoreTypeCode.String ||
        kind == StoreTypeCode.Int32 || kind == StoreTypeCode.DateTime ||
        kind == StoreTypeCode.Int16;
    }
    public static bool IsFlagged(this StoreTypeCode kind)
    {
      return false;
    }
  }
}
