using System.Collections.Generic;

namespace EntityDeveloper
{
  // The extended properties of one kind of model object.
  public class ExtendedObjectProperties : List<ExtendedObjectProperty>
  {
    public ExtendedObjectProperty FindProperty(string name)
    {
      return Find(p => p.Name == name);
    }
  }
}
