using System.Collections.Generic;

namespace EntityDeveloper
{
  // The extended properties a model defines, per kind of model object.
  public class ExtendedPropertiesStorage
  {
    private readonly Dictionary<ExtendedPropertiesOwner, ExtendedObjectProperties> properties = new Dictionary<ExtendedPropertiesOwner, ExtendedObjectProperties>();

    public ExtendedObjectProperties GetProperties(ExtendedPropertiesOwner owner)
    {
      ExtendedObjectProperties result;
      // A kind asked for the first time gets an empty set, which is stored. Later calls then
      // return that same instance.
      if (!properties.TryGetValue(owner, out result))
        properties[owner] = result = new ExtendedObjectProperties();
      return result;
    }

    // The properties of the object's kind; null for an object that can't have any.
    public ExtendedObjectProperties GetProperties(object obj)
    {
      ExtendedPropertiesOwner? owner = GetOwner(obj);
      return owner.HasValue ? GetProperties(owner.Value) : null;
    }

    private static ExtendedPropertiesOwner? GetOwner(object obj)
    {
      // The first match wins. Where one of these types derives from another, the derived check has
      // to stay above it.
      if (obj is ContextModel) return ExtendedPropertiesOwner.ContextModel;
      if (obj is ComplexType) return ExtendedPropertiesOwner.ComplexType;
      if (obj is Class) return ExtendedPropertiesOwner.Class;
      if (obj is EnumType) return ExtendedPropertiesOwner.EnumType;
      if (obj is EnumTypeMember) return ExtendedPropertiesOwner.EnumTypeMember;
      if (obj is Method) return ExtendedPropertiesOwner.Method;
      if (obj is RelationProperty) return ExtendedPropertiesOwner.RelationProperty;
      if (obj is Property) return ExtendedPropertiesOwner.Property;
      if (obj is Association) return ExtendedPropertiesOwner.Association;
      return null;
    }
  }
}
