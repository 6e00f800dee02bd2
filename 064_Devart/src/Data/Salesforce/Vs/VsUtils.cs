/*
 * Holds fixed Guids for the package and the provider factory, plus an extension that reads every
 * public static field of a type through reflection and returns the values as an int array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Data.AdoDotNet;
using Microsoft.VisualStudio.Data.Services;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.Data.Salesforce.Vs
{
  internal static class ProviderIds
  {
    public const string PackageIdString = "7768FAA7-5107-4F2C-B6B4-BCFD567BAF0D";
    public static readonly Guid ProviderFactoryGuid = new Guid("C04674F2-0277-4CEB-A788-BF853A19565B");
  }

  static class TypeExtensions
  {
    public static Array GetConstantValues(this Type type)
    {
      List<int> fieldValues = new List<int>();
      System.Reflection.FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);

      // FieldInfo.GetValue ignores its argument for static fields, so the object passed makes no
      // difference.
      object instance = type.GetType();

      foreach (System.Reflection.FieldInfo fieldInfo in fields)
      {
        // The unboxing cast throws InvalidCastException for a field holding a string, a long or
        // any other non-int value.
        fieldValues.Add((int)fieldInfo.GetValue(instance));
      }

      return fieldValues.ToArray();
    }
  }
}
