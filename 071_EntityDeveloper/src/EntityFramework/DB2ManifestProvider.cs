/*
 * Maps column and model types to and from DB2 server type names. ManifestizeDataType picks a
 * storage type from a column's .NET type and, for some types, its server type name.
 * GetEdmPrimitiveType(EntityDataType) picks a default storage type for a model type.
 * GetSSDLTypeName picks a server type name for a model type and adjusts the precision, scale and
 * length passed in. The storage type list is built once by ConvertProviderManifest and kept in a
 * static field shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
	public class DB2ManifestProvider : EfManifestProvider
	{
		#region Consts
		/// <summary>
		/// Used only by DefaultProviderManifestToken, which prefixes it with "DB2, " to give "DB2,
		/// 10.01.0000".
		/// </summary>
		private const string DefaultManifestToken = "10.01.0000";
		private const string DefaultINVARIANT_PROVIDER = "IBM.Data.DB2";

		/// <summary>
		/// Stays null until EdmPrimitiveTypes is first read, then holds the converted list for as
		/// long as the type is loaded.
		/// </summary>
		private static List<StoragePrimitiveType> _providerManifest;

		#endregion

        #region Properties

        public override string InvariantProviderName
        {
            get { return DefaultINVARIANT_PROVIDER; }
        }

		public override string DefaultProviderManifestToken
        {
            get { return "DB2, " + DefaultManifestToken; }
		}

		public override List<StoragePrimitiveType> EdmPrimitiveTypes
		{
			get
			{
				if (_providerManifest == null)
				{
					_providerManifest = ConvertProviderManifest();
				}
				return _providerManifest;
			}
		}

		#endregion

        #region functions

        #region reverse
		/// <summary>
		/// Only these six model types get a DB2-specific default. DateTime goes to "timestamp", and
		/// every other kind is left to the base class.
		/// </summary>
		public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
		{
			switch (primitiveTypeKind)
			{
				case EntityDataType.Int32:
					return GetEdmPrimitiveType("integer");
				case EntityDataType.Double:
					return GetEdmPrimitiveType("double");
				case EntityDataType.Decimal:
					return GetEdmPrimitiveType("decimal");
				case EntityDataType.DateTime:
					return GetEdmPrimitiveType("timestamp");
				case EntityDataType.Binary:
					return GetEdmPrimitiveType("blob");
				case EntityDataType.String:
					return GetEdmPrimitiveType("varchar");
			}
			return base.GetEdmPrimitiveType(primitiveTypeKind);
		}
		#endregion

		#region export
		/// <summary>
		/// Only serverDataType can change here; the other ref arguments are passed through
		/// untouched. The comparison is lowercased, so "BOOLEAN" also becomes "smallint", while a
		/// null or empty name is left as it is.
		/// </summary>
		public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
		{
			if (!String.IsNullOrEmpty(serverDataType))
			{
				string t = serverDataType.ToLowerInvariant();
				if (t == "boolean")
				{
					serverDataType = "smallint";
				}
			}
		}
		#endregion

		/// <summary>
		/// Checks the .NET type in a fixed order and returns null for any type not listed. The
		/// server type name is read only for arrays, double, decimal, DateTime and string. It is
		/// lowercased first, so it must be non-null for those branches.
		/// </summary>
		public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
		{
			string serverDataType = dbColumn.ServerDataType;
			Type type = dbColumn.DataType;

			if (type == typeof(bool))
			{
				return GetEdmPrimitiveType("boolean");
			}
			if (type == typeof(sbyte) || type == typeof(byte))
			{
				return GetEdmPrimitiveType("smallint");
			}
			// Every integral array type counts as binary. "char for bit data" and "character for
			// bit data" each keep their own spelling. The three varying spellings collapse to
			// "varchar for bit data", and any other name becomes "blob".
			if (type == typeof(byte[]) ||
				type == typeof(sbyte[]) ||
				type == typeof(short[]) ||
				type == typeof(int[]) ||
				type == typeof(long[]))
			{
				switch (serverDataType.ToLowerInvariant())
				{
					case "char for bit data":
						return GetEdmPrimitiveType("char for bit data");
					case "character for bit data":
						return GetEdmPrimitiveType("character for bit data");
					case "varchar for bit data":
					case "char varying for bit data":
					case "character varying for bit data":
						return GetEdmPrimitiveType("varchar for bit data");
					default:
						return GetEdmPrimitiveType("blob");
				}
			}
			if (type == typeof(char))
			{
				return GetEdmPrimitiveType("char");
			}
			if (type == typeof(double))
			{
				switch (serverDataType.ToLowerInvariant())
				{
					case "float":
						return GetEdmPrimitiveType("float");
					default:
						return GetEdmPrimitiveType("double");
				}
			}
			if (type == typeof(float))
			{
				return GetEdmPrimitiveType("real");
			}
			if (type == typeof(decimal))
			{
				switch (serverDataType.ToLowerInvariant())
				{
                    case "numeric":
                        return GetEdmPrimitiveType("numeric");
                    case "decfloat":
                        return GetEdmPrimitiveType("decfloat");
                    default:
                        return GetEdmPrimitiveType("decimal");
				}
			}
			if (type == typeof(short) || type == typeof(ushort))
			{
				return GetEdmPrimitiveType("smallint");
			}
			if (type == typeof(int) || type == typeof(uint))
			{
				return GetEdmPrimitiveType("int"); 
			}
			if (type == typeof(long) || type == typeof(ulong))
			{
				return GetEdmPrimitiveType("bigint");
			}
			if (type == typeof(DateTime))
			{
				switch (serverDataType.ToLowerInvariant())
				{
					case "date":
						return GetEdmPrimitiveType("date");
					default:
						return GetEdmPrimitiveType("timestamp");
				}
			}
			if (type == typeof(DateTimeOffset))
			{
				return GetEdmPrimitiveType("timestamp with time zone");
			}
			if (type == typeof(TimeSpan))
			{
				return GetEdmPrimitiveType("time");
			}
			// Guid columns are stored as "char".
			if (type == typeof(Guid))
			{
				return GetEdmPrimitiveType("char");
			}
			if (type == typeof(string))
			{
				switch (serverDataType.ToLowerInvariant())
				{
					case "char":
						return GetEdmPrimitiveType("char");
					case "character":
						return GetEdmPrimitiveType("character");
					case "clob":
						return GetEdmPrimitiveType("clob");
					case "dbclob":
						return GetEdmPrimitiveType("dbclob");
					case "graphic":
						return GetEdmPrimitiveType("graphic");
					case "vargraphic":
					case "long vargraphic":
						return GetEdmPrimitiveType("vargraphic");
					case "xml":
						return GetEdmPrimitiveType("xml");
					case "rowid":
						return GetEdmPrimitiveType("rowid");
					// "long varchar" gets the same result as the default branch.
					case "long varchar":
						return GetEdmPrimitiveType("varchar");
					default:
						return GetEdmPrimitiveType("varchar");
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the DB2 type name for a model type and writes adjusted facets back through
		/// typeInfo. A value of -1 in Precision, Scale or MaxLength marks that facet as cleared.
		/// </summary>
		public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
		{
			switch (typeName)
			{
				case EntityDataType.Boolean:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "boolean";
				case EntityDataType.SByte:
				case EntityDataType.Byte:
					typeInfo.Precision = typeInfo.Scale = -1;
					return "smallint";
				// DateTime and DateTimeOffset both give "timestamp" and clear only Scale, so
				// Precision and MaxLength are kept.
				case EntityDataType.DateTime:
					typeInfo.Scale = -1;
					return "timestamp";
				case EntityDataType.DateTimeOffset:
					typeInfo.Scale = -1;
					return "timestamp";
				case EntityDataType.Time:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "time";
				case EntityDataType.Decimal:
					typeInfo.MaxLength = -1;
					// Scale is kept. For example, precision 34 gives "decfloat" and precision 18
					// gives "decimal".
					if (typeInfo.Precision > 31)
						return "decfloat";
					return "decimal";
				case EntityDataType.Double:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "double";
				case EntityDataType.Guid:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					// Guid is written as "varchar" with MaxLength cleared.
					return "varchar";
				case EntityDataType.Int16:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "smallint";
				case EntityDataType.Int32:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "int";
				case EntityDataType.Int64:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "bigint";
				case EntityDataType.Single:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "real";
				case EntityDataType.Binary:
					typeInfo.Precision = typeInfo.Scale = -1;
					// A fixed-length binary gets a length of 254 when MaxLength is 0 or negative.
					// A variable-length binary of 1 to 32672 bytes gives "varchar for bit data". A
					// length of 0, a negative length or one above 32672 falls through to "blob",
					// with MaxLength unchanged.
					if (typeInfo.IsFixedLength)
					{
						typeInfo.MaxLength = typeInfo.MaxLength > 0 ? typeInfo.MaxLength : 254; // Default value
						return "char for bit data";
					}
					else
					{
						if (typeInfo.MaxLength > 0 && typeInfo.MaxLength <= 32672)
							return "varchar for bit data";
					}
					return "blob";
				case EntityDataType.String:
					typeInfo.Precision = typeInfo.Scale = -1;
					if (typeInfo.IsFixedLength)
					{
						typeInfo.MaxLength = typeInfo.MaxLength > 0 ? typeInfo.MaxLength : 254; // Default value
						return "char";
					}
					else
					{
						// Unicode variable strings are decided by length alone. Any MaxLength up
						// to 4000, including 0 or -1, gives "nvarchar", and a larger one gives
						// "nvarchar(max)". MaxLength is not changed in either case.
						if (typeInfo.IsUnicode)
						{
							if (typeInfo.MaxLength <= 4000)
								return "nvarchar";
							else
								return "nvarchar(max)";
						}
						
						// Non-Unicode strings: 40000 gives "clob" with MaxLength still 40000, and
						// 100 gives "varchar". A length of 0 or less is set to 255 and gives
						// "varchar".
						if (typeInfo.MaxLength > 0)
						{
							if (typeInfo.MaxLength <= 32672)
								return "varchar";
							else
								return "clob";
						}
						else
						{
							typeInfo.MaxLength = 255;
							return "varchar";
						}
					}

				default:
					// Any model type without a case here, such as the spatial types, throws. The
					// exception message is the text "typeName".
					throw new ArgumentException("typeName");
			}
		}

		#endregion
    }
}
