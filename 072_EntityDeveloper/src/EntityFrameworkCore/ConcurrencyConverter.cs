/*
 * Narrows the shared primary-key converter so a property can use it only if it is not a complex
 * parent, not a complex type and not a primary key.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

using System.Design;

namespace EntityDeveloper.EntityFrameworkCore
{
  internal class ConcurrencyConverter : EntityDeveloper.PrimaryKeyConverter
  {
    public ConcurrencyConverter()
      : base()
    {
    }

    protected override bool CanConvert(Property property)
    {
      EntityProperty p = (EntityProperty)property;
      return !p.IsComplexParent && ! p.IsComplexType && !p.PrimaryKey;
    }

  }
}
