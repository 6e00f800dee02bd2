/*
 * Builds, but does not throw, an InvalidOperationException whose message names the unexpected
 * value. Each factory method covers one kind of value, and the caller decides whether to throw the
 * returned exception.
 */
using System;

namespace Devart.Common.Entity
{
  internal static class UnexpectedErrors
  {
    internal static Exception CreateUnexpectedExpressionKind(DbExpressionKind kind)
    {
      return new InvalidOperationException(string.Format("Unexpected expression kind '{0}'.",
        (object) kind));
    }

    internal static Exception CreateUnexpectedCommandTreeKind(DbCommandTreeKind kind)
    {
      return new InvalidOperationException(
          string.Format("Unexpected command tree kind '{0}'.",
            (object) kind));
    }

    internal static Exception CreateUnexpectedLikeType(LikeType likeType)
    {
      // likeType is passed without the object cast used elsewhere; it is boxed the same way.
      return new InvalidOperationException(string.Format("Unexpected like type '{0}'.", likeType));
    }

    internal static Exception CreateUnexpectedPrimitiveTypeKind(PrimitiveTypeKind typeKind)
    {
      return new InvalidOperationException(string.Format("Unexpected primitive type kind '{0}'.",
        (object) typeKind));
    }

    internal static Exception CreateUnexpectedTypeUsage(ITypeMapping typeUsage)
    {
      // The message reads both GetTypeKind and GetDatabaseType. A null typeUsage throws
      // NullReferenceException here before any exception is returned.
      return new InvalidOperationException(string.Format("Unexpected type usage: PrimitiveTypeKind '{0}', DatabaseSpecificType: '{1}'.", typeUsage.GetTypeKind(), typeUsage.GetDatabaseType()));
    }
  }
}
