using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace EntityDeveloper {
	/// <summary>
	/// Shows enum members in property grids by their Description attribute text and parses that
	/// text back.
	/// </summary>
	public class CustomMemberNameEnumConverter<T> : EnumConverter {
		public CustomMemberNameEnumConverter()
			: base(typeof(T))  //It will provide us T enum support
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
			//This method will be use to Convert Enum reference to string
		{
			return destType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
			//We must replace enum names with Description
		{
			if (value == null) { return null; }
			// Enum.GetName returns null for a value with no named member, so combined flags or
			// undefined values fall back to ToString.
			var name = Enum.GetName(EnumType, value);
			if (name == null) { return value.ToString(); }
			var fi = EnumType.GetField(name);
			var dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
			if (dna != null) { return dna.Description; } else { return value.ToString(); }
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
			//This method will be used to Convert string to Enum reference
		{
			return srcType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			//We must replace Descriptions with enum names
		{
			// Description text is matched exactly and case-sensitively; if nothing matches, the
			// member name itself is parsed.
			if (value == null) { return null; }
			foreach (FieldInfo fi in EnumType.GetFields()) {
				var dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
				if (dna != null && (string)value == dna.Description) { return Enum.Parse(EnumType, fi.Name); }
			}
			// Throws when the string is neither a description nor a member name.
			return Enum.Parse(EnumType, (string)value);
		}
	}

	public static class EnumExtension {
		/// <summary>
		/// Falls back to ToString when the member has no Description, and also for values with no
		/// single named member.
		/// </summary>
		public static string GetDescription(this Enum value) {
			Type type = value.GetType();
			var members = type.GetMember(value.ToString());
			if (members != null && members.Length > 0) {
				var attributes = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes != null && attributes.Length > 0) {
					return ((DescriptionAttribute)attributes[0]).Description;
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// Returns the names in the order of Enum.GetValues, which sorts by underlying value.
		/// </summary>
		public static string[] GetCustomEnumNames(Type t) {
			var values = Enum.GetValues(t);
			string[] names = new string[values.Length];
			for (int i = 0; i < values.Length; i++) {
				names[i] = GetDescription((Enum)values.GetValue(i));
			}
			return names;
		}
	}
}
