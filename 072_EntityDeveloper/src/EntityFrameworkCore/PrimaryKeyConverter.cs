/*
 * Lets the primary key flag be converted only for properties that are neither complex parents nor
 * marked for concurrency.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

using System.Design;

namespace EntityDeveloper.EntityFrameworkCore
{
  internal class PrimaryKeyConverter : EntityDeveloper.PrimaryKeyConverter
  {
    public PrimaryKeyConverter()
      : base()
    {
    }

    protected override bool CanConvert(Property property)
    {
      EntityProperty p = (EntityProperty)property;
      return !p.IsComplexParent && !p.Concurrency;
    }

  }
}
