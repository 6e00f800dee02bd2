using System;
using System.Text;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Devart.Common;
using Devart.Data.Linq;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Provider;
using Devart.Data.SqlServer.Linq;
using Devart.Data.SqlServer.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Provider
{
	/// <summary>
	/// Defines all the SQL Server provider-supported types, and maps them to valid <see cref="System.Data.DbType"/> and <see cref="System.Data.SqlDbType"/> values.
	/// </summary>
	public class SqlProviderType : DbProviderType
	{
		#region Structure

		private readonly SqlDbType _sqlDbType;
		private readonly DbType _dbType;
		private readonly Type _type;
		private readonly bool _isNullable;
		private readonly bool _isRuntimeType;

		private readonly int _size;
		private readonly int _precision;
		private readonly int _scale;

		#endregion

		#region Constructors

		/// <summary>
		/// The DbType is not given by the caller. It is derived by assigning the SqlDbType to a
		/// SqlParameter and reading back the DbType that SqlClient maps it to.
		/// </summary>
		internal SqlProviderType(string dbType, SqlDbType sqlDbDype, int size, int precision,
			int scale, Type type, bool nullable, bool runTimeType) : base(dbType)
		{
			_sqlDbType = sqlDbDype;
			_type = type;
			_size = size;
			_precision = precision;
			_scale = scale;
			_isRuntimeType = runTimeType;
			_isNullable = nullable;
			
			SqlParameter param = new SqlParameter();
			param.SqlDbType = sqlDbDype;
			_dbType = param.DbType;
		}

		/// <summary>
		/// This form leaves size at 0. The Float and Real instances pass -1, -1 so that
		/// ToQueryString writes no precision for them.
		/// </summary>
		internal SqlProviderType(SqlDbType type, int precision, int scale)
			: this(type.ToString(), type, 0, precision, scale, SqlTypeSystemProviderHelper.CreateFromDbType(type), false, false)
		{
		}
		/// <summary>
		/// Precision and scale are 0 here, so ToQueryString writes the size but never "(0,0)".
		/// </summary>
		internal SqlProviderType(SqlDbType type, int size) : this(type.ToString(), type, size, 0, 0, SqlTypeSystemProviderHelper.CreateFromDbType(type), false, false)
		{
		}
		/// <summary>
		/// With size, precision and scale all 0, only the bare type name is written.
		/// </summary>
		internal SqlProviderType(SqlDbType type) : this(type.ToString(), type, 0, 0, 0, SqlTypeSystemProviderHelper.CreateFromDbType(type), false, false)
		{
		}

		#endregion

		#region Type Instances

		/// <summary>
		/// A type for a <see cref="SqlDbType.BigInt"/> column
		/// </summary>
		public static readonly SqlProviderType TheBigInt = new SqlProviderType(SqlDbType.BigInt);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Binary"/> column
		/// </summary>
		public static readonly SqlProviderType TheBinary = new SqlProviderType(SqlDbType.Binary, 50);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Bit"/> column
		/// </summary>
		public static readonly SqlProviderType TheBit = new SqlProviderType(SqlDbType.Bit);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Char"/> column
		/// </summary>
		public static readonly SqlProviderType TheChar = new SqlProviderType(SqlDbType.Char, 8000);

		/// <summary>
		/// A type for a <see cref="SqlDbType.DateTime"/> column
		/// </summary>
		public static readonly SqlProviderType TheDateTime = new SqlProviderType(SqlDbType.DateTime);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Decimal"/> column
		/// </summary>
		public static readonly SqlProviderType TheDecimal = new SqlProviderType(SqlDbType.Decimal, 28, 4);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Float"/> column
		/// </summary>
		public static readonly SqlProviderType TheFloat = new SqlProviderType(SqlDbType.Float, -1, -1);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Image"/> column
		/// </summary>
		public static readonly SqlProviderType TheImage = new SqlProviderType(SqlDbType.Image, -1);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Int"/> column
		/// </summary>
		public static readonly SqlProviderType TheInt = new SqlProviderType(SqlDbType.Int);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Money"/> column
		/// </summary>
		public static readonly SqlProviderType TheMoney = new SqlProviderType(SqlDbType.Money);

		/// <summary>
		/// A type for a <see cref="SqlDbType.NChar"/> column
		/// </summary>
		public static readonly SqlProviderType TheNChar = new SqlProviderType(SqlDbType.NChar, 4000);

		/// <summary>
		/// A type for a <see cref="SqlDbType.NText"/> column
		/// </summary>
		public static readonly SqlProviderType TheNText = new SqlProviderType(SqlDbType.NText, -1);

		/// <summary>
		/// A type for a <see cref="SqlDbType.NVarChar"/> (max) column
		/// </summary>
		public static readonly SqlProviderType TheNVarCharMax = new SqlProviderType(SqlDbType.NVarChar, Int32.MaxValue);

		/// <summary>
		/// A type for a <see cref="SqlDbType.NVarChar"/> column
		/// </summary>
		public static readonly SqlProviderType TheNVarChar = new SqlProviderType(SqlDbType.NVarChar, 4000);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Real"/> column
		/// </summary>
		public static readonly SqlProviderType TheReal = new SqlProviderType(SqlDbType.Real, -1, -1);

		/// <summary>
		/// A type for a <see cref="SqlDbType.UniqueIdentifier"/> column
		/// </summary>
		public static readonly SqlProviderType TheUniqueIdentifier = new SqlProviderType(SqlDbType.UniqueIdentifier);

		/// <summary>
		/// A type for a <see cref="SqlDbType.SmallDateTime"/> column
		/// </summary>
		public static readonly SqlProviderType TheSmallDateTime = new SqlProviderType(SqlDbType.SmallDateTime);

		/// <summary>
		/// A type for a <see cref="SqlDbType.SmallInt"/> column
		/// </summary>
		public static readonly SqlProviderType TheSmallInt = new SqlProviderType(SqlDbType.SmallInt);

		/// <summary>
		/// A type for a <see cref="SqlDbType.SmallMoney"/> column
		/// </summary>
		public static readonly SqlProviderType TheSmallMoney = new SqlProviderType(SqlDbType.SmallMoney);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Text"/> column
		/// </summary>
		public static readonly SqlProviderType TheText = new SqlProviderType(SqlDbType.Text, -1);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Timestamp"/> column
		/// </summary>
		public static readonly SqlProviderType TheTimestamp = new SqlProviderType(SqlDbType.Timestamp);

		/// <summary>
		/// A type for a <see cref="SqlDbType.TinyInt"/> column
		/// </summary>
		public static readonly SqlProviderType TheTinyInt = new SqlProviderType(SqlDbType.TinyInt);

		/// <summary>
		/// A type for a <see cref="SqlDbType.VarBinary"/> column
		/// </summary>
		public static readonly SqlProviderType TheVarBinary = new SqlProviderType(SqlDbType.VarBinary, 50);
		
		/// <summary>
		/// A type for a <see cref="SqlDbType.VarBinary"/> (max) column
		/// </summary>
		public static readonly SqlProviderType TheVarBinaryMax = new SqlProviderType(SqlDbType.VarBinary, Int32.MaxValue);
		
		/// <summary>
		/// A type for a <see cref="SqlDbType.VarChar"/> column
		/// </summary>
		public static readonly SqlProviderType TheVarChar = new SqlProviderType(SqlDbType.VarChar, 8000);
		
		/// <summary>
		/// A type for a <see cref="SqlDbType.VarChar"/> (max) column
		/// </summary>
		public static readonly SqlProviderType TheVarCharMax = new SqlProviderType(SqlDbType.VarChar, Int32.MaxValue);
		
		/// <summary>
		/// A type for a <see cref="SqlDbType.Date"/> column
		/// </summary>
		public static readonly SqlProviderType TheDate = new SqlProviderType(SqlDbType.Date);

		/// <summary>
		/// A type for a <see cref="SqlDbType.Time"/> column
		/// </summary>
		public static readonly SqlProviderType TheTime = new SqlProviderType(SqlDbType.Time);

		/// <summary>
		/// A type for a <see cref="SqlDbType.DateTime2"/> column
		/// </summary>
		public static readonly SqlProviderType TheDateTime2 = new SqlProviderType(SqlDbType.DateTime2);

		/// <summary>
		/// A type for a <see cref="SqlDbType.DateTimeOffset"/> column
		/// </summary>
		public static readonly SqlProviderType TheDateTimeOffset = new SqlProviderType(SqlDbType.DateTimeOffset);

		#endregion

		/// <summary>
		/// Initializes the database parameter with the correct <b>DbType</b> and size.
		/// </summary>
		/// <param name="param">Parameter to be applied to.</param>
		public override void ApplyToParameter(IDbDataParameter param)
		{
			SqlParameter sqlParameter = param as SqlParameter;

			if (sqlParameter != null)
			{
				sqlParameter.SqlDbType = _sqlDbType;

				// Only positive values are copied, so the 0 and -1 markers leave the parameter's
				// own precision and scale untouched.
				if (_precision > 0)
				{
					sqlParameter.Precision = (byte)_precision;
				}
				if (_scale > 0)
				{
					sqlParameter.Scale = (byte)_scale;
				}

				// Size is set only for output, input-output and return parameters. Input
				// parameters keep the size SqlClient takes from the value.
				if (sqlParameter.Direction != ParameterDirection.Input)
				{
					sqlParameter.Size = this.Size;
				}
			}
			else
			{
				// A parameter of another provider is configured by the base type instead of by
				// SqlDbType.
				base.ApplyToParameter(param);
			}
		}

		/// <summary>
		/// Obtains the closest runtime <see cref="System.Type"/> CLR type.
		/// </summary>
		/// <returns>The closest runtime <see cref="System.Type"/> CLR type.</returns>
		public override Type GetClosestRuntimeType()
		{
			return _type;
		}

		/// <summary>
		/// Determines whether the specified provider type is in the same type family as the current provider type.
		/// </summary>
		/// <param name="type">The specified provider type.</param>
		/// <returns>true if the specified provider type is in the same type family as the current provider type; otherwise false.</returns>
		public override bool IsSameTypeFamily(ProviderType type)
		{
			// The hard cast throws InvalidCastException when the other type is not a
			// SqlProviderType. Two types are one family when GetUICategory maps them to the same
			// category.
			SqlProviderType typeCasted = (SqlProviderType)type;
			return this.Category == typeCasted.Category;
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the user-defined type.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the user-defined type</returns>
		public override string ToQueryString()
		{
			return ToQueryString(false);
		}

		/// <summary>
		/// Returns <see cref="String"/> that represents the user defined type. The string representation has an optional flag to suppress any non-default size, precision, or scale values.
		/// </summary>
		/// <param name="suppressSize"> When true, indicates that any size, precision, or scale information should be suppressed when creating the returned value.</param>
		/// <returns>A <see cref="String"/> that represents the user-defined type. If suppressSize is true, any optional size, precision, or scale arguments are not included in the returned value.</returns>
		public override string ToQueryString(bool suppressSize)
		{
			// The enum name "Variant" is not a server type name, so the keyword is written out
			// explicitly.
			if (_sqlDbType == SqlDbType.Variant)
			{
				return "SQL_VARIANT";
			}

			// The enum name serves as the type name. For example, NVarChar with size 100 gives
			// "NVarChar(100)", size Int32.MaxValue gives "NVarChar(MAX)", and Decimal 10,2 gives
			// "Decimal(10,2)".
			StringBuilder sb = new StringBuilder(_sqlDbType.ToString());

			// A size of 0 or -1 writes the bare name, as for Image or Text. Precision is only
			// considered when no size was written.
			if (!suppressSize && _size > 0 && SqlTypeSystemProviderHelper.HasSizeMetadata(_sqlDbType))
			{
				if (_size == Int32.MaxValue)
				{
					sb.Append("(MAX)");
				}
				else
				{
					sb.Append("(").Append(_size).Append(")");
				}
			}
			else if (SqlTypeSystemProviderHelper.HasPrecision(_sqlDbType) && _precision > -1)
			{
				sb.Append("(").Append(_precision);
				if (_scale > -1)
				{
					sb.Append(",").Append(_scale);
				}
				sb.Append(")");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns a value indicating whether a server can omit the width of a type and still give the correct type when a server type is converted to a string. 
		/// For example, a Char(n) with a width of 10 returns true.
		/// </summary>
		public override bool CanSuppressSizeForConversionToString
		{
			get { return true; }
		}

		/// <summary>
		/// Returns a value indicating whether the type has a precision and scale property.
		/// </summary>
		public override bool HasPrecisionAndScale
		{
			get 
			{
				SqlDbType sqltype = this.SqlDbType;
				return (sqltype == SqlDbType.Decimal);
			}
		}

		/// <summary>
		/// Returns a value indicating whether a column with the SQL type can be used in a GROUP BY clause.
		/// </summary>
		public override bool IsGroupable
		{
			get
			{
				// Runtime-only types cannot appear in GROUP BY. Large text, image and xml types
				// are also excluded.
				if (this.IsRuntimeOnlyType)
					return false;

				switch (_sqlDbType)
				{
					case SqlDbType.Image:
					case SqlDbType.NText:
					case SqlDbType.Text:
					case SqlDbType.Xml:
						return false;
					default:
						return true;
				}
			}
		}

		/// <summary>
		/// Returns true if the column can be ordered; otherwise, false.
		/// </summary>
		public override bool IsOrderable
		{
			get
			{
				// The same exclusions as IsGroupable apply to ordering.
				if (this.IsRuntimeOnlyType)
					return false;

				switch (_sqlDbType)
				{
					case SqlDbType.Image:
					case SqlDbType.NText:
					case SqlDbType.Text:
					case SqlDbType.Xml:
						return false;
					default:
						return true;
				}
			}
		}

		/// <summary>
		/// Returns true if the parameters for column should switch to LONG form.
		/// </summary>
		public override bool IsLongType
		{
			get
			{
				if (this.IsRuntimeOnlyType)
					return false;

				switch (_sqlDbType)
				{
					case SqlDbType.Image:
					case SqlDbType.NText:
					case SqlDbType.Text:
					case SqlDbType.Xml:
						return true;
					case SqlDbType.NVarChar:
					case SqlDbType.VarBinary:
					case SqlDbType.VarChar:
						// Variable-length types count as long when their size is -1 or when they
						// are the (max) instances, which use Int32.MaxValue.
						return this.Size == -1 || this.Size == Int32.MaxValue;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="DbType"/>.
		/// </summary>
		public override DbType DbType
		{
			get { return _dbType; }
		}

		/// <summary>
		/// Gets the <see cref="SqlDbType"/>.
		/// </summary>
		public SqlDbType SqlDbType
		{
			get { return _sqlDbType; }
		}

		/// <summary>
		/// Gets the category of a <see cref="SqlDbType"/>.
		/// </summary>
		public SqlDbType Category
		{
			get { return SqlTypeSystemProviderHelper.GetUICategory(this); }
		}

		/// <see cref="ProviderType.Nullable"/>
		public override bool Nullable
		{
			// This reports the runtime-type flag given at construction, not the IDENTITY-derived
			// _isNullable.
			get { return _isRuntimeType; }
		}

		/// <summary>
		/// Gets the size corresponding to the column with the SQL server type.
		/// </summary>
		public override int Size
		{
			get { return this._size; }
		}

		/// <summary>
		/// Gets the precision retrieved from a <see cref="ToString"/> call.
		/// </summary>
		public override int Precision
		{
			get { return this._precision; }
		}

		/// <summary>
		/// Gets the scale retrieved from a <see cref="ToString"/> call.
		/// </summary>
		public override int Scale
		{
			get { return this._scale; }
		}

		///<summary>
		///Serves as a hash function for the <see cref="SqlProviderType"/>.
		///</summary>
		///
		///<returns>
		///A hash code for the current <see cref="SqlProviderType"/>.
		///</returns>
		public override int GetHashCode()
		{
			// The hash is built from the same fields Equals compares, so instances that compare
			// equal get the same hash.
			return _sqlDbType.GetHashCode() & _dbType.GetHashCode() &
				_type.GetHashCode() & _size.GetHashCode() & _precision.GetHashCode() & _scale.GetHashCode();
		}

		///<summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="SqlProviderType"/>.
		///</summary>
		/// <param name="obj"></param>
		///<returns>
		/// <b>true</b> if the specified <see cref="object"/> is equal to the current <see cref="SqlProviderType"/>; otherwise, <b>false</b>.
		///</returns>
		public override bool Equals(object obj)
		{
			// The base comparison runs first; only after it succeeds are the SQL-specific fields
			// compared.
			if (!base.Equals(obj))
				return false;

			SqlProviderType type = obj as SqlProviderType;

			if ((ProviderType)type == null)
				return false;
			return type._sqlDbType == _sqlDbType
				&& type._dbType == _dbType
				&& (object)type._type == (object)_type
				&& type._size == _size
				&& type._precision == _precision
				&& type._scale == _scale;
		}
	}
}
