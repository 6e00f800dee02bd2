using System;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A named, typed slot: an attribute constructor parameter, an attribute property or a template
  // property.
  [DataContract(IsReference = true)]
  public class ObjectProperty
  {
    [DataMember] private string name;
    /// <summary>
    /// The type is held as its assembly-qualified name so it serializes as text. PropertyType gives
    /// null when that name no longer resolves, and callers must allow for that.
    /// </summary>
    [DataMember] private string typeName;

    public ObjectProperty(string name, Type propertyType)
    {
      this.name = name;
      PropertyType = propertyType;
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public Type PropertyType
    {
      get { return typeName != null ? Type.GetType(typeName) : null; }
      set { typeName = value != null ? value.AssemblyQualifiedName : null; }
    }

    [DataMember]
    public object DefaultValue { get; set; }

    public override string ToString()
    {
      return name;
    }
  }
}
