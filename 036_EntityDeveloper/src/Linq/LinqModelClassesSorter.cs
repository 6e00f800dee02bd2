/*
 * Supplies the base sorter with the schema part of each LINQ class's source table name, which the
 * model's vendor server info parses.
 */
namespace EntityDeveloper.Linq
{
  public class LinqModelClassesSorter : ModelClassesSorter
  {
    public LinqModelClassesSorter(ContextModel model)
      : base(model)
    {
    }

    protected override string GetClassSchema(Class cls)
    {
      var linqClass = (LinqClass)cls;
      var schema = string.Empty;

      if (!string.IsNullOrEmpty(linqClass.Source) && Services.GetVendor(Model) != null)
      {
        try
        {
          string name;
          Services.GetVendor(Model).ServerInfo.ParseTableName(linqClass.Source, out schema, out name);
        }
        catch
        {
          // A source that the vendor cannot parse gives an empty schema instead of an exception.
          return string.Empty;
        }
      }

      return schema;
    }
  }
}
