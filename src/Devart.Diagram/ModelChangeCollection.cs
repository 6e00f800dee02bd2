using System.Collections.Generic;

namespace Devart.Diagram
{
  public class ModelChangeCollection : List<ModelChange>
  {
    /// <summary>
    /// Returns the first entry with that name, or null.
    /// </summary>
    public ModelChange GetChange(string propertyName)
    {
      return Find(c => c.PropertyName == propertyName);
    }
  }
}
