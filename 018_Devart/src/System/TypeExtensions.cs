/*
 * Provides a Type.GetConstructors(BindingFlags) extension that lazily filters
 * TypeInfo.DeclaredConstructors by the Instance, Static, Public and NonPublic bits and ignores
 * every other flag.
 */
using System.Collections.Generic;
using System.Reflection;

namespace System
{
  internal static partial class TypeExtensions
  {
    public static IEnumerable<ConstructorInfo> GetConstructors(this Type type, BindingFlags flags)
    {
      var instance = ((flags & BindingFlags.Instance) == BindingFlags.Instance);
      var @static = ((flags & BindingFlags.Static) == BindingFlags.Static);
      var instancePublic = ((flags & BindingFlags.Public) == BindingFlags.Public);
      var instanceNonPublic = ((flags & BindingFlags.NonPublic) == BindingFlags.NonPublic);

      // With no Instance or Static bit, or no Public or NonPublic bit, no constructor can match,
      // so the iterator ends empty.
      if (!instance && !@static || !instancePublic && !instanceNonPublic)
        yield break;

      foreach (var current in type.GetTypeInfo().DeclaredConstructors)
      {
        var currentIsNonPublic = current.IsAssembly || current.IsFamily || current.IsFamilyAndAssembly
          || current.IsFamilyOrAssembly || current.IsPrivate;
        // A constructor is skipped if it fails both visibility tests, or if its static-ness
        // matches neither requested bit. With Public|Instance, a private instance constructor
        // fails both visibility tests and is skipped, while a public one passes.
        if (currentIsNonPublic != instanceNonPublic && current.IsPublic != instancePublic
          || current.IsStatic != @static && !current.IsStatic != instance)
          continue;
        yield return current;
      }
    }
  }
}
