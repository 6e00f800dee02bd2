/*
 * Maps between .NET types, the EntityDataType enum, ADO.NET DbType values and DataTypeInfo
 * descriptions. ToEntityDataType classifies a type by its TypeCode, then by exact type identity,
 * then by full name. The overloads with flags refine that result into long (Clob, Blob) or
 * geography kinds. ToNetType goes the other way and supplies the .NET type in ToDatabaseType,
 * while ToDbType maps on its own. The mappings are not inverses: several enum values share one
 * .NET type, so a round trip only comes back to the same value when the same isLong and
 * isGeography flags are passed. TryParse reads a value from its name.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Data;

namespace EntityDeveloper.EntityFrameworkCore
{
	/// <summary>
	/// This class contains utility functions for mapping EntityDataType objects to native system types.
	/// </summary>
	public static class EntityDataTypeUtils
	{
		/// <summary>
		/// Converts the specified NET type to an EntityDataType object.
		/// </summary>
		/// <param name="isLong">The true value for Long objects; otherwise the false value.</param>
		/// <param name="type">NET type.</param>
		/// <returns>Resulting EntityDataType object.</returns>
		public static EntityDataType ToEntityDataType(this Type type, bool isLong)
		{
			return ToEntityDataType(type, isLong, false);
		}
		
		/// <summary>
		/// Refines the plain classification: with isLong, any string kind becomes Clob and either
		/// binary kind becomes Blob; with isGeography, each Geometry kind becomes its Geography
		/// counterpart. The two sets don't overlap, so at most one rule applies, and other types
		/// come back unchanged, e.g. (typeof(int), true, true) still gives Int32.
		/// </summary>
		public static EntityDataType ToEntityDataType(this Type type, bool isLong, bool isGeography)
		{
			EntityDataType entityDataType = ToEntityDataType(type);

			if (isLong)
			{
				switch (entityDataType)
				{
					case EntityDataType.AnsiString:
					case EntityDataType.AnsiStringFixedLength:
					case EntityDataType.String:
					case EntityDataType.StringFixedLength:
						// Example: typeof(string) with isLong true is classified as String first,
						// so the result is Clob, and ToNetType(Clob) gives string again.
						return EntityDataType.Clob;
					case EntityDataType.Binary:
					case EntityDataType.VarBinary:
						return EntityDataType.Blob;
				}
			}
			
			if (isGeography)
			{
				// Only Geometry kinds are rewritten; a type already classified as Geography, such
				// as DbGeography or SqlGeography, passes through as Geography.
				switch (entityDataType)
				{
					case EntityDataType.Geometry:
						return EntityDataType.Geography;
					case EntityDataType.GeometryCollection:
						return EntityDataType.GeographyCollection;
					case EntityDataType.GeometryLineString:
						return EntityDataType.GeographyLineString;
					case EntityDataType.GeometryPoint:
						return EntityDataType.GeographyPoint;
					case EntityDataType.GeometryPolygon:
						return EntityDataType.GeographyPolygon;
					case EntityDataType.GeometryMultiLineString:
						return EntityDataType.GeographyMultiLineString;
					case EntityDataType.GeometryMultiPoint:
						return EntityDataType.GeographyMultiPoint;
					case EntityDataType.GeometryMultiPolygon:
						return EntityDataType.GeographyMultiPolygon;
				}
			}

			return entityDataType;
		}
		
		public static EntityDataType ToEntityDataType(this Type type)
		{
			// A null type throws, with no parameter name given, instead of mapping to Object.
			if (type == null)
			{
				throw new ArgumentNullException();
			}

			// Type.GetTypeCode reports an enum's underlying type, so an enum backed by int maps to
			// Int32; Nullable<T> reports Object and matches none of the later checks either, so
			// int? ends as Object unless the caller unwraps it first.
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					return EntityDataType.Boolean;
				case TypeCode.Byte:
					return EntityDataType.Byte;
				// Char has no data type of its own and is stored as String, as in the EF plug-in, so
				// every character fits and a char column reads back as text.
				case TypeCode.Char:
					return EntityDataType.String;
				case TypeCode.DateTime:
					return EntityDataType.DateTime;
				case TypeCode.Decimal:
					return EntityDataType.Decimal;
				case TypeCode.Double:
					return EntityDataType.Double;
				case TypeCode.Int16:
					return EntityDataType.Int16;
				case TypeCode.Int32:
					return EntityDataType.Int32;
				case TypeCode.Int64:
					return EntityDataType.Int64;
				case TypeCode.SByte:
					return EntityDataType.SByte;
				case TypeCode.Single:
					return EntityDataType.Single;
				case TypeCode.String:
					return EntityDataType.String;
				// Unsigned types widen to the next larger signed type so their whole range fits:
				// UInt16 values up to 65535 fit Int32, and UInt32 values up to 4294967295 fit
				// Int64.
				case TypeCode.UInt16:
					return EntityDataType.Int32;
				case TypeCode.UInt32:
					return EntityDataType.Int64;
			}
			
			// These checks compare exact types, so a class derived from Uri or IPAddress isn't
			// matched here and ends as Object.
			if (type == typeof(byte[]))
			{
				return EntityDataType.VarBinary;
			}
			if (type == typeof(Guid))
			{
				return EntityDataType.Guid;
			}
			if (type == typeof(TimeSpan))
			{
				return EntityDataType.Time;
			}
			if (type == typeof(DateTimeOffset))
			{
				return EntityDataType.DateTimeOffset;
			}
			if (type == typeof(Uri))
			{
				return EntityDataType.Uri;
			}
			if (type == typeof(IPAddress))
			{
				return EntityDataType.IPAddress;
			}
			if (type == typeof(PhysicalAddress))
			{
				return EntityDataType.PhysicalAddress;
			}

			// Matching by full name lets this code recognize the DateOnly, TimeOnly, spatial,
			// hierarchy and JSON types without referencing their assemblies; a subtype not listed,
			// or a name that differs in any way, falls through to Object.
			switch (type.FullName)
			{
				case "System.DateOnly":
					return EntityDataType.DateOnly;
				
				case "System.TimeOnly":
					return EntityDataType.TimeOnly;
				
				// Types from three spatial libraries all map to Geometry; NetTopologySuite types
				// only ever give Geometry kinds here, and their Geography kinds come from the
				// isGeography overload.
				case "NetTopologySuite.Geometries.Geometry":
				case "System.Data.Spatial.DbGeometry":
				case "Microsoft.SqlServer.Types.SqlGeometry":
					return EntityDataType.Geometry;
				case "NetTopologySuite.Geometries.LineString":
					return EntityDataType.GeometryLineString;
				case "NetTopologySuite.Geometries.GeometryCollection":
					return EntityDataType.GeometryCollection;
				case "NetTopologySuite.Geometries.Point":
					return EntityDataType.GeometryPoint;
				case "NetTopologySuite.Geometries.Polygon":
					return EntityDataType.GeometryPolygon;
				case "NetTopologySuite.Geometries.MultiLineString":
					return EntityDataType.GeometryMultiLineString;
				case "NetTopologySuite.Geometries.MultiPoint":
					return EntityDataType.GeometryMultiPoint;
				case "NetTopologySuite.Geometries.MultiPolygon":
					return EntityDataType.GeometryMultiPolygon;
				
				case "System.Data.Spatial.DbGeography":
				case "Microsoft.SqlServer.Types.SqlGeography":
					return EntityDataType.Geography;
				
				case "Microsoft.SqlServer.Types.SqlHierarchyId":
					return EntityDataType.HierarchyId;
				
				case "System.Text.Json.JsonDocument":
					return EntityDataType.JsonDocument;
				
				case "System.Text.Json.JsonElement":
					return EntityDataType.JsonElement;
				
				case "Newtonsoft.Json.Linq.JObject":
					return EntityDataType.JObject;
				
				case "Newtonsoft.Json.Linq.JToken":
					return EntityDataType.JToken;
			}

			// Anything unrecognized becomes Object, which ToNetType maps back to typeof(object).
			return EntityDataType.Object;
		}
		
		/// <summary>
		/// Returns the .NET type for an enum value. Several values share one type, so information
		/// is lost: Date gives DateTime, which classifies back as DateTime, and Binary gives
		/// byte[], which classifies back as VarBinary. Values without a case throw
		/// ArgumentException.
		/// </summary>
		public static Type ToNetType(this EntityDataType value)
		{
			switch (value)
			{
				case EntityDataType.Object:
					return typeof(object);
				case EntityDataType.Binary:
				case EntityDataType.VarBinary:
				case EntityDataType.Blob:
					return typeof(byte[]);
				case EntityDataType.Boolean:
					return typeof(bool);
				case EntityDataType.Byte:
					return typeof(byte);
				case EntityDataType.SByte:
					return typeof(sbyte);
				case EntityDataType.Date:
				case EntityDataType.DateTime:
					return typeof(DateTime);
				case EntityDataType.DateTimeOffset:
					return typeof(DateTimeOffset);
				case EntityDataType.Time:
					return typeof(TimeSpan);
				case EntityDataType.DateOnly:
					return NetCoreTypes.DateOnly;
				case EntityDataType.TimeOnly:
					return NetCoreTypes.TimeOnly;
				case EntityDataType.Decimal:
					return typeof(decimal);
				case EntityDataType.Double:
					return typeof(double);
				case EntityDataType.Guid:
					return typeof(Guid);
				case EntityDataType.Int16:
					return typeof(short);
				case EntityDataType.Int32:
					return typeof(int);
				case EntityDataType.Int64:
					return typeof(long);
				case EntityDataType.Single:
					return typeof(float);
				case EntityDataType.AnsiString:
				case EntityDataType.AnsiStringFixedLength:
				case EntityDataType.String:
				case EntityDataType.StringFixedLength:
				case EntityDataType.Clob:
					return typeof(string);
				
				// Geography and Geometry kinds share the NetTopologySuiteTypes members, so
				// ToEntityDataType on the result yields the Geometry kind unless isGeography is
				// passed.
				case EntityDataType.Geography:
				case EntityDataType.Geometry:
					return NetTopologySuiteTypes.Geometry;
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeometryCollection:
					return NetTopologySuiteTypes.GeometryCollection;
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeometryLineString:
					return NetTopologySuiteTypes.LineString;
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeometryPoint:
					return NetTopologySuiteTypes.Point;
				case EntityDataType.GeographyPolygon:
				case EntityDataType.GeometryPolygon:
					return NetTopologySuiteTypes.Polygon;
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeometryMultiLineString:
					return NetTopologySuiteTypes.MultiLineString;
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeometryMultiPoint:
					return NetTopologySuiteTypes.MultiPoint;
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeometryMultiPolygon:
					return NetTopologySuiteTypes.MultiPolygon;
				case EntityDataType.HierarchyId:
					return SqlServerTypes.HierarchyId;
				
				case EntityDataType.Uri:
					return typeof(Uri);
				case EntityDataType.IPAddress:
					return typeof(IPAddress);
				case EntityDataType.PhysicalAddress:
					return typeof(PhysicalAddress);
				
				case EntityDataType.JsonDocument:
					return JsonTypes.JsonDocument;
				case EntityDataType.JsonElement:
					return JsonTypes.JsonElement;
				case EntityDataType.JObject:
					return JsonTypes.JObject;
				case EntityDataType.JToken:
					return JsonTypes.JToken;
			}

			// Reached only for enum values without a case above; the exception carries no message.
			throw new System.ArgumentException();
		}
		
		/// <summary>
		/// Unlike ToNetType, this never throws: values without a case fall back to DbType.Object.
		/// Date and DateOnly share DbType.Date, Time and TimeOnly share DbType.Time, and Clob
		/// becomes plain String.
		/// </summary>
		public static DbType ToDbType(this EntityDataType value)
		{	
			switch (value)
			{
				case EntityDataType.Binary:
				case EntityDataType.VarBinary:
				case EntityDataType.Blob:
					return DbType.Binary;
				case EntityDataType.Boolean:
					return DbType.Boolean;
				case EntityDataType.Byte:
					return DbType.Byte;
				case EntityDataType.SByte:
					return DbType.SByte;
				case EntityDataType.Date:
				case EntityDataType.DateOnly:
					return DbType.Date;
				case EntityDataType.DateTime:
					return DbType.DateTime;
				case EntityDataType.DateTimeOffset:
					return DbType.DateTimeOffset;
				case EntityDataType.Time:
				case EntityDataType.TimeOnly:
					return DbType.Time;
				case EntityDataType.Decimal:
					return DbType.Decimal;
				case EntityDataType.Double:
					return DbType.Double;
				case EntityDataType.Guid:
					return DbType.Guid;
				case EntityDataType.Int16:
					return DbType.Int16;
				case EntityDataType.Int32:
					return DbType.Int32;
				case EntityDataType.Int64:
					return DbType.Int64;
				case EntityDataType.Single:
					return DbType.Single;
				case EntityDataType.AnsiString:
					return DbType.AnsiString;
				case EntityDataType.AnsiStringFixedLength:
					return DbType.AnsiStringFixedLength;
				case EntityDataType.String:
				case EntityDataType.Clob:
					return DbType.String;
				case EntityDataType.StringFixedLength:
					return DbType.StringFixedLength;
				
				// Spatial, hierarchy, address and JSON kinds have no DbType of their own here and
				// are all reported as String.
				case EntityDataType.Geography:
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeographyPolygon:
				case EntityDataType.Geometry:
				case EntityDataType.GeometryCollection:
				case EntityDataType.GeometryLineString:
				case EntityDataType.GeometryMultiLineString:
				case EntityDataType.GeometryMultiPoint:
				case EntityDataType.GeometryMultiPolygon:
				case EntityDataType.GeometryPoint:
				case EntityDataType.GeometryPolygon:
				case EntityDataType.HierarchyId:
				case EntityDataType.Uri:
				case EntityDataType.IPAddress:
				case EntityDataType.PhysicalAddress:
				case EntityDataType.JsonDocument:
				case EntityDataType.JsonElement:
				case EntityDataType.JObject:
				case EntityDataType.JToken:
					return DbType.String;
			}

			return DbType.Object;
		}
		
		/// <summary>
		/// Describes the column type as a DataTypeInfo. String and binary kinds set the long,
		/// Unicode and fixed-length flags, and spatial kinds set an SRID. All other kinds only get
		/// the .NET type from ToNetType, so values ToNetType rejects throw here too. Flags a case
		/// doesn't set keep whatever a new DataTypeInfo starts with.
		/// </summary>
		public static DataTypeInfo ToDatabaseType(this EntityDataType value)
		{
			DataTypeInfo dataType = new DataTypeInfo();
			
			switch (value)
			{
				case EntityDataType.Blob:
					dataType.DataType = typeof(byte[]);
					dataType.IsLong = true;
					break;
				case EntityDataType.Clob:
					dataType.DataType = typeof(string);
					dataType.IsLong = true;
					break;
				case EntityDataType.AnsiString:
					dataType.DataType = typeof(string);
					dataType.IsUnicode = false;
					break;
				case EntityDataType.AnsiStringFixedLength:
					dataType.DataType = typeof(string);
					dataType.IsFixedLength = true;
					dataType.IsUnicode = false;
					break;
				case EntityDataType.String:
					dataType.DataType = typeof(string);
					dataType.IsUnicode = true;
					break;
				case EntityDataType.StringFixedLength:
					dataType.DataType = typeof(string);
					dataType.IsFixedLength = true;
					dataType.IsUnicode = true;
					break;
				case EntityDataType.Binary:
					dataType.DataType = typeof(byte[]);
					dataType.IsFixedLength = true;
					break;
				case EntityDataType.VarBinary:
					dataType.DataType = typeof(byte[]);
					dataType.IsFixedLength = false;
					break;
				
				case EntityDataType.Geography:
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeographyPolygon:
					dataType.DataType = ToNetType(value);
					// Geography kinds get SRID 4326 and Geometry kinds SRID 0, so the two families
					// stay distinct even though ToNetType gives them the same .NET type.
					dataType.Srid = 4326;
					break;

				case EntityDataType.Geometry:
				case EntityDataType.GeometryCollection:
				case EntityDataType.GeometryLineString:
				case EntityDataType.GeometryMultiLineString:
				case EntityDataType.GeometryMultiPoint:
				case EntityDataType.GeometryMultiPolygon:
				case EntityDataType.GeometryPoint:
				case EntityDataType.GeometryPolygon:
					dataType.DataType = ToNetType(value);
					dataType.Srid = 0;
					break;
				
				default:
					dataType.DataType = ToNetType(value);
					break;
			}
			
			return dataType;
		}
		
		/// <summary>
		/// Parses a name case-insensitively, so "int32" gives Int32. A null string throws instead
		/// of returning false; an empty or unknown name returns false with result set to Object.
		/// Enum.Parse also accepts digit strings, so a numeric string yields that number cast to
		/// the enum even if no member has it.
		/// </summary>
		public static bool TryParse(string value, out EntityDataType result)
		{
			if (value == null)
			{
				throw new ArgumentNullException();
			}
			try
			{
				result = (EntityDataType)Enum.Parse(typeof(EntityDataType), value, true);
				return true;
			}
			catch (ArgumentException) {}
			result = EntityDataType.Object;
			return false;
		}
		
		public static bool IsSpatial(object type)
		{
			// Takes any object: null or anything other than a boxed EntityDataType gives false,
			// and otherwise the enum's own IsSpatial extension decides.
			return type != null && type is EntityDataType && ((EntityDataType)type).IsSpatial();
		}
	}
}
