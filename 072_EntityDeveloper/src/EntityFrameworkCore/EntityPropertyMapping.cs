/*
 * Property mapping for EF Core entity properties. Its only override makes CreateSource return a
 * new EntityColumn, so the mapping's database column is an EntityColumn.
 */
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using EntityDeveloper;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore
{
	[DataContract]
	public class EntityPropertyMapping : PropertyMappingBase
	{
		public EntityPropertyMapping(EntityProperty property)
			: base(property)
		{
		}

		public override MappableDbColumn CreateSource()
		{
			return new EntityColumn();
		}
	}
}
