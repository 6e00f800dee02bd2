/*
 * Returns the schema each entity class is sorted under. It uses the entity's own schema, unquoted
 * by the model's vendor server info when a vendor exists, or an empty string when no schema is
 * set.
 */
namespace EntityDeveloper.EntityFrameworkCore {
  public class EntityModelClassesSorter : ModelClassesSorter {
    public EntityModelClassesSorter(ContextModel model)
      : base(model) {
    }

    protected override string GetClassSchema(Class cls) {
      string schema = string.Empty;
      EntityClass entityClass = (EntityClass)cls;
      if (!string.IsNullOrEmpty(entityClass.Schema)) {
        if (Model.GetVendor() != null) {
          schema = Model.GetVendor().ServerInfo.UnQuoteName(entityClass.Schema);
        }
        else {
          schema = entityClass.Schema;
        }
      }

      return schema;
    }
  }
}
