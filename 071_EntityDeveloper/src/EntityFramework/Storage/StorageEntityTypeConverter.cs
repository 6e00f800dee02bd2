/*
 * Converts between StorageEntityType and the strings "Tables" and "Views" by list position: the
 * index of a string is cast to the enum. The enum's numeric values must therefore match the list
 * order. Parse throws on null or unknown text, and TryParse returns false and leaves Table.
 * ToString indexes the list, so an out-of-range value throws.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.EntityFramework.Storage
{
    internal class StorageEntityTypeConverter
	{
        static List<string> strings = new List<string> { "Tables", "Views" };

		public static StorageEntityType Parse(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// List.IndexOf compares with ordinal, case-sensitive equality, so "tables" gives -1.
			int storageEntityType = strings.IndexOf(value);
			if (storageEntityType < 0)
				throw new FormatException(string.Format("The '{0}' value does not contain a valid string representation of a EntityType.", value));

            return (StorageEntityType)storageEntityType;
		}

        public static bool TryParse(string value, out StorageEntityType type)
        {
            type = StorageEntityType.Table;
            if (string.IsNullOrEmpty(value))
                return false;

            int storageEntityType = strings.IndexOf(value);
            if (storageEntityType < 0)
                return false;

            type = (StorageEntityType)storageEntityType;
            return true;
        }

        public static string ToString(StorageEntityType type)
        {
            return strings[(int)type];
        }
    }
}
