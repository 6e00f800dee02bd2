/*
 * Translates column, parameter and function descriptions between Entity Framework storage-model
 * types and Oracle server types for the Devart Oracle provider, in both directions. The manifest
 * type list is parsed once from an embedded resource and cached. The ProviderManifestToken setter
 * reads an optional version after a comma, and a version of 12 or higher raises the VARCHAR2
 * length limit. That limit is used both when patching the cached type list and when
 * GetSSDLTypeName chooses string types, so the token should be set before either is read. The
 * Manifestize methods map database metadata to manifest types, and the Demanifestize methods map
 * manifest names back to server types with precision, scale and length.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Storage;
using System.Linq;

namespace EntityDeveloper.EntityFramework
{
	public sealed class OracleManifestProvider : EfManifestProvider
	{
		public override string InvariantProviderName
		{
			get { return "Devart.Data.Oracle"; }
		}

		public override string DefaultProviderManifestToken
		{
			get { return "Oracle"; }
		}

		/// <summary>
		/// An empty or null version gives the bare token "Oracle". Otherwise ", " and the value
		/// OracleServerInfo.Instance.GetVersion returns for the string are appended to "Oracle".
		/// </summary>
		public override string GetProviderManifestTokenByVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
				return DefaultProviderManifestToken;

			return DefaultProviderManifestToken + string.Format(", {0}", OracleServerInfo.Instance.GetVersion(version));
		}

		/// <summary>
		/// Set only by the ProviderManifestToken setter. When true, EdmPrimitiveTypes raises the
		/// length limits of the variable-length types on each read.
		/// </summary>
		private bool _is12C;

		public override string ProviderManifestToken
		{
			get { return base.ProviderManifestToken; }
			set
			{
				// The base stores the token before any parsing, so the token is kept even when the
				// version part cannot be read.
				base.ProviderManifestToken = value;
				try
				{
					// The text after the first comma is trimmed of spaces and parsed as a Version.
					// "Oracle, 12.1" gives major 12, turning on 12c mode with a VARCHAR2 limit of
					// 32766. "Oracle, 11.2" keeps 4000. "Oracle, 12" fails Version.TryParse, which
					// needs at least two components, so nothing changes.
					if (value.IndexOf(",") != -1)
					{
						Version version = new Version(0, 0, 0, 0);
						if (Version.TryParse(value.Substring(value.IndexOf(",") + 1).Trim(' '), out version)
							&& version.Major >= 12)
						{
							_is12C = true;
							_maxVarchar2Length = 32766;
						}
					}
				}
				catch { }
			}
		}

		#region EDM/Store mapping
		/// <summary>
		/// String lengths in GetSSDLTypeName are compared to these limits. Fixed-length strings up
		/// to 2000 become CHAR or NCHAR, and other strings up to this VARCHAR2 limit become
		/// VARCHAR2 or NVARCHAR2.
		/// </summary>
		private int _maxVarchar2Length = 4000;
		private int _maxCharLength = 2000;

		/// <summary>
		/// Stays null until EdmPrimitiveTypes is first read, then holds the parsed list for the
		/// life of the instance.
		/// </summary>
		private List<StoragePrimitiveType> _edmPrimitiveTypes = null;

		public override List<StoragePrimitiveType> EdmPrimitiveTypes
		{
			get
			{
				if (_edmPrimitiveTypes == null)
					_edmPrimitiveTypes = ParseProviderManifest();

				// The patch writes into the cached type objects themselves, so the new MaxValue
				// stays in the list. A type name that is absent from the manifest is skipped.
				if (_is12C)
				{
					var primitiveType = _edmPrimitiveTypes.FirstOrDefault(t => t.Name == "NVARCHAR2");
					if (primitiveType != null)
						primitiveType.MaxLength.MaxValue = _maxVarchar2Length;

					primitiveType = _edmPrimitiveTypes.FirstOrDefault(t => t.Name == "VARCHAR2");
					if (primitiveType != null)
						primitiveType.MaxLength.MaxValue = _maxVarchar2Length;

					primitiveType = _edmPrimitiveTypes.FirstOrDefault(t => t.Name == "RAW");
					if (primitiveType != null)
						primitiveType.MaxLength.MaxValue = _maxVarchar2Length;
				}

				return _edmPrimitiveTypes;
			}
		}

		protected override string ProviderManifestText
		{
			get
			{
				// The manifest is read from the application's resources rather than from the
				// server.
				return EntityDeveloper.Properties.Resources.OracleProviderManifest;
			}
		}

		public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
		{
			// Only String, Binary, Decimal and DateTime get Oracle-specific defaults (NVARCHAR2,
			// BLOB, DECIMAL, TIMESTAMP). Every other kind uses the base mapping.
			switch (primitiveTypeKind)
			{
				case EntityDataType.String:
					return GetEdmPrimitiveType("NVARCHAR2");

				case EntityDataType.Binary:
					return GetEdmPrimitiveType("BLOB");

				case EntityDataType.Decimal:
					return GetEdmPrimitiveType("DECIMAL");

				case EntityDataType.DateTime:
					return GetEdmPrimitiveType("TIMESTAMP");

				default:
					return base.GetEdmPrimitiveType(primitiveTypeKind);
			}
		}

		public override void ManifestizeFunction(StorageFunction func)
		{
			StorageParameter refCursorParam = null;
			// Only the first REF CURSOR parameter that is not input-only is picked. It is removed
			// after the loop, outside the enumeration, and its name becomes the function's
			// result-set parameter.
			foreach (StorageParameter param in func.Parameters)
			{
				if (param.Type == "REF CURSOR" && param.Direction != EntityDeveloper.ParameterDirection.Input)
				{
					refCursorParam = param;
					break;
				}
			}

			if (refCursorParam != null)
			{
				func.ResultSetParameterName = refCursorParam.Name;
				func.Parameters.Remove(refCursorParam);
			}

			// A function that returns a REF CURSOR is marked not composable and concealed.
			if (func.ReturnType == "REF CURSOR")
			{
				func.IsComposable = false;

				func.IsConcealedFunction = true;
			}
		}

		public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
		{
			string dataTypeName = dbColumn.ServerDataType;
			Type columnType = dbColumn.DataType;
			// The CLR type's short name picks a group, and the upper-cased server type name picks
			// within it. For example, Decimal with "binary_float" gives BINARY_FLOAT, while
			// Decimal with "NUMBER" gives DECIMAL. ServerDataType must be non-null for the groups
			// that call ToUpperInvariant.
			switch (columnType.Name)
			{
				case "Boolean":
					{
						// Only the exact name PL/SQL BOOLEAN keeps its own type. Any other Boolean
						// column becomes BOOL.
						switch (dataTypeName.ToUpperInvariant())
						{
							case "PL/SQL BOOLEAN":
								return GetEdmPrimitiveType("PL/SQL BOOLEAN");

							default:
								return GetEdmPrimitiveType("BOOL");
						}
					}

				case "Byte":
					return GetEdmPrimitiveType("BYTE");

				case "SByte":
					return GetEdmPrimitiveType("SBYTE");

				case "Byte[]":
				case "SByte[]":
				case "Int16[]":
				case "Int32[]":
				case "Int64[]":
					// All byte and integer array types are treated as binary. A server name
					// outside the listed ones falls back to BLOB, and both spellings of LONG RAW
					// map to the same type.
					switch (dataTypeName.ToUpperInvariant())
					{
						case "RAW":
							return GetEdmPrimitiveType("RAW");

						case "LONG RAW":
						case "LONGRAW":
							return GetEdmPrimitiveType("LONG RAW");

						case "REF CURSOR":
							return GetEdmPrimitiveType("REF CURSOR");

						case "RETURNING REF CURSOR":
							return GetEdmPrimitiveType("RETURNING REF CURSOR");

						default:
							return GetEdmPrimitiveType("BLOB");
					}

				case "Char":
					switch (dataTypeName.ToUpperInvariant())
					{
						case "NCHAR":
							return GetEdmPrimitiveType("NCHAR");

						default:
							return GetEdmPrimitiveType("CHAR");
					}

				case "DateTime":
					switch (dataTypeName.ToUpperInvariant())
					{
						case "DATE":
							return GetEdmPrimitiveType("DATE");

						case "TIMESTAMP WITH TIME ZONE":
							return GetEdmPrimitiveType("TIMESTAMP WITH TIME ZONE");

						case "TIMESTAMP WITH LOCAL TIME ZONE":
							return GetEdmPrimitiveType("TIMESTAMP WITH LOCAL TIME ZONE");

						default:
							return GetEdmPrimitiveType("TIMESTAMP");
					}

				case "DateTimeOffset":
					// The lower-case name matches the one DemanifestizeStorageItem and
					// GetSSDLTypeName use for this type.
					return GetEdmPrimitiveType("datetimeoffset");

				case "Decimal":
					switch (dataTypeName.ToUpperInvariant())
					{
						case "FLOAT":
							return GetEdmPrimitiveType("FLOAT");

						case "REAL":
							return GetEdmPrimitiveType("REAL");

						case "BINARY_FLOAT":
							return GetEdmPrimitiveType("BINARY_FLOAT");

						case "BINARY_DOUBLE":
							return GetEdmPrimitiveType("BINARY_DOUBLE");

						default:
							return GetEdmPrimitiveType("DECIMAL");
					}

				case "Double":
					return GetEdmPrimitiveType("DOUBLE");

				case "Guid":
					return GetEdmPrimitiveType("GUID");

				case "Int16":
				// Unsigned CLR types share the manifest type of the signed type of the same width.
				case "UInt16":
					return GetEdmPrimitiveType("INT16");

				case "Int32":
				case "UInt32":
					return GetEdmPrimitiveType("INT");

				case "Int64":
				case "UInt64":
					return GetEdmPrimitiveType("INT64");

				case "Single":
					return GetEdmPrimitiveType("SINGLE");

				case "TimeSpan":
					return GetEdmPrimitiveType("INTERVAL DAY TO SECOND");

				case "String":
					switch (dataTypeName.ToUpperInvariant())
					{
						case "CHAR":
							return GetEdmPrimitiveType("CHAR");

						case "INTERVAL YEAR TO MONTH":
							return GetEdmPrimitiveType("INTERVAL YEAR TO MONTH");

						case "UROWID":
							return GetEdmPrimitiveType("UROWID");

						case "ROWID":
							return GetEdmPrimitiveType("ROWID");

						case "XMLTYPE":
							return GetEdmPrimitiveType("XMLTYPE");

						case "NCHAR":
							return GetEdmPrimitiveType("NCHAR");

						case "VARCHAR2":
							return GetEdmPrimitiveType("VARCHAR2");

						case "NVARCHAR2":
							return GetEdmPrimitiveType("NVARCHAR2");

						case "CLOB":
							return GetEdmPrimitiveType("CLOB");

						case "NCLOB":
							return GetEdmPrimitiveType("NCLOB");

						case "LONG":
							return GetEdmPrimitiveType("LONG");

						default:
							return GetEdmPrimitiveType("VARCHAR2");
					}

				default:
					// Spatial types are recognised by full name, and NetTopologySuite types by
					// namespace prefix. Any other unlisted CLR type makes the method return null.
					if (columnType.FullName == "System.Data.Spatial.DbGeometry"
						|| columnType.FullName == "Microsoft.SqlServer.Types.SqlGeometry"
						|| columnType.FullName.StartsWith("NetTopologySuite.Geometries."))
						return GetEdmPrimitiveType("sdo_geometry");

					if (columnType.FullName == "System.Data.Spatial.DbGeography" || columnType.FullName == "Microsoft.SqlServer.Types.SqlGeography")
						return GetEdmPrimitiveType("sdo_geography");

					break;
			}
			return null;
		}

		public override string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
		{
			if (defaultValue == null)
				return defaultValue;

			EntityDataType primitiveTypeKind = primitiveType.EntityDataType;
			// For Boolean types, a trimmed default of "0" becomes "False" and "1" becomes "True",
			// so " 1 " gives "True". Any other default is returned unchanged and does not go to
			// the base.
			if (primitiveTypeKind == EntityDataType.Boolean)
			{
				if (defaultValue.Trim().Length == 1)
				{
					string stringValue = defaultValue.Trim();

					if (stringValue == "0")
						return Boolean.FalseString;
					else if (stringValue == "1")
						return Boolean.TrueString;
				}
				return defaultValue;
			}

			return base.ManifestizeDefaultValue(primitiveType, defaultValue);
		}

		public override void DemanifestizeStorageItem(ref string serverDataType, ref Int32 precision, ref Int32 scale,
		  ref Int32 maxLength, ref bool isUnsigned, ref string defaultValue)
		{
			// Manifest names are matched case-insensitively. For example, "int" becomes NUMBER
			// with precision 10 and scale 0. A name not listed leaves every argument as passed in,
			// and isUnsigned is never changed.
			switch (serverDataType.ToLower())
			{
				case "byte":
				case "sbyte":
					serverDataType = "NUMBER";
					precision = 3;
					scale = 0;
					break;

				case "int16":
					serverDataType = "NUMBER";
					precision = 5;
					scale = 0;
					break;

				case "int":
					serverDataType = "NUMBER";
					precision = 10;
					scale = 0;
					break;

				case "int64":
					serverDataType = "NUMBER";
					precision = 19;
					scale = 0;
					break;

				case "single":
					serverDataType = "NUMBER";
					precision = 15;
					scale = 5;
					break;

				// Double and decimal change only the type name and keep the incoming precision and
				// scale.
				case "double":
					serverDataType = "NUMBER";
					break;

				case "decimal":
					serverDataType = "NUMBER";
					break;

				// FLOAT and REAL keep their name and get binary precisions of 126 and 63, with
				// scale set to -1.
				case "float":
					precision = 126;
					scale = -1;
					break;

				case "real":
					precision = 63;
					scale = -1;
					break;

				case "bool":
					serverDataType = "NUMBER";
					precision = 1;
					scale = 0;
					bool valueAsBool;
					// This reverses ManifestizeDefaultValue: a default of "True" or "true" becomes
					// "1", and a default that does not parse as a Boolean is left as it is.
					if (!String.IsNullOrEmpty(defaultValue) && Boolean.TryParse(defaultValue, out valueAsBool))
						defaultValue = valueAsBool ? "1" : "0";
					break;

				case "clob":
				case "nclob":
					maxLength = -1;
					break;

				case "guid":
					serverDataType = "RAW";
					maxLength = 16;
					break;

				case "yes no char as boolean":
					serverDataType = "CHAR";
					maxLength = 1;
					break;

				case "long raw":
					serverDataType = "LONGRAW";
					break;

				case "datetimeoffset":
					serverDataType = "TIMESTAMP WITH TIME ZONE";
					break;

				case "sdo_geometry":
					serverDataType = "SDO_GEOMETRY";
					break;

				case "sdo_geography":
					// Both spatial manifest names map back to the same server type, SDO_GEOMETRY.
					serverDataType = "SDO_GEOMETRY";
					break;
			}
		}

		public override void DemanifestizeProcedure(DbProcedureBase dbProcedure, StorageFunction storageFunction)
		{
			if (!String.IsNullOrEmpty(storageFunction.ResultSetParameterName))
			{
				// The stored name may list several cursors separated by ';' or ','. Empty pieces
				// are dropped, so "a;;b" adds two output REF CURSOR parameters, a and b, each at
				// Position -2.
				string[] resultSetParameterNames = storageFunction.ResultSetParameterName.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string resultSetParameterName in resultSetParameterNames)
				{
					DbProcedureParameter resultSetParameter = dbProcedure.AddNewParameter();
					resultSetParameter.Name = resultSetParameterName;
					resultSetParameter.ServerDataType = "REF CURSOR";
					resultSetParameter.ParameterDirection = EntityDeveloper.ParameterDirection.Output;
					resultSetParameter.Position = -2;
				}
			}
		}

		public override void DemanifestizeParameter(DbProcedureParameter dbParam, StorageParameter storageParam)
		{
			base.DemanifestizeParameter(dbParam, storageParam);

			// After the base conversion, every parameter of a function that has result-set cursors
			// gets Position -1, which sets it apart from the -2 given to the cursor parameters.
			if (storageParam.Function != null && !String.IsNullOrEmpty(storageParam.Function.ResultSetParameterName))
				dbParam.Position = -1;
		}

		public override void SetParameterDbType(System.Data.Common.DbParameter dbParam, StorageParameter param)
		{
			EntityDataType primitiveTypeKind = param.StoragePrimitiveType.EntityDataType;
			// Binary parameters are given DbType.Binary here, and every other kind is left to the
			// base.
			if (primitiveTypeKind == EntityDataType.Binary)
			{
				dbParam.DbType = DbType.Binary;
				return;
			}

			base.SetParameterDbType(dbParam, param);
		}
		#endregion

		public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
		{
			// Returns the manifest type name and rewrites the facets in typeInfo through the ref
			// argument, writing -1 where a facet is cleared. Integer, Single and Boolean kinds
			// fill default precision and scale only when Precision is -1 on entry.
			switch (typeName)
			{
				case EntityDataType.Binary:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					return "BLOB";

				case EntityDataType.DateTime:
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					// A precision of 0 selects DATE, and any other precision selects TIMESTAMP.
					// Precision is reset to -1 in both cases.
					if (typeInfo.Precision == 0)
					{
						typeInfo.Precision = -1;
						return "DATE";
					}
					else
					{
						typeInfo.Precision = -1;
						return "TIMESTAMP";
					}

				case EntityDataType.DateTimeOffset:
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;
					typeInfo.Precision = -1;
					return "datetimeoffset";

				case EntityDataType.Guid:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					return "guid";

				case EntityDataType.Boolean:
					if (typeInfo.Precision == -1)
					{
						typeInfo.Precision = 1;
						typeInfo.Scale = 0;
					}
					return "bool";

				case EntityDataType.SByte:
					return "sbyte";

				case EntityDataType.Byte:
					return "byte";

				case EntityDataType.Decimal:
					return "decimal";

				case EntityDataType.Double:
					return "double";

				case EntityDataType.Single:
					if (typeInfo.Precision == -1)
					{
						typeInfo.Precision = 15;
						typeInfo.Scale = 5;
					}
					return "single";

				case EntityDataType.Int16:
					if (typeInfo.Precision == -1)
					{
						typeInfo.Precision = 5;
						typeInfo.Scale = 0;
					}
					return "int16";

				case EntityDataType.Int32:
					if (typeInfo.Precision == -1)
					{
						typeInfo.Precision = 10;
						typeInfo.Scale = 0;
					}
					return "int";

				case EntityDataType.Int64:
					if (typeInfo.Precision == -1)
					{
						typeInfo.Precision = 19;
						typeInfo.Scale = 0;
					}
					return "int64";

				case EntityDataType.String:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;

					// With a 4000 limit, fixed Unicode length 100 gives NCHAR, fixed length 3000
					// is over 2000 and gives VARCHAR2, and length 5000 gives CLOB with MaxLength
					// -1. Under 12c, length 5000 gives VARCHAR2. A length of 0 or less always
					// gives CLOB or NCLOB.
					if (typeInfo.MaxLength > 0)
					{
						if (typeInfo.IsFixedLength && typeInfo.MaxLength <= _maxCharLength)
						{
							return typeInfo.IsUnicode ? "NCHAR" : "CHAR";
						}
						else if (typeInfo.MaxLength <= _maxVarchar2Length)
						{
							return typeInfo.IsUnicode ? "NVARCHAR2" : "VARCHAR2";
						}
					}

					typeInfo.MaxLength = -1;
					return typeInfo.IsUnicode ? "NCLOB" : "CLOB";

				case EntityDataType.Time:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					return "INTERVAL DAY TO SECOND";

				case EntityDataType.Geography:
				case EntityDataType.GeographyCollection:
				case EntityDataType.GeographyLineString:
				case EntityDataType.GeographyMultiLineString:
				case EntityDataType.GeographyMultiPoint:
				case EntityDataType.GeographyMultiPolygon:
				case EntityDataType.GeographyPoint:
				case EntityDataType.GeographyPolygon:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					return "sdo_geography";

				case EntityDataType.Geometry:
				case EntityDataType.GeometryCollection:
				case EntityDataType.GeometryLineString:
				case EntityDataType.GeometryMultiLineString:
				case EntityDataType.GeometryMultiPoint:
				case EntityDataType.GeometryMultiPolygon:
				case EntityDataType.GeometryPoint:
				case EntityDataType.GeometryPolygon:
					typeInfo.Precision = -1;
					typeInfo.Scale = -1;
					typeInfo.MaxLength = -1;

					return "sdo_geometry";

				default:
					// Any entity data type not listed above is rejected with ArgumentException.
					throw new ArgumentException("typeName");
			}
		}

		protected override string GetDbProviderServicesTypeName(EntityFrameworkVersion version)
		{
			// The same provider services type name is returned for every Entity Framework version.
			switch (version)
			{
				default:
					return "Devart.Data.Oracle.Entity.OracleEntityProviderServices";
			}
		}
	}
}
