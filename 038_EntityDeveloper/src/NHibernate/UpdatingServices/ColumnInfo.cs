using System;
using EntityDeveloper.NHibernate;
using EntityDeveloper.NHibernate.Mapping;

namespace EntityDeveloper.NHibernate.UpdatingServices
{
	/// <summary>
	/// Describes a column together with the type of the property mapped to it.
	/// </summary>
	public struct ColumnInfo
	{
		public HibernateColumn Column;
		public object PropertyType;
		public bool IsPrimaryKey;

		public ColumnInfo(HibernateColumn column, object propertyType, bool isPrimaryKey)
		{
			this.Column = column;
			this.PropertyType = propertyType;
			this.IsPrimaryKey = isPrimaryKey;
		}

		/// <summary>
		/// Falls back to String for a null PropertyType or any type other than HibernateType or
		/// HibernateEnumType.
		/// </summary>
		public HibernateType GetHibernateType()
		{
			HibernateType type;

			if (PropertyType is HibernateType)
				type = (HibernateType)PropertyType;
			else if (PropertyType is HibernateEnumType)
				type = ((HibernateEnumType)PropertyType).HibernateUnderlyingDataType;
			else 
				type = HibernateType.String; // unknown type of property, get string.

			return type;
		}
	}
}
