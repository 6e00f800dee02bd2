/*
 * Limits the standard values offered for EntityDataType to a fixed subset. Conversion between text
 * and enum values comes from EnumConverter, and only GetStandardValues is overridden. That
 * override wraps the static SupportedDataTypes array.
 */
using System;
using System.ComponentModel;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class EntityDataTypeConverter : EnumConverter
	{
		/// <summary>
		/// Only these thirteen members are returned as standard values, in this order. Other
		/// EntityDataType members are not in the list, though conversion of them is still left to
		/// EnumConverter.
		/// </summary>
		public static readonly EntityDataType[] SupportedDataTypes = new EntityDataType[]
                                      {
                                          EntityDataType.Boolean,
                                          EntityDataType.Byte,
                                          EntityDataType.SByte,
                                          EntityDataType.Int16,
                                          EntityDataType.Int32,
                                          EntityDataType.Int64,
                                          EntityDataType.Single,
                                          EntityDataType.Double,
                                          EntityDataType.Decimal,
                                          EntityDataType.String,
                                          EntityDataType.StringFixedLength,
                                          EntityDataType.AnsiStringFixedLength, EntityDataType.AnsiString,
                                      };

		public EntityDataTypeConverter()
			: base(typeof(EntityDataType))
		{
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(SupportedDataTypes);
		}
	}
}
