using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace EntityDeveloper
{
  public static class EnumNames
  {
    // The members of an enum as the property grid shows them: the Description text where a member
    // has one (CustomMemberNameEnumConverter), else its name; in declaration order.
    public static string[] GetCustomEnumNames(this Type enumType)
    {
      return enumType.GetFields(BindingFlags.Public | BindingFlags.Static)
        .Select(f =>
        {
          DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(DescriptionAttribute));
          return description != null ? description.Description : f.Name;
        })
        .ToArray();
    }
  }
}
