/*
 * Maps column, procedure and model types to and from Oracle server types, with NUMBER carrying
 * most integral and boolean types. Columns of integral .NET types become NUMBER with a clamped
 * precision. The three-argument GetEdmPrimitiveType reads a scale-0 NUMBER back as Boolean, Byte,
 * Int16, Int32 or Int64 by its precision. ManifestizePrecision, DemanifestizeStorageItem and
 * GetSSDLTypeName write those precisions back out. Setting ProviderManifestToken to version 12 or
 * later raises the varchar limit that GetSSDLTypeName uses to choose between the varchar and LOB
 * families. ManifestizeFunction moves an output REF CURSOR parameter into ResultSetParameterName,
 * and DemanifestizeProcedure turns those names back into output parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Storage;
using PrimitiveType = EntityDeveloper.EntityFramework.StoragePrimitiveType;

namespace EntityDeveloper.EntityFramework
{
	public class ODPOracleManifestProvider : EfManifestProvider
	{
		#region Consts
		/// <summary>
		/// Returned as the default token, and also by GetProviderManifestTokenByVersion when it is
		/// given no version.
		/// </summary>
		private const string DefaultManifestToken = "12.2";
		private const string DefaultINVARIANT_PROVIDER = "Oracle.DataAccess.Client";
		
		/// <summary>
		/// These are the upper precision bounds for reading a scale-0 NUMBER as a model type: 1 is
		/// Boolean, up to 3 is Byte, up to 5 is Int16, up to 10 is Int32 and up to 19 is Int64. The
		/// lower bound of each range is set in code by subtracting from these values.
		/// </summary>
		private const int DefaultPrecisionForNumberForByte = 3;
		private const int DefaultPrecisionForNumberForInt64 = 19;
		private const int DefaultPrecisionForNumberForInt32 = 10;
		private const int DefaultPrecisionForNumberForInt16 = 5;
		private const int DefaultPrecisionForNumberForBoolean = 1;

		/// <summary>
		/// Filled on the first read of EdmPrimitiveTypes and then shared by every instance.
		/// </summary>
		private static List<StoragePrimitiveType> _providerManifest;

        #endregion

        #region Fields

		/// <summary>
		/// These are per-instance length limits read by GetSSDLTypeName; Unicode types get half of
		/// each. maxVARCHARsize is raised to 32766 by the ProviderManifestToken setter, and
		/// maxNVARCHARsize is not changed anywhere in this class.
		/// </summary>
		private int maxVARCHARsize = 4000;
		private int maxNVARCHARsize = 2000;

		#endregion

        #region Properties

        public override string InvariantProviderName
        {
            get { return DefaultINVARIANT_PROVIDER; }
        }

        public override string DefaultProviderManifestToken
        {
            get { return DefaultManifestToken; }
		}

		public override string GetProviderManifestTokenByVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
				return this.DefaultProviderManifestToken;
				
			Version serverVersion = OracleServerInfo.Instance.GetVersion(version);
			return serverVersion.ToString(2);
		}
		public override string ProviderManifestToken
		{
			get { return base.ProviderManifestToken; }
			// The token is stored in the base class first, whatever happens next. A parsed major
			// version of 12 or more, such as "12.2", raises maxVARCHARsize. A lower or unparseable
			// token leaves the current value, so a limit raised earlier is not lowered again.
			set
			{
				base.ProviderManifestToken = value;
				try
				{
					Version providerVersion = new System.Version(0, 0, 0, 0);
					if (Version.TryParse(value, out providerVersion))
					{
						if (providerVersion.Major >= 12)
						{
							maxVARCHARsize = 32766;
						}
					}
				}
				catch
				{
					// Ignore errors
					return;
				}
			}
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
		/// Byte, SByte and Int64 all map to the plain NUMBER entry, as does Decimal. Strings
		/// default to NVARCHAR2, and other kinds are left to the base class.
		/// </summary>
		public override StoragePrimitiveType GetEdmPrimitiveType(EntityDataType primitiveTypeKind)
		{
			switch (primitiveTypeKind)
			{
				case EntityDataType.SByte:
				case EntityDataType.Byte:
				case EntityDataType.Int64:
					return GetEdmPrimitiveType("NUMBER");
				case EntityDataType.Decimal:
					return GetEdmPrimitiveType("NUMBER");
				case EntityDataType.String:
					return GetEdmPrimitiveType("NVARCHAR2");
				case EntityDataType.Binary:
					return GetEdmPrimitiveType("BLOB");
				case EntityDataType.DateTime:
					return GetEdmPrimitiveType("TIMESTAMP");
			}
			return base.GetEdmPrimitiveType(primitiveTypeKind);
		}

		/// <summary>
		/// Takes only the first parameter whose type is exactly "REF CURSOR" and that is not Input.
		/// Its name is recorded as ResultSetParameterName and the parameter is removed from the
		/// list. DemanifestizeProcedure later adds such names back as output parameters.
		/// </summary>
		public override void ManifestizeFunction(StorageFunction func)
		{
			StorageParameter outCursorParam = null;
			foreach (StorageParameter param in func.Parameters)
			{
				if (param.Type == "REF CURSOR" && param.Direction != ParameterDirection.Input)
				{
					outCursorParam = param;
					break;
				}
			}

			if (outCursorParam != null)
			{
				func.ResultSetParameterName = outCursorParam.Name;
				func.Parameters.Remove(outCursorParam);
			}

			if (func.ReturnType == "REF CURSOR")
			{
				// This function should not be composable, because it has a return value of the cursor type.
				func.IsComposable = false;
				// The function is also marked as concealed when it returns a cursor.
				func.IsConcealedFunction = true;
			}
		}

		

		/// <summary>
		/// Refines the base lookup for NUMBER columns with a scale below 1 and a precision from 1
		/// to 19, working on a Clone of the result. For example, precision 1 gives Boolean, 3 gives
		/// Byte, 4 or 5 gives Int16, 7 gives Int32 and 15 gives Int64. A precision of 0 or 20, or a
		/// scale of 2, returns the base result unchanged.
		/// </summary>
		public override StoragePrimitiveType GetEdmPrimitiveType(string typeName, int precision, int scale)
		{
			var result = base.GetEdmPrimitiveType(typeName, precision, scale);
			if (result != null)
			{
				if (String.Equals("NUMBER", typeName, StringComparison.InvariantCultureIgnoreCase)
				    && scale < 1
				    && precision > 0 && precision <= DefaultPrecisionForNumberForInt64)
				{
					var newResult = (PrimitiveType) result.Clone();
					if (precision == DefaultPrecisionForNumberForBoolean)
					{
						newResult.EntityDataType = EntityDataType.Boolean;
					}
					else if (precision <= DefaultPrecisionForNumberForByte)
					{
						newResult.EntityDataType = EntityDataType.Byte;
					}
					else if (precision <= DefaultPrecisionForNumberForInt16)
					{
						newResult.EntityDataType = EntityDataType.Int16;
					}
					else if (precision <= DefaultPrecisionForNumberForInt32)
					{
						newResult.EntityDataType = EntityDataType.Int32;
					}
					else if (precision <= DefaultPrecisionForNumberForInt64)
					{
						newResult.EntityDataType = EntityDataType.Int64;
					}
					return newResult;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the .NET type in order and returns null for any type not listed. The server type
		/// name is uppercased in the decimal, int, array, char, DateTime and string branches, so it
		/// must be non-null there.
		/// </summary>
		public override StoragePrimitiveType ManifestizeDataType(DbColumn dbColumn)
		{
			string serverDataType = dbColumn.ServerDataType;
			int precision = dbColumn.Precision;

			Type type = dbColumn.DataType;
			if (type == typeof(bool))
			{
				// Produces NUMBER(1,0), which the three-argument lookup reads back as Boolean.
				return GetEdmPrimitiveType("NUMBER", DefaultPrecisionForNumberForBoolean, 0);
			}
			if (type == typeof(sbyte) || type == typeof(byte))
			{
				// A byte precision is kept within 2 to 3, and 0 or less gives 3. For example, 1
				// becomes 2, so the column is not read back as Boolean, and 5 becomes 3.
				if (precision > 0)
				{
					if (precision < DefaultPrecisionForNumberForByte - 1)
					{
						precision = DefaultPrecisionForNumberForByte - 1;
					}
					else if (precision > DefaultPrecisionForNumberForByte)
					{
						precision = DefaultPrecisionForNumberForByte;
					}
				}
				else
				{
					precision = DefaultPrecisionForNumberForByte;
				}
				return GetEdmPrimitiveType("NUMBER", precision, 0);
			}
			if (type == typeof(long) || type == typeof(ulong))
			{
				// A long precision is kept within 11 to 19, and 0 or less gives 19. For example, 8
				// becomes 11, which the three-argument lookup reads as Int64 rather than Int32.
				if (precision > 0)
				{
					if (precision < DefaultPrecisionForNumberForInt64 - 8)
					{
						precision = DefaultPrecisionForNumberForInt64 - 8;
					}
					else if (precision > DefaultPrecisionForNumberForInt64)
					{
						precision = DefaultPrecisionForNumberForInt64;
					}
				}
				else
				{
					precision = DefaultPrecisionForNumberForInt64;
				}
				return GetEdmPrimitiveType("NUMBER", precision, 0);
			}
			if (type == typeof(decimal))
			{
				switch (serverDataType.ToUpperInvariant())
				{
					case "INTERVAL YEAR TO MONTH":
						return GetEdmPrimitiveType("INTERVAL YEAR TO MONTH");
					case "INTERVAL DAY TO SECOND":
						return GetEdmPrimitiveType("INTERVAL DAY TO SECOND");
					case "FLOAT":
						return GetEdmPrimitiveType("FLOAT");
					case "BINARY_FLOAT":
						return GetEdmPrimitiveType("BINARY_FLOAT");
					case "BINARY_DOUBLE":
						return GetEdmPrimitiveType("BINARY_DOUBLE");
					// Any other decimal column uses the one-argument lookup, so no precision-based
					// re-typing happens.
					default:
						return GetEdmPrimitiveType("NUMBER");
				}
			}
			// Double and float columns always map to the binary floating types, whatever their
			// server name.
			if (type == typeof(double))
			{
				return GetEdmPrimitiveType("BINARY_DOUBLE");
			}
			if (type == typeof(float))
			{
				return GetEdmPrimitiveType("BINARY_FLOAT");
			}
			if (type == typeof(short) || type == typeof(ushort))
			{
				return GetEdmPrimitiveType("SMALLINT");
			}
			if (type == typeof(int) || type == typeof(uint))
			{
				switch (serverDataType.ToUpperInvariant())
				{
					case "BINARY_INTEGER":
						return GetEdmPrimitiveType("BINARY_INTEGER");
					default:
						return GetEdmPrimitiveType("INT");
				}
			}
			
			// Every integral array type counts as binary. Both "LONG RAW" and "LONGRAW" map to
			// LONG RAW, and unknown names become BLOB.
			if (type == typeof(byte[]) ||
				type == typeof(sbyte[]) ||
				type == typeof(short[]) ||
				type == typeof(int[]) ||
				type == typeof(long[]))
			{
				switch (serverDataType.ToUpperInvariant())
				{
					case "RAW":
						return GetEdmPrimitiveType("RAW");
					case "LONG RAW":
					case "LONGRAW":
						return GetEdmPrimitiveType("LONG RAW");
					case "BFILE":
						return GetEdmPrimitiveType("BFILE");
					default:
						return GetEdmPrimitiveType("BLOB");
				}
			}
			if (type == typeof(char))
			{
				switch (serverDataType.ToUpperInvariant())
				{
					case "NCHAR":
						return GetEdmPrimitiveType("NCHAR");
					default:
						return GetEdmPrimitiveType("CHAR");
				}
			}
			if (type == typeof(DateTime))
			{
				switch (serverDataType.ToUpperInvariant())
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
			}
			if (type == typeof(DateTimeOffset))
			{
				return GetEdmPrimitiveType("TIMESTAMP WITH TIME ZONE");
			}
			if (type == typeof(TimeSpan))
			{
				return GetEdmPrimitiveType("INTERVAL DAY TO SECOND");
			}
			// Guid columns use the GUID entry of the manifest.
			if (type == typeof(Guid))
			{
				return GetEdmPrimitiveType("GUID");
			}
			if (type == typeof(string))
			{
				switch (serverDataType.ToUpperInvariant())
				{
					case "NVARCHAR2":
						return GetEdmPrimitiveType("NVARCHAR2");
					case "VARCHAR2":
						return GetEdmPrimitiveType("VARCHAR2");
					case "CLOB":
						return GetEdmPrimitiveType("CLOB");
					case "NCLOB":
						return GetEdmPrimitiveType("NCLOB");
					case "CHAR":
						return GetEdmPrimitiveType("CHAR");
					case "NCHAR":
						return GetEdmPrimitiveType("NCHAR");
					case "LONG":
						return GetEdmPrimitiveType("LONG");
					case "UROWID":
						return GetEdmPrimitiveType("UROWID");
					case "ROWID":
						return GetEdmPrimitiveType("ROWID");
					case "XMLTYPE":
						return GetEdmPrimitiveType("XMLTYPE");
					// Any unlisted string server type falls back to VARCHAR2.
					default:
						return GetEdmPrimitiveType("VARCHAR2");
				}
			}


			return null;
		}
		#endregion

		/// <summary>
		/// For NUMBER, clamps precision to the range of its model type: Boolean is 1, Byte 2 to 3,
		/// Int16 4 to 5, Int32 6 to 10 and Int64 11 to 19. A negative value, or one above the
		/// range, gives the top of the range, and a value below it gives the bottom. For example,
		/// Int32 with 4 gives 6, with 12 gives 10 and with -1 gives 10.
		/// </summary>
		public override int ManifestizePrecision(StoragePrimitiveType primitiveType, int precision)
		{
			if (primitiveType != null)
			{
				if (string.Equals("NUMBER", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					switch (primitiveType.EntityDataType)
					{
						case EntityDataType.Boolean:
							return DefaultPrecisionForNumberForBoolean;
							
						case EntityDataType.SByte:
						case EntityDataType.Byte:
							if (precision < 0 || precision > DefaultPrecisionForNumberForByte)
								return DefaultPrecisionForNumberForByte;
							if (precision < (DefaultPrecisionForNumberForByte - 1))
								return (DefaultPrecisionForNumberForByte - 1);
							return precision;

						case EntityDataType.Int16:
							if (precision < 0 || precision > DefaultPrecisionForNumberForInt16)
								return DefaultPrecisionForNumberForInt16;
							if (precision < (DefaultPrecisionForNumberForInt16 - 1))
								return (DefaultPrecisionForNumberForInt16 - 1);
							return precision;

						case EntityDataType.Int32:
							if (precision < 0 || precision > DefaultPrecisionForNumberForInt32)
								return DefaultPrecisionForNumberForInt32;
							if (precision < (DefaultPrecisionForNumberForInt32 - 4))
								return (DefaultPrecisionForNumberForInt32 - 4);
							return precision;

						case EntityDataType.Int64:
							if (precision < 0 || precision > DefaultPrecisionForNumberForInt64)
								return DefaultPrecisionForNumberForInt64;
							if (precision < (DefaultPrecisionForNumberForInt64 - 8))
								return (DefaultPrecisionForNumberForInt64 - 8);
							return precision;
					}
				}
				// INTERVAL DAY TO SECOND gets a precision of at least 6. For example, 2 becomes 6
				// and 9 stays 9.
				if (string.Equals("INTERVAL DAY TO SECOND", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					if (precision < 6)
						return 6;
					else
						return precision;
				}

			}
			return base.ManifestizePrecision(primitiveType, precision);
		}

		/// <summary>
		/// Replaces the conceptual precision with fixed values for the two interval types and
		/// passes every other type through unchanged.
		/// </summary>
		public override int ManifestizeCSDLPrecision(StoragePrimitiveType primitiveType, int precision)
		{
			if (primitiveType != null)
			{
				if (string.Equals("INTERVAL DAY TO SECOND", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
					return 251;
				if (string.Equals("INTERVAL YEAR TO MONTH", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
					return 250;
			}

			return precision;
		}

		/// <summary>
		/// Scale is 0 for both interval types and passed through for all others.
		/// </summary>
		public override int ManifestizeCSDLScale(StoragePrimitiveType primitiveType, int scale)
		{
			if (primitiveType != null)
			{
				if (string.Equals("INTERVAL DAY TO SECOND", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
					return 0;
				if (string.Equals("INTERVAL YEAR TO MONTH", primitiveType.Name, StringComparison.InvariantCultureIgnoreCase))
					return 0;
			}

			return scale;
		}

		/// <summary>
		/// A null default is returned as is, and primitiveType must be non-null otherwise. For a
		/// Boolean column, a trimmed "0" or "1" becomes "False" or "True", so " 1 " gives "True".
		/// Any other value is returned untrimmed.
		/// </summary>
		public override string ManifestizeDefaultValue(StoragePrimitiveType primitiveType, string defaultValue)
		{
			if (defaultValue == null)
				return defaultValue;

			EntityDataType dt = primitiveType.EntityDataType;
			if (dt == EntityDataType.Boolean)
			{
				if (defaultValue.Trim().Length == 1)
				{
					string value = defaultValue.Trim();
					if (value == "0") return Boolean.FalseString;
					if (value == "1") return Boolean.TrueString;
				}
				return defaultValue;
			}

			return base.ManifestizeDefaultValue(primitiveType, defaultValue);
		}

		public override void DemanifestizeStorageItem(ref string serverDataType, ref int precision, ref int scale, ref int maxLength, ref bool isUnsigned, ref string defaultValue)
		{
			// Lowercases with the current culture, so serverDataType must be non-null. A name with
			// no case here leaves every argument unchanged.
			switch (serverDataType.ToLower())
			{
				case "byte":
				case "sbyte":
					serverDataType = "NUMBER";
					precision = DefaultPrecisionForNumberForByte;
					scale = 0;
					break;
				case "int16":
					serverDataType = "NUMBER";
					precision = DefaultPrecisionForNumberForInt16;
					scale = 0;
					break;
				case "int":
					serverDataType = "NUMBER";
					precision = DefaultPrecisionForNumberForInt32;
					scale = 0;
					break;
				case "int64":
					serverDataType = "NUMBER";
					precision = DefaultPrecisionForNumberForInt64;
					scale = 0;
					break;
				case "single":
					serverDataType = "NUMBER";
					// single becomes NUMBER(15,5).
					precision = 15;
					scale = 5;
					break;
				case "double":
					serverDataType = "NUMBER";
					// double and decimal become NUMBER but keep the incoming precision and scale.
					break;
				case "decimal":
					serverDataType = "NUMBER";
					break;
                case "float":
					// float and real keep their name and get precisions of 126 and 63, with scale
					// cleared to -1.
					precision = 126;
					scale = -1;
					break;
				case "real":
					precision = 63;
					scale = -1;
					break;
				case "bool":
					serverDataType = "NUMBER";
					precision = DefaultPrecisionForNumberForBoolean;
					scale = 0;
					{
						bool b;
						// A boolean default is converted only if it parses, so "True" becomes "1"
						// and "yes" is left as it is.
						if (!String.IsNullOrEmpty(defaultValue) && Boolean.TryParse(defaultValue, out b))
						{
							defaultValue = b ? "1" : "0";
						}
					}
					break;
				case "clob":
				case "nclob":
					maxLength = -1;
					break;
				case "guid":
					// guid becomes RAW(16).
					serverDataType = "RAW";
					maxLength = 16;
					break;
				case "long raw":
					// "long raw" is written as "LONGRAW", a spelling ManifestizeDataType also
					// accepts.
					serverDataType = "LONGRAW";
					break;
				case "datetimeoffset":
					serverDataType = "TIMESTAMP WITH TIME ZONE";
					break;
                case "sdo_geometry":
                case "sdo_geography":
					serverDataType = "SDO_GEOMETRY";
					break;
			}

		}

		/// <summary>
		/// ResultSetParameterName may list several names separated by ';' or ',', and empty pieces
		/// are skipped. For example, "a;b" adds two output REF CURSOR parameters, each at position
		/// -2.
		/// </summary>
		public override void DemanifestizeProcedure(DbProcedureBase dbProcedure, StorageFunction storageFunction)
		{
			if (!String.IsNullOrEmpty(storageFunction.ResultSetParameterName))
			{
				foreach (String resultSetName in storageFunction.ResultSetParameterName.Split(new char[]{';', ','}, StringSplitOptions.RemoveEmptyEntries))
				{
					DbProcedureParameter refCursorParam = dbProcedure.AddNewParameter();
					refCursorParam.Name = resultSetName;
					refCursorParam.ServerDataType = "REF CURSOR";
					refCursorParam.ParameterDirection = ParameterDirection.Output;
					refCursorParam.Position = -2;
				}
			}
		}

		public override void DemanifestizeParameter(DbProcedureParameter dbParam, StorageParameter storageParam)
		{
			base.DemanifestizeParameter(dbParam, storageParam);
			// Parameters of a function that has result-set names get position -1, after the base
			// class has filled them.
			if (storageParam.Function != null && !String.IsNullOrEmpty(storageParam.Function.ResultSetParameterName))
			{
				dbParam.Position = -1;
			}
		}

		/// <summary>
		/// param.StoragePrimitiveType must be non-null. Only Unknown model types are forced to
		/// DbType.Binary.
		/// </summary>
		public override void SetParameterDbType(DbParameter dbParam, StorageParameter param)
		{
			EntityDataType dt = param.StoragePrimitiveType.EntityDataType;
			switch (dt)
			{
				case EntityDataType.Unknown:
				    dbParam.DbType = DbType.Binary;
				    break;
				default:
				    base.SetParameterDbType(dbParam, param);
				    break;
			}

		}

        /// <summary>
        /// Get underlying server type names for the specified API dependent type.
        /// </summary>
        /// <param name="typeName">API dependent type from which SSDL type must be taken.</param>
        /// <param name="typeInfo">Details about type that must be corrected if needed.</param>
        /// <returns>SSDL type names.</returns>
        public override string GetSSDLTypeName(EntityDataType typeName, ref ServerDataTypeInfo typeInfo)
        {
            switch (typeName)
            {
                // Binary is always written as "blob", with every facet cleared.
                case EntityDataType.Binary:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "blob";
                case EntityDataType.DateTime:
                    typeInfo.Scale = typeInfo.MaxLength = -1;
					// Handle DATE datetypes
					if (typeInfo.Precision == 0)
					{
						typeInfo.Precision = -1;
						return "date";
					}
                    typeInfo.Precision = -1;
                    return "timestamp";
                case EntityDataType.DateTimeOffset:
                    typeInfo.Scale = typeInfo.MaxLength = typeInfo.Precision = -1;
                    return "timestamp with time zone";
                case EntityDataType.Guid:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "guid";
                case EntityDataType.Int16:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "smallint";
                case EntityDataType.Int32:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "int";
                case EntityDataType.Int64:
                    // Int64 keeps a precision from 1 to 19, and anything outside becomes 19. Scale
                    // is always set to 0.
                    if (typeInfo.Precision < 1 || typeInfo.Precision > 19)
                        typeInfo.Precision = 19;
                    typeInfo.Scale = 0;
                    return "number";
                case EntityDataType.Boolean:
                    typeInfo.Precision = 1;
                    typeInfo.Scale = 0;
                    return "number";
                case EntityDataType.SByte:
                case EntityDataType.Byte:
                    // Byte keeps a precision of 2 or 3, and anything else becomes 3.
                    if (typeInfo.Precision < 2 || typeInfo.Precision > 3)
                        typeInfo.Precision = 3;
                    typeInfo.Scale = 0;
                    return "number";
				// Decimal keeps whatever precision, scale and length it was given.
				case EntityDataType.Decimal:
					return "number";
				case EntityDataType.Double:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "binary_double";
                case EntityDataType.Single:
                    typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
                    return "binary_float";
                case EntityDataType.String:
                    typeInfo.Precision = typeInfo.Scale = -1;
                    // With the default limits of 4000 and 2000, a fixed Unicode string up to 1000
                    // gives "nchar" and a fixed non-Unicode one up to 2000 gives "char". Anything
                    // longer falls through to the variable checks. There, Unicode up to 2000 gives
                    // "nvarchar2" and non-Unicode up to 4000 gives "varchar2". For example, a
                    // fixed non-Unicode length of 3000 gives "varchar2".
                    if (typeInfo.MaxLength > 0)
                    {
                        int cMaxLengthFixed = maxNVARCHARsize;
                        int cMaxLengthVariable = maxVARCHARsize;
                        if (typeInfo.IsFixedLength)
                        {
                            if (typeInfo.IsUnicode && typeInfo.MaxLength <= (cMaxLengthFixed / 2))
                                return "nchar";
                            if (!typeInfo.IsUnicode && typeInfo.MaxLength <= cMaxLengthFixed)
                                return "char";
                        }
                        if (typeInfo.IsUnicode && typeInfo.MaxLength <= (cMaxLengthVariable / 2))
                            return "nvarchar2";
                        if (!typeInfo.IsUnicode && typeInfo.MaxLength <= cMaxLengthVariable)
                            return "varchar2";
                    }
                    // This is reached when MaxLength is 0 or less or exceeds the limits. For
                    // example, Unicode 2500 gives "nclob" under the default limit, but gives
                    // "nvarchar2" once a version 12 token has raised the limit to 32766.
                    typeInfo.MaxLength = -1;
                    if (!typeInfo.IsUnicode)
                        return "clob";
                    return "nclob";

                case EntityDataType.Time:
					typeInfo.Precision = typeInfo.Scale = typeInfo.MaxLength = -1;
					return "interval day to second";

				// Every geography and geometry kind is rejected with an application exception.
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
					throw new EDApplicationException("The provider doesn't support spatial types.");

                default:
                    // Any other model type throws an ArgumentException whose message is the text
                    // "typeName".
                    throw new ArgumentException("typeName");
            }
        }

        #endregion
    }
}
