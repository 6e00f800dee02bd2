using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // One attribute put on a model object: the constructor chosen and the values of its parameters
  // and properties.
  [DataContract(IsReference = true)]
  public class AttributeValue
  {
    [DataMember] private readonly AttributeConstructor constructor;
    [DataMember] private readonly List<ObjectPropertyValue> constructorParameters;
    [DataMember] private readonly List<ObjectPropertyValue> properties;

    /// <summary>
    /// Every slot starts at its default value. The lists are built once, in the constructor's
    /// parameter order and the type's property order, so slots added to the type later get no value
    /// here.
    /// </summary>
    public AttributeValue(AttributeConstructor constructor)
    {
      this.constructor = constructor;
      constructorParameters = constructor.ConstructorParameters.Select(p => new ObjectPropertyValue(p)).ToList();
      properties = constructor.AttributeType.Properties.Select(p => new ObjectPropertyValue(p)).ToList();
    }

    public AttributeConstructor Constructor
    {
      get { return constructor; }
    }

    public List<ObjectPropertyValue> ConstructorParameters
    {
      get { return constructorParameters; }
    }

    public List<ObjectPropertyValue> Properties
    {
      get { return properties; }
    }

    public override string ToString()
    {
      return constructor.AttributeType.Name;
    }
  }
}
