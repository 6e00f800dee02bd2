using System.ComponentModel;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
  // A connection string builder's property as the property grid sees it: reads and writes the builder's keyword
  // (the display name); with RefreshOnChange the grid re-reads all properties after a change.
  public class DbConnectionStringBuilderDescriptor : PropertyDescriptor
  {
    private readonly Type componentType, propertyType;
    private readonly bool isReadOnly;

    public DbConnectionStringBuilderDescriptor(string propertyName, Type componentType, Type propertyType, bool isReadOnly, Attribute[] attributes)
      : base(propertyName, attributes)
    {
      this.componentType = componentType;
      this.propertyType = propertyType;
      this.isReadOnly = isReadOnly;
    }

    /// <summary>
    /// Off by default. When set, a change makes the grid re-read every property, for keywords whose
    /// values depend on this one.
    /// </summary>
    public bool RefreshOnChange { get; set; }
    public override Type ComponentType { get { return componentType; } }
    public override Type PropertyType { get { return propertyType; } }
    public override bool IsReadOnly { get { return isReadOnly; } }

    public override bool CanResetValue(object component)
    {
      DbConnectionStringBuilder builder = component as DbConnectionStringBuilder;
      // Only a keyword present in the builder can be reset. A component that isn't a builder never
      // can.
      return builder != null && builder.ShouldSerialize(DisplayName);
    }

    public override object GetValue(object component)
    {
      DbConnectionStringBuilder builder = component as DbConnectionStringBuilder;
      object value;
      // An absent keyword and a component that isn't a builder both read as null.
      return builder != null && builder.TryGetValue(DisplayName, out value) ? value : null;
    }

    public override void ResetValue(object component)
    {
      DbConnectionStringBuilder builder = component as DbConnectionStringBuilder;
      if (builder == null)
        return;
      // Reset takes the keyword out of the string rather than writing a value for it.
      builder.Remove(DisplayName);
      if (RefreshOnChange)
        TypeDescriptor.Refresh(builder);
    }

    public override void SetValue(object component, object value)
    {
      DbConnectionStringBuilder builder = component as DbConnectionStringBuilder;
      if (builder == null)
        return;
      // Setting a DbConnectionStringBuilder keyword to null removes it. So clearing a string
      // property drops the keyword instead of leaving "Key=" in the string.
      if (value is string && propertyType == typeof(string) && ((string)value).Length == 0)
        value = null;
      builder[DisplayName] = value;
      if (RefreshOnChange)
        TypeDescriptor.Refresh(builder);
    }

    public override bool ShouldSerializeValue(object component)
    {
      DbConnectionStringBuilder builder = component as DbConnectionStringBuilder;
      return builder != null && builder.ShouldSerialize(DisplayName);
    }
  }
}
