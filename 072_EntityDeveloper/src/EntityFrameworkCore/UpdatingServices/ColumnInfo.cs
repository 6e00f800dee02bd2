/*
 * Carries one column together with its property's type and primary-key position. GetEntityDataType
 * resolves that type to an EntityDataType: an enum yields its underlying data type, and anything
 * else, null included, falls back to String.
 */
namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
	public struct ColumnInfo
	{
        public EntityColumn Column;
		public object PropertyType;
		public bool IsPrimaryKey;
        public int PrimaryKeyIndex;

        public ColumnInfo(EntityColumn column, object propertyType, bool isPrimaryKey, int primaryKeyIndex)
		{
			this.Column = column;
			this.PropertyType = propertyType;
			this.IsPrimaryKey = isPrimaryKey;
            this.PrimaryKeyIndex = primaryKeyIndex;
		}

		public EntityDataType GetEntityDataType()
		{
			EntityDataType type;

			if (this.PropertyType is EntityDataType)
			{
				type = (EntityDataType)this.PropertyType;
			}

			else if (this.PropertyType is EntityEnumType)
			{
				type = ((EntityEnumType)this.PropertyType).EntityUnderlyingDataType;
			}
			else
			{
				type = EntityDataType.String;
			}

			return type;
		}
    }
}
