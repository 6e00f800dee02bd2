/*
 * Serves the cells of the property mappings grid for LINQ properties and handles the Type,
 * ReadOnly and Server Data Type columns itself. Every other column goes to the base data source.
 * The Type column shows and accepts complex and enum types as they are. Any other type is shown as
 * the model's DataTypes key whose value matches the property's type string, and an edited key is
 * turned back into its value.
 */
using EntityDeveloper.Mapping;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq {
	using System;
	using System.Linq;
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Nodes;
	
	public class LinqPropertyDataSource : PropertyMappingsDataSource {

		public LinqPropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
			: base(owner, mappedClass, prop, key) {
		}
		
		/// <summary>
		/// Reads a cell by column name. A Server Data Type cell is left unset when GetSource finds
		/// no mapped column.
		/// </summary>
		public override void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info) {
			string columnName = info.Column.Name;
			switch (columnName) {
				case "tlcType": { //"Type" edit column
					if (prop.IsComplexType || prop.IsEnumType) {
						info.CellData = prop.Type;
					} else {
						// Reverse lookup: First returns the first DataTypes pair whose Value
						// equals the property's type string and shows its Key. It throws if no
						// pair matches.
						info.CellData =
							((LinqContextModel) prop.ParentClass.Model).DataTypes.First(
								a => a.Value == (string) prop.Type).Key;
					}
					break;
				}
				case "tlcReadOnly": {
					info.CellData = ((LinqProperty)prop).ReadOnly;
					break;
				}
				case "tlcServerDataType": {
					var src = GetSource();
					if (src == null) break;
					info.CellData = ((LinqMappingColumnObject)src).DbType;
					break;
				}
				default: {
					base.VirtualTreeGetCellValue(info);
					break;
				}
			}
		}

		public override void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info) {
			string columnName = info.Column.Name;
			switch (columnName) {
				case "tlcType": { //"Type" edit column
					if (info.NewCellData is ComplexType) {
						prop.Type = info.NewCellData;
						owner.RefreshDataSource();
					} else {
						// Read before prop.Type is replaced, so it tells whether the old type was
						// a complex type.
						bool isComplexType = prop.Type is ComplexType;

						if (info.NewCellData is EnumType) {
							prop.Type = info.NewCellData;
						} else {
							// The edited cell holds a DataTypes key, and the indexer maps it to
							// the type value stored on the property.
							prop.Type =
								((LinqContextModel) prop.ParentClass.Model).DataTypes[
									(string) info.NewCellData];
						}

						// Leaving a complex type changes what the grid shows, so the data source
						// is reloaded. A plain type change causes no reload.
						if (isComplexType) {
							owner.RefreshDataSource();
						}
					}
					break;
				}
				case "tlcReadOnly": {
					((LinqProperty) prop).ReadOnly = (bool) info.NewCellData;
					break;
				}
				case "tlcServerDataType": {
					var src = GetSource();
					if (src == null) break;
					((LinqMappingColumnObject)src).DbType = info.NewCellData.ToString();
					break;
				}
				default: {
					base.VirtualTreeSetCellValue(info);
					break;
				}
			}
		}
	}
}
