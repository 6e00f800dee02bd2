/*
 * Converts values to Int32, and sends every other numeric conversion through Int32 first, so a
 * source outside the Int32 range fails before the target type is reached.
 */
using System;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce
{
	internal class Int32Converter : ValueConverter
	{
		internal Int32Converter()
			: base(System.Data.DbType.Int32)
		{
		}

		internal override bool ToBoolean(object value)
		{
			// Any non-zero integer gives true; the outer Convert.ToInt32 does nothing to an int.
			return Convert.ToInt32(ToInt32(value)) != 0;
		}

		internal override byte ToByte(object value)
		{
			return Convert.ToByte(ToInt32(value));
		}

		internal override decimal ToDecimal(object value)
		{
			return Convert.ToDecimal(ToInt32(value));
		}

		internal override double ToDouble(object value)
		{
			// A fractional source is rounded on the way through Int32, so 3.7 comes back as 4.0.
			return Convert.ToDouble(ToInt32(value));
		}

		internal override float ToSingle(object value)
		{
			return Convert.ToSingle(ToInt32(value));
		}

		internal override short ToInt16(object value)
		{
			return Convert.ToInt16(ToInt32(value));
		}

		internal override int ToInt32(object value)
		{
			return Convert.ToInt32(value);
		}

		internal override long ToInt64(object value)
		{
			return Convert.ToInt64(ToInt32(value));
		}

		internal override char ToChar(object value)
		{
			return Convert.ToChar(ToInt32(value));
		}

		internal override object ConvertValue(object value)
		{
			return ToInt32(value);
		}
	}
}
