/*
 * Type converters for storage column properties shown in a property grid. Each editing converter
 * inspects the edited object, which may be one column or an enumeration of columns from a
 * multi-selection. It accepts typed input only when every column's matching CanBeEdit flag allows
 * it. The integer converters use -1 as an unset value that shows as empty text, and the boolean
 * ones offer their standard values only when editing is allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace EntityDeveloper.EntityFramework.Storage
{
	/// <summary>
	/// Refuses conversion from and to every type, whatever the context.
	/// </summary>
	class NoConversionTypeConverter : TypeConverter
	{
		public NoConversionTypeConverter() : base() { }

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
	}

	class CollationConverter : StringConverter
	{
		public CollationConverter() : base() { }

		/// <summary>
		/// Accepts one column or an enumeration of columns; any non-column element or other object
		/// gives false. A string is an enumeration of chars, so it gives false, while an empty
		/// enumeration gives true because no column vetoes it. Two columns where the second has
		/// CollationCanBeEdit false give false.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.CollationCanBeEdit)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A null context gives false, so nothing can be typed in without an edited instance.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}
	}


	#region ScaleConverter

	class ScaleConverter : Int32Converter
	{
		public ScaleConverter() : base() { }

		/// <summary>
		/// Same selection rule as CollationConverter, decided by ScaleCanBeEdit.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.ScaleCanBeEdit)
					return false;
			}
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}

		/// <summary>
		/// Null or empty text becomes -1, the unset marker: clearing "4" in the grid stores -1.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null || value is string && ((string)value).Equals(string.Empty))
				return -1;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			// Any negative value shows as empty text, so -1 turns into "" and back into -1; the
			// value must be an int here.
			if (destinationType == typeof(string) && value != null && (int)value < 0)
				return String.Empty;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion


	#region PrecisionConverter

	class PrecisionConverter : Int32Converter
	{
		public PrecisionConverter() : base() { }

		/// <summary>
		/// Same selection rule as CollationConverter, decided by PrecisionCanBeEdit.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.PrecisionCanBeEdit)
					return false;
			}
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}

		/// <summary>
		/// Same -1 rule as ScaleConverter for blank or null input.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null || value is string && ((string)value).Equals(string.Empty))
				return -1;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && (int)value < 0)
				return String.Empty;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion


	#region MaxLengthConverter

	class MaxLengthConverter : Int32Converter
	{
		public MaxLengthConverter() : base() { }

		/// <summary>
		/// Same selection rule as CollationConverter, decided by MaxLengthCanBeEdit.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.MaxLengthCanBeEdit)
					return false;
			}
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}

		/// <summary>
		/// A blank max length becomes -1, and ConvertTo then shows it blank again.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null || value is string && ((string)value).Equals(string.Empty))
				return -1;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
			object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && (int)value < 0)
				return String.Empty;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion


	#region FixedLengthConverter

	class FixedLengthConverter : BooleanConverter
	{
		public FixedLengthConverter() : base() { }

		/// <summary>
		/// Same selection rule as CollationConverter, decided by FixedLengthCanBeEdit.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.FixedLengthCanBeEdit)
					return false;
			}
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}

		/// <summary>
		/// The true/false list is offered only when every selected column allows editing.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return CanConvert(context.Instance);
		}
	}

	#endregion



	#region UnicodeConverter
	class UnicodeConverter : BooleanConverter
	{
		public UnicodeConverter() : base() { }

		/// <summary>
		/// Same selection rule as CollationConverter, decided by UnicodeCanBeEdit.
		/// </summary>
		private bool CanConvert(object data)
		{
			List<EntityStorageColumnBase> foreignKeys = new List<EntityStorageColumnBase>();
			if (data is EntityStorageColumnBase)
				foreignKeys.Add((EntityStorageColumnBase)data);
			else if (data is System.Collections.IEnumerable)
			{
				foreach (var item in (System.Collections.IEnumerable)data)
				{
					if (item is EntityStorageColumnBase)
						foreignKeys.Add((EntityStorageColumnBase)item);
					else
						return false;
				}
			}
			else
				return false;

			foreach (EntityStorageColumnBase fk in foreignKeys)
			{
				if (!fk.UnicodeCanBeEdit)
					return false;
			}
			return true;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return context != null && this.CanConvert(context.Instance);
		}

		/// <summary>
		/// Same rule as FixedLengthConverter: the true/false list appears only when editing is
		/// allowed.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return CanConvert(context.Instance);
		}
	}
	#endregion
}
