using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.NHibernate
{
  // What a cache holds besides the entity: all its properties or the non-lazy ones only (the "include" attribute).
  public enum HibernateCacheInclude
  {
    All,
    NonLazy
  }

  // The naming strategy of a field access ("field.pascalcase-underscore": the field of Name is _Name).
  public enum HibernateNamingStrategy
  {
    Camelcase,
    CamelcaseUnderscore,
    Lowercase,
    LowercaseUnderscore,
    PascalcaseUnderscore,
    PascalcaseMUnderscore,
    PascalcaseM
  }

  // Mapping attributes of a class that the reader takes over from hbm.xml files.
  public partial class HibernateClass
  {
    [DataMember] private string catalog;
    [DataMember] private string entityMode;
    [DataMember] private string rowId;

    [Category("Source")]
    [DisplayName("Catalog")]
    [DefaultValue(null)]
    public string Catalog
    {
      get { return catalog; }
      set { SetField(ref catalog, value, "Catalog"); }
    }

    [Category("Source")]
    [DisplayName("Entity Mode")]
    [DefaultValue(null)]
    public string EntityMode
    {
      get { return entityMode; }
      set { SetField(ref entityMode, value, "EntityMode"); }
    }

    [Category("Source")]
    [DisplayName("Row Id")]
    [DefaultValue(null)]
    public string RowId
    {
      get { return rowId; }
      set { SetField(ref rowId, value, "RowId"); }
    }

    /// <summary>
    /// Equal values, null equal to null, raise no notifications; Changing goes out before the field
    /// changes and Changed after.
    /// </summary>
    private void SetField(ref string field, string value, string propertyName)
    {
      if (field == value)
        return;
      SendPropertyChanging(propertyName);
      field = value;
      SendPropertyChanged(propertyName);
    }
  }

  public partial class HibernateJoinTable
  {
    [DataMember] private string catalog;

    [DisplayName("Catalog")]
    [DefaultValue(null)]
    public string Catalog
    {
      get { return catalog; }
      set
      {
        if (catalog != value)
        {
          SendPropertyChanging("Catalog");
          catalog = value;
          SendPropertyChanged("Catalog");
        }
      }
    }
  }

  public partial class HibernateCache
  {
    [DataMember] private HibernateCacheInclude includeMode;

    [DisplayName("Include")]
    [Description("Whether the cache holds all properties of the entity or the non-lazy ones only.")]
    [DefaultValue(HibernateCacheInclude.All)]
    public HibernateCacheInclude IncludeMode
    {
      get { return includeMode; }
      set
      {
        if (includeMode != value)
        {
          SendPropertyChanging("IncludeMode");
          includeMode = value;
          SendPropertyChanged("IncludeMode");
        }
      }
    }
  }

  public partial class HibernateMethod
  {
    [DataMember] private bool isCallable;
    [DataMember] private bool isCountable;

    // The query calls a stored procedure ("callable" sql-query).
    [Browsable(false)]
    public bool IsCallable
    {
      get { return isCallable; }
      set
      {
        if (isCallable != value)
        {
          SendPropertyChanging("IsCallable");
          isCallable = value;
          SendPropertyChanged("IsCallable");
        }
      }
    }

    // The query returns a row count.
    [Browsable(false)]
    public bool IsCountable
    {
      get { return isCountable; }
      set
      {
        if (isCountable != value)
        {
          SendPropertyChanging("IsCountable");
          isCountable = value;
          SendPropertyChanged("IsCountable");
        }
      }
    }
  }

  public partial class CollectionId
  {
    [DataMember] private string table;

    [Browsable(false)]
    public string Table
    {
      get { return table; }
      set
      {
        if (table != value)
        {
          SendPropertyChanging("Table");
          table = value;
          SendPropertyChanged("Table");
        }
      }
    }
  }

  // Extended (user-defined) properties of model objects, by name.
  internal static class ExtendedPropertyExtensions
  {
    public static bool IsPropertyExist(this ModelObjectBase obj, string name)
    {
      return FindProperty(obj, name) != null;
    }

    /// <summary>
    /// Null both when the property does not exist and when its value is null; IsPropertyExist tells
    /// the two apart.
    /// </summary>
    public static object GetProperty(this ModelObjectBase obj, string name)
    {
      ExtendedObjectProperty property = FindProperty(obj, name);
      return property != null ? property.GetValue(obj) : null;
    }

    private static ExtendedObjectProperty FindProperty(ModelObjectBase obj, string name)
    {
      // An object not yet in a model has no extended properties.
      if (obj.Model == null)
        return null;
      ExtendedObjectProperties properties = obj.Model.ExtendedPropertiesStorage.GetProperties(obj);
      return properties != null ? properties.FindProperty(name) : null;
    }
  }
}

namespace EntityDeveloper.NHibernate.Serialization.Extensions
{
  // Attribute texts of mapping files: empty or unknown texts give the default.
  internal static class StringExtensions
  {
    /// <summary>
    /// A null value gives defaultValue.
    /// </summary>
    public static T ToEnum<T>(this string value, T defaultValue) where T : struct
    {
      T result;
      // Dashes are dropped and case is ignored, so "non-lazy" parses as NonLazy and
      // "pascalcase-m-underscore" as PascalcaseMUnderscore. Enum.TryParse also takes numeric text
      // such as "7", even when no member has that number.
      return value != null && Enum.TryParse(value.Replace("-", ""), true, out result) ? result : defaultValue;
    }

    public static bool ToBool(this string value, bool defaultValue)
    {
      bool result;
      // Only "true" or "false" in any case parse; null, "1" or "yes" give defaultValue.
      return bool.TryParse(value, out result) ? result : defaultValue;
    }
  }
}
