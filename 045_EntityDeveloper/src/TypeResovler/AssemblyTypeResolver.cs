/*
 * Resolves a property's type by reflecting over one assembly. It looks up namespace.className,
 * finds the named property and reports its type name. It also reports whether the type was
 * Nullable<T> and, for arrays and generic types, an element type name. It returns null when the
 * type or property is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EntityDeveloper.TypeResovler
{
  public class AssemblyTypeResolver : TypeResolver
  {
    private Assembly assembly;

    public AssemblyTypeResolver(Assembly assembly)
    {
      this.assembly = assembly;
    }

    protected override ResolverTypeInfo FindTypeName(string nmspace, string className, string property)
    {
      // Passing false makes a missing type yield null instead of throwing.
      var type = assembly.GetType(String.Format("{0}.{1}", nmspace, className), false);
      if (type != null)
      {
        var prop = type.GetProperty(property);
        if (prop != null)
        {

          bool isNullable = false;
          Type t = prop.PropertyType;
          string elementTypeName = null;

          // Nullable<T> is unwrapped first, so int? is reported as System.Int32 with Nullable set.
          if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
          {
            isNullable = true;
            t = Nullable.GetUnderlyingType(t);
          }

          if (t.IsArray)
          {
            elementTypeName = t.GetElementType().ToString();
          }
          else if (t.IsGenericType)
          {
            // For dictionary-like types the value type is the element, so Dictionary<int,string>
            // gives System.String.
            if ((t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) ||
                  (t.GetGenericTypeDefinition() == typeof(IDictionary<,>)) ||
                  (t.GetGenericTypeDefinition() == typeof(SortedDictionary<,>)) ||
                  (t.GetGenericTypeDefinition() == typeof(SortedList<,>)))
            {
              elementTypeName = t.GetGenericArguments()[1].ToString();
            }
            else if (t.GetGenericArguments().Count() > 0)
            {
              elementTypeName = t.GetGenericArguments()[0].ToString();
            }
          }

          return new ResolverTypeInfo(t.ToString()) { Nullable = isNullable, ElementTypeName = elementTypeName };
        }
      }

      return null;
    }
  }

}
