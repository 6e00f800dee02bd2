/*
 * Limits the standard values shown for a DataAccessType property to the fixed list below, while
 * the base EnumConverter still converts values to and from text.
 */
using System;
using System.ComponentModel;

namespace EntityDeveloper.DataAccess
{
	/// <exclude/>
	internal class DiscriminatorTypeConverter : EnumConverter
    {
        /// <summary>
        /// Binding the base converter to DataAccessType lets it parse and format any member of that
        /// enum, not just the listed ones.
        /// </summary>
        public DiscriminatorTypeConverter() : base(typeof(DataAccessType))
        {
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The context is ignored, so every caller gets the same list, in the array's order.
            return new TypeConverter.StandardValuesCollection(DiscriminatorTypes);
        }

        /// <summary>
        /// Being static, this one array serves every converter instance.
        /// </summary>
        public static readonly DataAccessType[] DiscriminatorTypes = new DataAccessType[]{
			DataAccessType.Boolean,
			DataAccessType.Bit,
			DataAccessType.Byte,
			DataAccessType.UByte,
			DataAccessType.Int16,
			DataAccessType.Int32,
			DataAccessType.Int64,
			DataAccessType.UInt64,
			DataAccessType.Real,
			DataAccessType.Float,
			DataAccessType.Double,
			DataAccessType.Decimal,
			DataAccessType.Numeric,
			DataAccessType.Varchar,
			DataAccessType.Character,
			DataAccessType.UnicodeCharacter,
			DataAccessType.StringFixedLength,
			DataAccessType.StringVariableLength,
			DataAccessType.UnicodeStringFixedLength,
			DataAccessType.UnicodeStringVariableLength,
			DataAccessType.Variant
		};
    }
}
