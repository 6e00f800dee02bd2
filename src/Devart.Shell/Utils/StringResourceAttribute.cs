using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Devart.Shell.Utils
{
  // Names one string of a resource class (a class with a static ResourceManager property).
  [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
  public sealed class StringResourceAttribute : Attribute
  {
    private readonly Type resourceType;
    private readonly string name;

    public StringResourceAttribute(Type resourceType, string name)
    {
      this.resourceType = resourceType;
      this.name = name;
    }

    public string GetValue()
    {
      // An unknown or empty name gives an empty text.
      if (resourceType == null || string.IsNullOrEmpty(name))
        return string.Empty;
      PropertyInfo property = resourceType.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
      ResourceManager manager = property == null ? null : property.GetValue(null, null) as ResourceManager;
      return (manager == null ? null : manager.GetString(name, CultureInfo.CurrentUICulture)) ?? string.Empty;
    }
  }
}
