/*
 * Classifies EntityDataType values with two stateless extension predicates, each a chain of
 * equality tests that returns false for any value outside its list.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;


namespace EntityDeveloper.EntityFramework {
	public static class EntityDataTypeExtensions {

		/// <summary>
		/// True only for the eight listed integer, decimal and floating-point members.
		/// </summary>
		public static bool IsNumeric(this EntityDataType value) {
			return value == EntityDataType.Int64 || value == EntityDataType.Int32 ||
				value == EntityDataType.Int16 || value == EntityDataType.SByte ||
				value == EntityDataType.Byte || value == EntityDataType.Decimal ||
				value == EntityDataType.Double || value == EntityDataType.Single;
		}

		/// <summary>
		/// Matches the Geography and Geometry base types plus the same seven shapes under each,
		/// sixteen values in all.
		/// </summary>
		public static bool IsSpatial(this EntityDataType value) {
			return value == EntityDataType.Geography || value == EntityDataType.GeographyCollection ||
				value == EntityDataType.GeographyLineString || value == EntityDataType.GeographyMultiLineString ||
				value == EntityDataType.GeographyMultiPoint || value == EntityDataType.GeographyMultiPolygon ||
				value == EntityDataType.GeographyPoint || value == EntityDataType.GeographyPolygon ||
				value == EntityDataType.Geometry || value == EntityDataType.GeometryCollection ||
				value == EntityDataType.GeometryLineString || value == EntityDataType.GeometryMultiLineString ||
				value == EntityDataType.GeometryMultiPoint || value == EntityDataType.GeometryMultiPolygon ||
				value == EntityDataType.GeometryPoint || value == EntityDataType.GeometryPolygon;																										
		}

	}


}
