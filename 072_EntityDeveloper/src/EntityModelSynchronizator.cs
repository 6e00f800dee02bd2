/*
 * Keeps model objects in step after edits: a Length change on an EntityColumn is copied to its
 * mapped property's ValidateMaxLength, and other objects go to the base handler.
 */
using EF = EntityDeveloper.EntityFrameworkCore;

namespace EntityDeveloper
{
  public class EntityModelSynchronizator : ModelSynchronizator
  {
    public EntityModelSynchronizator(ContextModel model) : base(model)
    {
    }

    protected override void SpecificObjectChanged(object obj, string propertyName)
    {
      // Changes to an EntityColumn other than Length stop here and never reach the base handler.
      if (obj is EF.EntityColumn)
      {
        if (propertyName == "Length")
        {
          EF.EntityColumn column = (EF.EntityColumn)obj;
          // A stored -1 and a null Length both become null.
          if (column.Owner is Mapping.PropertyMappingValue && ((Mapping.PropertyMappingValue)column.Owner).Property != null)
            ((Mapping.PropertyMappingValue)column.Owner).Property.ValidateMaxLength = (column.Length < 0 ? null : column.Length);
        }
      }
      else
        base.SpecificObjectChanged(obj, propertyName);
    }

    public new EF.EntityContextModel Model
    {
      get
      {
        return (EF.EntityContextModel)base.Model;
      }
    }
  }
}
