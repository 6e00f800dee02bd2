/*
 * Converts InheritanceType values to and from their long mapping names, using a value's list
 * position as its enum number; this works only while TPH, TPT and TPC are 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace EntityDeveloper.EntityFramework.Serialization
{
    internal static class InheritanceTypeExtensions
    {
        private static List<string> _inheritanceTypes = new List<string> { "TablePerHierarchy", "TablePerType", "TablePerConcreteType" };

        public static string ToTypeName(this InheritanceType inheritanceType)
        {
            switch (inheritanceType)
            {
                case InheritanceType.TPH:
                case InheritanceType.TPT:
                case InheritanceType.TPC:
                    // For example, TPT casts to 1 and reads "TablePerType"; any other value throws
                    // NotSupportedException.
                    return _inheritanceTypes[(int) inheritanceType];
            }

			throw new NotSupportedException(string.Format("Unsupported InheritanceType: '{0}'", inheritanceType.ToString()));
        }

        public static InheritanceType ParseInheritanceType(string inheritanceType)
        {
            // Exact, case-sensitive match; unknown text or null throws InvalidCastException.
            if (_inheritanceTypes.Contains(inheritanceType))
                return (InheritanceType)_inheritanceTypes.IndexOf(inheritanceType);

            throw new InvalidCastException(string.Format("'{0}' is not a valid InheritanceType", inheritanceType));
        }

        public static bool TryParseInheritanceType(string inheritanceType, out InheritanceType result)
        {
            // On failure the result is TPH, so only the return value tells a miss from a real TPH.
            result = InheritanceType.TPH;
            if (_inheritanceTypes.Contains(inheritanceType))
            {
                result = (InheritanceType)_inheritanceTypes.IndexOf(inheritanceType);
                return true;
            }
            return false;

        }
    }
}
