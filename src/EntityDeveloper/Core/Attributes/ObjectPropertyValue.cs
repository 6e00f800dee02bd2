using System.Runtime.Serialization;

namespace EntityDeveloper
{
  /// <summary>
  /// A value given to one slot. It starts at the slot's default value and does not follow later
  /// changes to that default.
  /// </summary>
  [DataContract(IsReference = true)]
  public class ObjectPropertyValue
  {
    [DataMember] private readonly ObjectProperty property;

    public ObjectPropertyValue(ObjectProperty property)
    {
      this.property = property;
      Value = property.DefaultValue;
    }

    public ObjectProperty Property
    {
      get { return property; }
    }

    [DataMember]
    public object Value { get; set; }

    public override string ToString()
    {
      return property.Name + " = " + Value;
    }
  }
}
