/*
 * Connects one entity property's row in a virtual tree-list grid to the property's model, reading
 * and writing cells by column name. Only two columns are handled here: the default value, and the
 * storage column the property maps to. The storage column is looked up in the owning class's
 * mapping under this row's key mapping. Every other column goes to the base data source. The
 * storage-column cell is filled or written only when the mapped class is a class and the property
 * is not a complex type, and GetStorage applies the same test.
 */
using DevExpress.XtraTreeList;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Data;
using EntityDeveloper.Common.Html;
using EntityDeveloper.Common.Resources;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.Orm.Common.Data;
using System.ComponentModel;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
  public class EntityPropertyDataSource : PropertyMappingsDataSource
  {
    public EntityPropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
      : base(owner, mappedClass, prop, key)
    {
    }

    /// <summary>
    /// For the mapping column, the value is wrapped in a StorageColumnItem. When the guard fails,
    /// CellData is not assigned here.
    /// </summary>
    public override void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
    {
      switch (info.Column.Name)
      {
        case "tlcDefaultValue":
          info.CellData = ((EntityProperty)this.prop).DefaultValue;
          break;
        case "tlcMappingColumn":
          if (this.mappedClass is EntityDeveloper.Class && !this.prop.IsComplexType)
          {
            info.CellData = new EntityPropertyGrid.StorageColumnItem(GetStorage(), (EntityClass)this.mappedClass);
            break;
          }
          break;
        default:
          base.VirtualTreeGetCellValue(info);
          break;
      }
    }

    /// <summary>
    /// Asks the property for its column in the entity class's ClassMapping for this row's
    /// PropertyKeyMapping, and returns null when the guard fails.
    /// </summary>
    public StorageColumn GetStorage()
    {
      if (this.mappedClass is EntityDeveloper.Class && !this.prop.IsComplexType)
        return ((EntityProperty)(this.prop)).GetStorageColumn(((EntityClass)(this.mappedClass)).ClassMapping, this.PropertyKeyMapping);
      else
        return null;
    }

    public override void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
    {
      switch (info.Column.Name)
      {
        case "tlcDefaultValue":
          ((EntityProperty)this.prop).DefaultValue = info.NewCellData.ToString();
          break;
        case "tlcMappingColumn":
          if (this.mappedClass is EntityDeveloper.Class && !this.prop.IsComplexType)
          {
            // Takes either a raw StorageColumn or the wrapper the getter produces. Any other value
            // clears the mapping by passing null.
            if (info.NewCellData is StorageColumn)
              ((EntityProperty)(this.prop)).SetStorageColumn(((EntityClass)(this.mappedClass)).ClassMapping, info.NewCellData as StorageColumn, this.PropertyKeyMapping);
            else if (info.NewCellData is EntityPropertyGrid.StorageColumnItem)
              ((EntityProperty)(this.prop)).SetStorageColumn(((EntityClass)(this.mappedClass)).ClassMapping, ((EntityPropertyGrid.StorageColumnItem)info.NewCellData).Column, this.PropertyKeyMapping);
            else
              ((EntityProperty)(this.prop)).SetStorageColumn(((EntityClass)(this.mappedClass)).ClassMapping, null, this.PropertyKeyMapping);
          }
          break;
        default:
          base.VirtualTreeSetCellValue(info);
          break;
      }
    }

  }
}
