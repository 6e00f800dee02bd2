/*
 * Converts inheritance types and class inheritance modifiers to and from the strings written in
 * the model file. It also holds small records that tie a type name and a line number to a property
 * or a method parameter. Each converter maps by list position, so an enum's integer value is its
 * index in a string list. Parsing is exact and case-sensitive: Parse throws on unknown text, and
 * TryParse returns false with a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.EntityFramework.Serialization
{
	/// <summary>
	/// Values are set only by the constructor and exposed read-only; the field initializers are
	/// always replaced by the constructor arguments.
	/// </summary>
	internal abstract class ComplexOrEnumRef
	{
		public ComplexOrEnumRef(string typeName, int line)
		{
			this.typeName = typeName;
			this.line = line;
		}

		string typeName = null;
		public string TypeName { get { return typeName; } }
		int line = -1;
		public int Line { get { return line; } }
	}

	internal class ComplexOrEnumPropertyRef : ComplexOrEnumRef
	{
		public ComplexOrEnumPropertyRef(Property property, string typeName, int line)
			: base(typeName, line)
		{
			this.property = property;
		}

		Property property = null;
		public Property Property { get { return property; } }
	}

	internal class ComplexOrEnumParameterRef : ComplexOrEnumRef
	{
		public ComplexOrEnumParameterRef(MethodParameter parameter, string typeName, int line)
			: base(typeName, line)
		{
			this.parameter = parameter;
		}

		MethodParameter parameter = null;
		public MethodParameter Parameter { get { return parameter; } }
	}

	internal static class EdmInheritanceTypeConverter
	{
		/// <summary>
		/// The list order must follow the enum's integer values, because ToEdmString indexes by
		/// (int)type and Parse casts the found index back. For example, "TablePerType" is found at
		/// index 1 and becomes the InheritanceType with value 1.
		/// </summary>
		static List<string> strings = new List<string>(new string[] { "TablePerHierarchy", "TablePerType", "TablePerConcreteType" });

		public static string ToEdmString(this InheritanceType type)
		{
			switch (type)
			{
				case InheritanceType.TPH:
				case InheritanceType.TPT:
				case InheritanceType.TPC:
					return strings[(int)type];
			}
			// Any value outside the three handled cases, such as an arbitrary integer cast to the
			// enum, throws.
			throw new NotSupportedException(String.Format("Unsupported InheritanceType: '{0}'", type.ToString()));
		}

		public static InheritanceType Parse(string value)
		{
			if (strings.Contains(value))
				return (InheritanceType)strings.IndexOf(value);

			throw new InvalidCastException(String.Format("'{0}' is not a valid InheritanceType", value));
		}

		public static bool TryParse(string value, out InheritanceType type)
		{
			// On failure, type is left as TPH.
			type = InheritanceType.TPH;
			if (strings.Contains(value))
			{
				type = (InheritanceType)strings.IndexOf(value);
				return true;
			}
			return false;
		}
	}

	internal static class EdmInheritanceModifierConverter
	{
		/// <summary>
		/// Enum.GetNames lists names by underlying value, so a name's index matches its value only
		/// while the enum's values run 0, 1, 2 without gaps.
		/// </summary>
		static List<string> strings = new List<string>(Enum.GetNames(typeof(ClassInheritanceModifier)));

		public static string ToEdmString(this ClassInheritanceModifier modifier)
		{
			switch (modifier)
			{
				case ClassInheritanceModifier.None:
				case ClassInheritanceModifier.Abstract:
				case ClassInheritanceModifier.Sealed:
					return modifier.ToString();
			}
			throw new NotSupportedException(String.Format("Unsupported InheritanceModifier: '{0}'", modifier.ToString()));
		}

		public static ClassInheritanceModifier Parse(string value)
		{
			if (strings.Contains(value))
				return (ClassInheritanceModifier)strings.IndexOf(value);

			throw new InvalidCastException(String.Format("'{0}' is not a valid InheritanceModifier", value));
		}

		public static bool TryParse(string value, out ClassInheritanceModifier modifier)
		{
			// On failure, modifier is left as None.
			modifier = ClassInheritanceModifier.None;
			if (strings.Contains(value))
			{
				modifier = (ClassInheritanceModifier)strings.IndexOf(value);
				return true;
			}
			return false;
		}
	}
}
