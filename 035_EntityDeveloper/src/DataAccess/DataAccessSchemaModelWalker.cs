/*
 * Adds element-specific children to the list of child collections the base walker reports for an
 * element. A data access class adds its discriminator and its join tables, a discriminator adds
 * its column, and model settings add their configuration settings.
 */
namespace EntityDeveloper.DataAccess {
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing.Drawing2D;
  using EntityDeveloper.Common;
  using System.Xml.Serialization;
  
  internal class DataAccessSchemaModelWalker : SchemaModelWalker {
    protected override List<IList> GetElementInfo(object element) {
      List<IList> result = base.GetElementInfo(element);
      if (element is DataAccessClass) {
        // Single children are wrapped in one-item lists so every added entry is an IList. A null
        // discriminator still adds a list holding one null item.
        result.Add(new List<DataAccessDiscriminator> {((DataAccessClass) element).Discriminator});
        result.Add(((DataAccessClass) element).JoinTables);
      } else if (element is DataAccessDiscriminator) {
        result.Add(new List<DataAccessColumn> {((DataAccessDiscriminator) element).Column});
      } else if (element is DataAccessModelSettings) {
        result.Add(new List<DataAccessConfigurationSettings> {((DataAccessModelSettings) element).ConfigurationSettings});
      }
      return result;
    }
  }
}
