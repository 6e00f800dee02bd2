/*
 * Reads Entity Framework metadata for provider code: function attributes stored as
 * MetadataProperties, and type facets such as length, precision and scale stored on a TypeUsage.
 * The facet getters first check the primitive kind through TryGetPrimitiveKind, then delegate to
 * one of three private TryGetFacet overloads. Asking for a facet on a type that cannot carry it
 * therefore returns false with a zero or false value instead of throwing. FacetNames lists facet
 * name strings, and Guard gathers argument checks that throw on null, blank or empty input.
 */
using System;
using System.Data.Entity.Core.Metadata.Edm;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Helper class for parsing canonical function facet information
	/// </summary>
	internal class FacetReader
	{
		internal static string GetStoreFunctionName(EdmFunction function)
		{
			return GetMetadataValue<string>(function, "StoreFunctionNameAttribute");
		}

		internal static string GetSchemaName(EdmFunction function)
		{
			return GetMetadataValue<string>(function, "Schema");
		}

		internal static string GetCommandText(EdmFunction function)
		{
			return GetMetadataValue<string>(function, "CommandTextAttribute");
		}

		/// <summary>
		/// The attribute is looked up ignoring case; a missing attribute or a non-bool value yields
		/// false.
		/// </summary>
		internal static bool IsBuiltInFunction(EdmFunction function)
		{
			MetadataProperty metadataProperty;
			if (function.MetadataProperties.TryGetValue("BuiltInAttribute", true, out metadataProperty) &&
				metadataProperty.Value is bool)
				if ((metadataProperty.Value as bool?).HasValue)
					return (metadataProperty.Value as bool?).Value;
			return false;
		}

		internal static bool IsSupportedFunction(EdmFunction function)
		{
			return EntitySetExtensions.IsNiladic(function);
		}

		internal static bool IsAggregateFunction(EdmFunction function)
		{
			MetadataProperty metadataProperty;
			if (function.MetadataProperties.TryGetValue("AggregateAttribute", true, out metadataProperty) &&
				metadataProperty.Value is bool)
				if ((metadataProperty.Value as bool?).HasValue)
					return (metadataProperty.Value as bool?).Value;
			return false;
		}

		/// <summary>
		/// Generic lookup used by the string getters. The property name matches ignoring case, and
		/// a missing property or a value not of type R gives default(R), so for strings the result
		/// is null rather than an exception.
		/// </summary>
		internal static R GetMetadataValue<R>(MetadataItem item, string name)
		{
			MetadataProperty metadataProperty;
			if (!item.MetadataProperties.TryGetValue(name, true, out metadataProperty) ||
				!(metadataProperty.Value is R))
				return default(R);
			return (R)metadataProperty.Value;
		}

		internal static bool IsPrimitiveKind(TypeUsage type, PrimitiveTypeKind kind)
		{
			PrimitiveTypeKind actualKind;
			return TryGetPrimitiveKind(type, out actualKind) && actualKind == kind;
		}

		/// <summary>
		/// Only a TypeUsage whose EdmType is a PrimitiveType yields a kind. Null input, a null
		/// EdmType or any other type kind return false with kind set to the enum default.
		/// </summary>
		internal static bool TryGetPrimitiveKind(TypeUsage type, out PrimitiveTypeKind kind)
		{
			if (type != null && type.EdmType != null &&
				type.EdmType.BuiltInTypeKind == BuiltInTypeKind.PrimitiveType)
			{
				// Only Primitive Types can appear in store schema definitions
				kind = (type.EdmType as PrimitiveType).PrimitiveTypeKind;
				return true;
			}
			else
			{
				kind = default(PrimitiveTypeKind);
				return false;
			}
		}

		/// <summary>
		/// The facet lookup is case-sensitive; a type without the facet reports false.
		/// </summary>
		internal static bool IsFlagged(TypeUsage type)
		{
			Facet flagFacet;
			return type.Facets.TryGetValue(FacetNames2.NullableFacet, false, out flagFacet)
				&& (bool)flagFacet.Value;
		}

		internal static bool TryGetMaxLength(TypeUsage type, out int length)
		{
			if (!IsPrimitiveKind(type, PrimitiveTypeKind.String) && !IsPrimitiveKind(type, PrimitiveTypeKind.Binary))
			{
				length = 0;
				return false;
			}
			return TryGetFacet(type, FacetNames2.MaxLengthFacet, out length);
		}

		internal static bool TryGetUnicode(TypeUsage type, out bool unicode)
		{
			if (!IsPrimitiveKind(type, PrimitiveTypeKind.String))
			{
				unicode = false;
				return false;
			}
			return TryGetFacet(type, FacetNames2.UnicodeFacet, out unicode);
		}

		internal static bool TryGetFixedLength(TypeUsage type, out bool fixedLength)
		{
			if (!IsPrimitiveKind(type, PrimitiveTypeKind.String) && !IsPrimitiveKind(type, PrimitiveTypeKind.Binary))
			{
				fixedLength = false;
				return false;
			}
			return TryGetFacet(type, FacetNames2.FixedLengthFacet, out fixedLength);
		}

		/// <summary>
		/// Precision is read only for Decimal, DateTime, DateTimeOffset and Time types; for example
		/// a String type returns false with precision 0 without touching its facets.
		/// </summary>
		internal static bool TryGetPrecision(TypeUsage type, out byte precision)
		{
			if (!IsPrimitiveKind(type, PrimitiveTypeKind.Decimal) &&
				!IsPrimitiveKind(type, PrimitiveTypeKind.DateTime) &&
				!IsPrimitiveKind(type, PrimitiveTypeKind.DateTimeOffset) &&
				!IsPrimitiveKind(type, PrimitiveTypeKind.Time))
			{
				precision = 0;
				return false;
			}
			return TryGetFacet(type, FacetNames2.PrecisionFacet, out precision);
		}

		internal static bool TryGetScale(TypeUsage type, out byte scale)
		{
			if (!IsPrimitiveKind(type, PrimitiveTypeKind.Decimal))
			{
				scale = 0;
				return false;
			}
			return TryGetFacet(type, FacetNames2.ScaleFacet, out scale);
		}

		/// <summary>
		/// Unlike the byte and int overloads, this one returns true whenever the facet exists, even
		/// when its value is null, in which case facetValue stays false.
		/// </summary>
		private static bool TryGetFacet(TypeUsage type, string facetName, out bool facetValue)
		{
			Facet facet;

			facetValue = false;

			// The facet may not be part of the TypeUsage, which means the default value
			// for the facet should be used.
			if (type.Facets.TryGetValue(facetName, false, out facet))
			{
				if (facet.Value != null)
				{
					facetValue = (bool)facet.Value;
				}
				return true;
			}

			return false;
		}

		private static bool TryGetFacet(TypeUsage type, string facetName, out byte facetValue)
		{
			Facet facet;

			facetValue = 0;

			// The facet may not be part of the TypeUsage, which means the default value
			// for the facet should be used.
			if (type.Facets.TryGetValue(facetName, false, out facet)
				&& facet.Value != null
				&& !facet.IsUnbounded)
			{
				facetValue = (byte)facet.Value;
				return true;
			}

			return false;
		}

		/// <summary>
		/// A facet that is missing, null or unbounded gives false and 0, so an unbounded MaxLength
		/// on a string type makes TryGetMaxLength return false rather than a length. The cast
		/// expects the facet value to be boxed as int.
		/// </summary>
		private static bool TryGetFacet(TypeUsage type, string facetName, out int facetValue)
		{
			Facet facet;

			facetValue = 0;

			// The facet may not be part of the TypeUsage, which means the default value
			// for the facet should be used.
			if (type.Facets.TryGetValue(facetName, false, out facet)
				&& facet.Value != null
				&& !facet.IsUnbounded)
			{
				facetValue = (int)facet.Value;
				return true;
			}

			return false;
		}
	}

	internal class FacetNames
	{
		public static readonly string MaxLength = "MaxLength";

		public static readonly string FixedLength = "FixedLength";

		public static readonly string Unicode = "Unicode";

		public static readonly string Precision = "Precision";

		public static readonly string Scale = "Scale";

		public static readonly string DefaultValue = "DefaultValue";

		public static readonly string Maximum = "Maximum";

		public static readonly string StoreGeneratedPattern = "StoreGeneratedPattern";
	}

	#region Error Items

	internal static class Guard
	{
		public static void ThrowIfNull(object argument, string argumentName)
		{
			if (argument == null)
				throw new ArgumentNullException(argumentName);
		}

		/// <summary>
		/// Whitespace-only strings also raise ArgumentNullException here, not ArgumentException.
		/// </summary>
		public static void ThrowIfNullOrWhiteSpace(string argument, string argumentName)
		{
			if (String.IsNullOrWhiteSpace(argument))
				throw new ArgumentNullException(argumentName);
		}

		/// <summary>
		/// Null passes and only a zero-length string throws, so callers that must also reject null
		/// need ThrowIfNull as well.
		/// </summary>
		public static void ThrowIfEmpty(string argument, string argumentName)
		{
			if (argument != null && argument.Length == 0)
				throw new ArgumentException(argumentName);
		}

		/// <summary>
		/// Returns its argument so the check can be used inline, for example inside a constructor
		/// initializer.
		/// </summary>
		public static T NotNull<T>(T metadataProperty, string propertyName)
		{
			Guard.ThrowIfNull(metadataProperty, propertyName);
			return metadataProperty;
		}
	}
	#endregion
}
