/*
 * A one-way converter that accepts no source type and turns a value into a string with ToString;
 * other targets go to TypeConverter.
 */
namespace EntityDeveloper.EntityFramework
{
	using System;
	using System.Data.Objects;
	using System.ComponentModel;
	using System.Globalization;

	using EntityDeveloper.Common;
	using EntityDeveloper.TemplateEngine;

	class EntityPropertyTypeConveror : TypeConverter
	{
		#region override methods

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value.ToString();

			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion override methods
	}
}
