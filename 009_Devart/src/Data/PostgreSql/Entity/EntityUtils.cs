/*
 * Maps an entity model type to a PostgreSQL data type code by combining its primitive kind with
 * its store type name, and lists the JSON function names that PostgreSqlExpressionRewriter handles
 * specially.
 */
using System.Data.Metadata.Edm;

using Devart.Common.Entity;

namespace Devart.Data.PostgreSql.Entity
{
	internal static class PgSqlTypeExtensions
	{
		/// <summary>
		/// Only the String, DateTime and Time kinds with one of the listed names give a specific
		/// code; every other combination returns Unknown. For example String with "jsonb" gives
		/// JsonB, String with "text" gives Unknown, and any Int32 type gives Unknown. A type whose
		/// primitive kind cannot be found throws InvalidOperationException.
		/// </summary>
		internal static PgSqlDataType ToPgSqlType(this TypeUsage type)
		{
			PrimitiveTypeKind primitiveTypeKind;
			if (!PrimitiveTypeDetector.TryGetPrimitiveTypeKind(type, out primitiveTypeKind))
				throw new System.InvalidOperationException(string.Format("PgSqlEntityType detection failed: Unexpected TypeUsage: '{0}'.", type));

			// The name is compared exactly and with case sensitivity against the literals below.
			string name = type.EdmType.Name;

			switch (primitiveTypeKind)
			{
				case PrimitiveTypeKind.String:
				{
					switch (name)
					{
						case "varchar":
							return PgSqlDataType.VarChar;
						case "point":
							return PgSqlDataType.Point;
						case "line":
							return PgSqlDataType.Line;
						case "lseg":
							return PgSqlDataType.LSeg;
						case "box":
							return PgSqlDataType.Box;
						case "path":
							return PgSqlDataType.Path;
						case "polygon":
							return PgSqlDataType.Polygon;
						case "circle":
							return PgSqlDataType.Circle;
						case "json":
							return PgSqlDataType.Json;
						case "jsonb":
							return PgSqlDataType.JsonB;
					}

					break;
				}
				case PrimitiveTypeKind.DateTime:
				{
					switch (name)
					{
						case "date":
							return PgSqlDataType.Date;
						case "timestamp":
							return PgSqlDataType.Timestamp;
						case "timestamptz":
							return PgSqlDataType.TimestampTZ;
					}

					break;
				}
				case PrimitiveTypeKind.Time:
				{
					switch (name)
					{
						case "interval":
							return PgSqlDataType.Interval;
						case "time":
							return PgSqlDataType.Time;
						case "timetz":
							return PgSqlDataType.TimeTZ;
					}

					break;
				}
			}

			return PgSqlDataType.Unknown;
		}
	}

	internal static class PgSqlJsonFunctions
	{
		internal const string ToJsonName = "to_json";
		internal const string ToJsonbName = "to_jsonb";

		internal const string JsonBuildArrayName = "json_build_array";
		internal const string JsonbBuildArrayName = "jsonb_build_array";

		internal const string JsonGetArrayElementName = "JsonGetArrayElement";
		internal const string JsonGetArrayElementAsTextName = "JsonGetArrayElementAsText";
		internal const string JsonGetObjectFieldName = "JsonGetObjectField";
		internal const string JsonGetObjectFieldAsTextName = "JsonGetObjectFieldAsText";

		/// <summary>
		/// PostgreSqlExpressionRewriter.VisitFunction checks membership with Contains; a listed
		/// name in the provider's schema skips the JSON-to-text casting of arguments, and only
		/// to_json, to_jsonb and the build-array functions then get parameter casts.
		/// </summary>
		public static string[] KnownFunctionNames = {
			JsonGetArrayElementName,
			JsonGetArrayElementAsTextName,
			JsonGetObjectFieldName,
			JsonGetObjectFieldAsTextName,

			ToJsonName,
			ToJsonbName,

			"json_object",
			"jsonb_object",

			JsonBuildArrayName,
			JsonbBuildArrayName,

			"json_array_length",
			"jsonb_array_length",

			"json_typeof",
			"jsonb_typeof",

			"json_strip_nulls",
			"jsonb_strip_nulls",

			"jsonb_pretty",

			"json_extract_path",
			"jsonb_extract_path",

			"json_extract_path_text",
			"jsonb_extract_path_text"
		};
	}
}
