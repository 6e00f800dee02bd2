using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
  // Keeps the values of a Data Access model that follow an edited object in line with it: the
  // length of a property's column is the property's maximum length for validation.
  public class DataAccessModelSynchronizator : ModelSynchronizator
  {
    public DataAccessModelSynchronizator(ContextModel model)
      : base(model)
    {
    }

    protected override void SpecificObjectChanged(object obj, string propertyName)
    {
      DataAccessColumn column = obj as DataAccessColumn;
      if (column != null)
      {
        PropertyMappingValue mapping = column.Owner as PropertyMappingValue;
        if (propertyName == "Length" && mapping != null && mapping.Property != null)
          mapping.Property.ValidateMaxLength = column.Length == null || column.Length < 0 ? null : column.Length;
      }
      else
        base.SpecificObjectChanged(obj, propertyName);
    }
  }
}
