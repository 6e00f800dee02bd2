/*
 * Picks the database column shown as a foreign-key row's source, first from mappings stored on the
 * mapped property, then from the base PropertyMappingsDataSource lookup.
 */
using System.Linq;
using System.Windows.Forms;
using static DevExpress.XtraTreeList.TreeList;
using EntityDeveloper.Common;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Mapping;
using EntityDeveloper.DataAccess.Common;

namespace EntityDeveloper.DataAccess.Dialogs
{
	class ForeignKeyDataSource : PropertyMappingsDataSource
	{
		public ForeignKeyDataSource(EntityDeveloper.EditorDialogs.PropertyMappingsViewGrid m_tlMappings, BaseClass mc, Property prop, PropertyMappingKey subKey) : base(m_tlMappings, mc, prop, subKey)
		{
		}

		public override MappableDbColumn GetSource()
		{
			// Applies only to a non-complex property whose key path starts at a DataAccessProperty
			// and ends at a DataAccessRelationProperty.
			if (!prop.IsComplexType)
				if (propertyKeyMapping.PropertyPath.Count > 0 && propertyKeyMapping.PropertyPath[0] is DataAccessProperty)
					if (propertyKeyMapping.PropertyPath.Last() is DataAccessRelationProperty)
					{
						// With no mapped property, null is returned without asking the base.
						if (this.MapableProperty == null)
							return null;

						PropertyMappingValue sourceReverseMapping = this.MapableProperty.PropertyMapping.SpecificSource[propertyKeyMapping];
						if (sourceReverseMapping != null)
							return sourceReverseMapping.Column;
						
						// Fallback: a key holding only the final relation, so a mapping stored
						// under the relation alone is still found.
						PropertyMappingKey sourceReverseMappingKey = new PropertyMappingKey(new object[] { propertyKeyMapping.PropertyPath.Last() });
						sourceReverseMapping = this.MapableProperty.PropertyMapping.SpecificSource[sourceReverseMappingKey];
						if (sourceReverseMapping != null)
							return sourceReverseMapping.Column;
					}

			// Also reached when both lookups miss.
			return base.GetSource();
		}
	}
}
