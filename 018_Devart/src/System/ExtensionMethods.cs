/*
 * Supplies string and reflection helpers that reproduce familiar Type methods on top of TypeInfo.
 * The method and constructor lookups match parameter types exactly, return null when nothing fits
 * and throw if given a binder or modifiers object. GetConstructor draws its candidates from a lazy
 * iterator, so that iterator's checks run only as the search loop pulls constructors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace System
{
  /// <summary>
  /// Wrapper class for some of the remarkable methods that are missing in .Net
  /// </summary>
  static class StringExtensions
  {
#region Methods

    /// <summary>
    /// Returns the result of String.Compare: negative, zero or positive as x sorts before, equal to
    /// or after y.
    /// </summary>
    public static int
    Compare(string x, string y, Boolean ignoreCase, CultureInfo cultureInfo)
    {
      return String.Compare(x, y, ignoreCase);
    }
#endregion
  }





/// <summary>
  /// Wrapper class for some type functionality that is missing in .Net
  /// </summary>
  static partial class TypeExtensions
  {
#region Methods

    public static 
    Boolean
    IsInstanceOfType(
      this Type targetType,
      Object    value
    )
    {
      // A null value gives false; otherwise the runtime type must be assignable, so typeof(object)
      // with "a" gives true.
      return
        value != null
        && targetType.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo());
    }

    public static 
    Boolean
    IsSubclassOf(
      this Type childType,
      Type      parentType
    )
    {
      // A null parent gives false instead of throwing, and a type is never its own subclass.
      return
        parentType != null
        && childType.GetTypeInfo().IsSubclassOf(parentType);
    }

    public static
    MethodInfo
    GetMethod(
      this Type     type,
      String        name,
      BindingFlags  bindingAttr,
      Object        binder,
      Type[]        types,
      Object        modifiers
    )
    {
      // Matches the exact name and the exact, ordered list of parameter types with no widening;
      // the first match in GetMethods order wins.
      Func<MethodInfo, Boolean> selector =
        (x) =>
          x.Name == name
          && x.GetParameters().Select(p => p.ParameterType).SequenceEqual(types);

      if (binder != null)
      {
        // GetMethod reports this case with NotSupportedException, while GetConstructor below uses
        // NotImplementedException.
        throw new NotSupportedException("Specifying not null binder is not supported");
      }

      if (modifiers != null)
      {
        throw new NotSupportedException("Specifying not null modifiers is not supported");
      }

      MethodInfo result;

      result = type
        .GetMethods(bindingAttr)
        .Where(selector)
        .FirstOrDefault();

      return result;
    }

    public static
    ConstructorInfo
    GetConstructor(
      this Type     type,
      BindingFlags  bindingAttr,
      Object        binder,
      Type[]        types,
      Object        modifiers
    )
    {
      if (binder != null)
      {
        throw new NotImplementedException("Specifying not null binder is not supported");
      }

      if (modifiers != null)
      {
        throw new NotImplementedException("Not null modifiers is not supported");
      }

      foreach (
        ConstructorInfo ctor
        in
        EnumerateConstructors(type, bindingAttr)
      )
      {
        Boolean match;
        ParameterInfo[] parameters = ctor.GetParameters();

        // A length mismatch skips a constructor before any type is compared; with types {int}, a
        // (long) constructor fails on type equality and an (int, int) one fails on length.
        if (parameters.Length != types.Length)
        {
          continue;
        }

        match = true;

        // The loop stops at the first differing parameter, because match turns false.
        for (Int32 i = 0; i < parameters.Length && match; ++i)
        {
          match &= parameters[i].ParameterType.Equals(types[i]);
        }

        if (match)
        {
          return ctor;
        }
      }

      return null;
    }

    /// <summary>
    /// Here a default constructor means a static one, counted only when Static is requested; a
    /// second such constructor throws InvalidOperationException during enumeration, and non-public
    /// constructors are never yielded.
    /// </summary>
    private static
    IEnumerable<ConstructorInfo>
    EnumerateConstructors(
      Type          type,
      BindingFlags  bindingAttr)
    {
      Boolean foundDefault;

      foundDefault = false;

      foreach (ConstructorInfo ctor in type.GetTypeInfo().DeclaredConstructors)
      {
        var isDefaultCtor
          = ctor.IsStatic
          && (bindingAttr & BindingFlags.Static) != 0;
        
        if (isDefaultCtor && foundDefault)
        {
          throw new InvalidOperationException("More then one default constructor defined.");
        }

        foundDefault |= isDefaultCtor;

        if (
          ctor.IsPublic
          && (
            (isDefaultCtor && (bindingAttr & BindingFlags.Static) != 0)
            || (!isDefaultCtor && (bindingAttr & BindingFlags.Instance) != 0)
          )
        )
        {
          yield return ctor;
        }
      }
    }

    public static
    Object[]
    GetCustomAttributes(
      this Type type,
      Type      attributeType,
      Boolean   inherit)
    {
      // Copies the attributes into a new array on every call.
      return
        type
          .GetTypeInfo()
          .GetCustomAttributes(attributeType, inherit)
          .ToArray();
    }

    #region GetTypeCode method

    /// <summary>
    /// Returns the TypeCode for the specified type.
    /// </summary>
    /// <param name="type">The System.Type whose TypeCode will be returned.</param>
    /// <returns>The TypeCode for the specified type.</returns>
    public static TypeCode GetTypeCode(Type type)
    {
      // Null gives Empty, and an enum is first reduced to its underlying type, so an enum declared
      // as byte gives Byte.
      if (type == null)
        return TypeCode.Empty;
      if (type.IsEnum)
        type = Enum.GetUnderlyingType(type);
      if (type == typeof(System.SByte))
        return TypeCode.SByte;
      if (type == typeof(System.Int16))
        return TypeCode.Int16;
      if (type == typeof(System.Int32))
        return TypeCode.Int32;
      if (type == typeof(System.Int64))
        return TypeCode.Int64;
      if (type == typeof(System.Byte))
        return TypeCode.Byte;
      if (type == typeof(System.UInt16))
        return TypeCode.UInt16;
      if (type == typeof(System.UInt32))
        return TypeCode.UInt32;
      if (type == typeof(System.UInt64))
        return TypeCode.UInt64;
      if (type == typeof(System.Single))
        return TypeCode.Single;
      if (type == typeof(System.Double))
        return TypeCode.Double;
      if (type == typeof(System.Decimal))
        return TypeCode.Decimal;
      if (type == typeof(System.String))
        return TypeCode.String;
      if (type == typeof(System.DateTime))
        return TypeCode.DateTime;
      if (type == typeof(System.Boolean))
        return TypeCode.Boolean;
      if (type == typeof(System.Char))
        return TypeCode.Char;
      // Any type not listed falls through to Object, including Guid, DBNull and nullable types
      // such as int?.
      return TypeCode.Object;
    }
    #endregion
  #endregion
  }
}
