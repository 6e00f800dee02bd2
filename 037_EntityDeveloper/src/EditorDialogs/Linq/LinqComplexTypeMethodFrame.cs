/*
 * Supplies the method editor frame with the complex types of the edited method's model, copied
 * into a new list ordered by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
  internal class LinqComplexTypeMethodFrame : LinqMethodFrame
  {
    public LinqComplexTypeMethodFrame()
    {
    }

    protected override List<ComplexType> GetComplexTypesList()
    {
      var items = new List<ComplexType>();
      var complexTypes = ModifiedMethod.Model.ComplexTypes;
      // Sorting uses the default comparison of the Name strings.
      foreach (var complexType in (from ct in complexTypes
                                   orderby ct.Name
                                   select ct))
        items.Add(complexType);
      return items;
    }
  }
}
