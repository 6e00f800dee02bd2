using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  /// <summary>
  /// One public constructor of an attribute type, kept as its parameter slots. IsReference keeps
  /// the link back to the owning type as one shared object when serialized.
  /// </summary>
  [DataContract(IsReference = true)]
  public class AttributeConstructor
  {
    [DataMember] private AttributeType attributeType;
    [DataMember] private readonly List<ObjectProperty> constructorParameters = new List<ObjectProperty>();

    public AttributeConstructor(AttributeType attributeType)
    {
      this.attributeType = attributeType;
    }

    public AttributeType AttributeType
    {
      get { return attributeType; }
      set { attributeType = value; }
    }

    public List<ObjectProperty> ConstructorParameters
    {
      get { return constructorParameters; }
    }

    public override string ToString()
    {
      // A parameter whose type no longer resolves shows only its name, e.g. "Size(Int32 length,
      // name)".
      return attributeType.Name + "(" + string.Join(", ", constructorParameters.ConvertAll(p => p.PropertyType != null ? p.PropertyType.Name + " " + p.Name : p.Name)) + ")";
    }
  }
}
