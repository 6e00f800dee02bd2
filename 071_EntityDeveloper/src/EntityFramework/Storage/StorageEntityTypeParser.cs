/*
 * Converts between StorageEntityType values and the texts "Tables" and "Views" by their position
 * in a fixed list, so "Tables" is value 0 and "Views" is 1. The list order must match the enum's
 * numeric values, and matching is exact and case-sensitive.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.EntityFramework.Storage
{
	class StorageEntityTypeParser
	{
		private static List<string> enumStrings = new List<string>(new string[] { "Tables", "Views" });

		/// <summary>
		/// Null throws ArgumentNullException; any text not in the list, such as "tables", throws
		/// FormatException.
		/// </summary>
		public static StorageEntityType Parse(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			int index = enumStrings.IndexOf(value);
			if (index < 0)
				throw new FormatException(string.Format("The '{0}' value does not contain a valid string representation of a EntityType.", value));

			return (StorageEntityType)index;
		}

		public static bool TryParse(string value, out StorageEntityType result)
		{
			// On any failure the result stays StorageEntityType.Table.
			result = StorageEntityType.Table;
			if (string.IsNullOrEmpty(value))
				return false;

			int index = enumStrings.IndexOf(value);
			if (index < 0)
				return false;

			result = (StorageEntityType)index;
			return true;
		}

		public static string ToText(StorageEntityType value)
		{
			// A value outside 0 to 1 throws ArgumentOutOfRangeException from the list indexer.
			return enumStrings[(int)value];
		}
	}
}
