/*
 * Gives the schema key used when sorting data-access classes. It is the class's Schema, unquoted
 * by the model's vendor server info when a vendor exists, taken as written otherwise, and empty
 * when unset.
 */
using Devart.XUtils;

namespace EntityDeveloper.DataAccess
{
  public class DataAccessModelClassesSorter : ModelClassesSorter
  {
    public DataAccessModelClassesSorter(ContextModel model)
      : base(model)
    {
    }

    protected override string GetClassSchema(Class cls)
    {
      var result = string.Empty;

      // Schema
      var dacls = (DataAccessClass)cls;
      if (!string.IsNullOrEmpty(dacls.Schema))
      {
        if (Services.GetVendor(Model) != null)
          result = Services.GetVendor(Model).ServerInfo.UnQuoteName(dacls.Schema);
        else
          result = dacls.Schema;
      }

      return result;
    }
  }
}
