/*
 * Converts between SQL Server type names, SqlDbType values, SqlProviderType descriptors and CLR
 * types. The static constructor fills one keyword table, which Parse hands to its lexer. Parse
 * reads a type name, an optional size or precision and scale, and a trailing IDENTITY, NOT NULL or
 * NULL marker. The CreateType overloads return a shared SqlProviderType instance for some sizes
 * and build a new one otherwise. HasSizeMetadata and HasPrecision decide which parenthesised
 * arguments Parse reads and which ToQueryString writes. GetUICategory sorts types into coarse
 * families for Category and IsSameTypeFamily.
 */
using System;
using System.Resources;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Devart.Common;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq;
using Devart.Data.SqlServer.Linq;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
	internal partial class SqlTypeSystemProviderHelper
	{
		/// <summary>
		/// Ids for the modifier keywords, stored in the same table as the type keywords. Parse
		/// compares them against the current token's id.
		/// </summary>
		private const int ID = 1001;
		private const int NOT = 1002;
		private const int NUL = 1003;

		/// <summary>
		/// Maps each upper-case keyword to either a boxed SqlDbType or one of the int modifier ids.
		/// Hashtable.Add throws on a duplicate key, so each keyword may appear only once.
		/// </summary>
		static readonly Hashtable _typeKeywords;

		static SqlTypeSystemProviderHelper()
		{
			_typeKeywords = new Hashtable();
			_typeKeywords.Add("BIGINT", SqlDbType.BigInt);
			_typeKeywords.Add("BINARY", SqlDbType.Binary);
			_typeKeywords.Add("BIT", SqlDbType.Bit);
			_typeKeywords.Add("CHAR", SqlDbType.Char);
			_typeKeywords.Add("DATETIME", SqlDbType.DateTime);
			// Several spellings share one SqlDbType: NUMERIC and DECIMAL, ROWVERSION and
			// TIMESTAMP, and SQL_VARBINARY and VARBINARY.
			_typeKeywords.Add("NUMERIC", SqlDbType.Decimal);
			_typeKeywords.Add("DECIMAL", SqlDbType.Decimal);
			_typeKeywords.Add("FLOAT", SqlDbType.Float);
			_typeKeywords.Add("IMAGE", SqlDbType.Image);
			_typeKeywords.Add("INT", SqlDbType.Int);
			_typeKeywords.Add("MONEY", SqlDbType.Money);
			_typeKeywords.Add("NCHAR", SqlDbType.NChar);
			_typeKeywords.Add("NTEXT", SqlDbType.NText);
			_typeKeywords.Add("NVARCHAR", SqlDbType.NVarChar);
			_typeKeywords.Add("REAL", SqlDbType.Real);
			_typeKeywords.Add("ROWVERSION", SqlDbType.Timestamp);
			_typeKeywords.Add("UNIQUEIDENTIFIER", SqlDbType.UniqueIdentifier);
			_typeKeywords.Add("SMALLDATETIME", SqlDbType.SmallDateTime);
			_typeKeywords.Add("SMALLINT", SqlDbType.SmallInt);
			_typeKeywords.Add("SMALLMONEY", SqlDbType.SmallMoney);
			_typeKeywords.Add("TEXT", SqlDbType.Text);
			_typeKeywords.Add("TIMESTAMP", SqlDbType.Timestamp);
			_typeKeywords.Add("TINYINT", SqlDbType.TinyInt);
			_typeKeywords.Add("SQL_VARBINARY", SqlDbType.VarBinary);
			_typeKeywords.Add("VARCHAR", SqlDbType.VarChar);
			_typeKeywords.Add("VARBINARY", SqlDbType.VarBinary);
			_typeKeywords.Add("SQL_VARIANT", SqlDbType.Variant);
			_typeKeywords.Add("XML", SqlDbType.Xml);
			_typeKeywords.Add("DATE", SqlDbType.Date);
			_typeKeywords.Add("TIME", SqlDbType.Time);
			_typeKeywords.Add("DATETIME2", SqlDbType.DateTime2);
			_typeKeywords.Add("DATETIMEOFFSET", SqlDbType.DateTimeOffset);
			_typeKeywords.Add("IDENTITY", ID);
			_typeKeywords.Add("NOT", NOT);
			_typeKeywords.Add("NULL", NUL);
		}
		
		/// <summary>
		/// Returns the live table, not a copy, so any change made through it also changes what
		/// Parse recognises.
		/// </summary>
		public static Hashtable TypeKeywords
		{
			get { return _typeKeywords; }
		}

		#region Methods

		/// <summary>
		/// Obtains an <see cref="SqlProviderType"/> that matches the specified <see cref="SqlDbType"/>.
		/// </summary>
		/// <param name="type">The <see cref="SqlDbType"/></param>
		/// <returns>A <see cref="SqlProviderType"/> that matches the specified <see cref="SqlDbType"/>.</returns>
		public static ProviderType CreateType(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.BigInt: return SqlProviderType.TheBigInt;
				case SqlDbType.Binary: return SqlProviderType.TheBinary;
				case SqlDbType.Bit: return SqlProviderType.TheBit;
				case SqlDbType.Char: return SqlProviderType.TheChar;
				case SqlDbType.DateTime: return SqlProviderType.TheDateTime;
				case SqlDbType.Decimal: return SqlProviderType.TheDecimal;
				case SqlDbType.Float: return SqlProviderType.TheFloat;
				case SqlDbType.Image: return SqlProviderType.TheImage;
				case SqlDbType.Int: return SqlProviderType.TheInt;
				case SqlDbType.Money: return SqlProviderType.TheMoney;
				case SqlDbType.NChar: return SqlProviderType.TheNChar;
				case SqlDbType.NText: return SqlProviderType.TheNText;
				case SqlDbType.NVarChar: return SqlProviderType.TheNVarChar;
				case SqlDbType.Real: return SqlProviderType.TheReal;
				case SqlDbType.UniqueIdentifier: return SqlProviderType.TheUniqueIdentifier;
				case SqlDbType.SmallDateTime: return SqlProviderType.TheSmallDateTime;
				case SqlDbType.SmallInt: return SqlProviderType.TheSmallInt;
				case SqlDbType.SmallMoney: return SqlProviderType.TheSmallMoney;
				case SqlDbType.Text: return SqlProviderType.TheText;
				case SqlDbType.Timestamp: return SqlProviderType.TheTimestamp;
				case SqlDbType.TinyInt: return SqlProviderType.TheTinyInt;
				case SqlDbType.VarBinary: return SqlProviderType.TheVarBinary;
				case SqlDbType.VarChar: return SqlProviderType.TheVarChar;
				case SqlDbType.Date: return SqlProviderType.TheDate;
				case SqlDbType.Time: return SqlProviderType.TheTime;
				case SqlDbType.DateTime2: return SqlProviderType.TheDateTime2;
				case SqlDbType.DateTimeOffset: return SqlProviderType.TheDateTimeOffset;
				// SqlDbType values with no shared instance, such as Variant, Xml or Udt, get a
				// newly allocated SqlProviderType on every call.
				default: return new SqlProviderType(type);
			}
		}

		/// <summary>
		/// Obtains an <see cref="SqlProviderType"/> that matches the specified <see cref="SqlDbType"/>.
		/// </summary>
		/// <param name="type">The <see cref="SqlDbType"/></param>
		/// <param name="size">Size of the type</param>
		/// <returns>A <see cref="SqlProviderType"/> that matches the specified <see cref="SqlDbType"/>.</returns>
		public static ProviderType CreateType(SqlDbType type, int size)
		{
			// A size of 0 means no size was given, so the shared instance is returned instead. For
			// example, (NVarChar, 0) yields TheNVarChar, which has size 4000.
			if (size == 0)
				return CreateType(type);

			return new SqlProviderType(type, size);
		}

		/// <summary>
		/// Chooses between a shared instance and a new one from the size and scale. For Char and
		/// NChar, a size of 10 returns the shared instance. For Binary, VarChar and NVarChar, a
		/// size of 50 does. For Decimal, the pairs (29,4) and (18,6) do.
		/// </summary>
		public static ProviderType CreateType(SqlDbType type, int size, int scale)
		{
			switch (type)
			{
				case SqlDbType.Char:
				case SqlDbType.NChar:
					if (size == 10)
					{
						return CreateType(type);
					}
					return new SqlProviderType(type, size);
				case SqlDbType.Binary:
				case SqlDbType.VarChar:
				case SqlDbType.NVarChar:
					if (size == 50)
					{
						return CreateType(type);
					}
					return new SqlProviderType(type, size);
				case SqlDbType.Decimal:
					// The && operators bind tighter than ||, so this reads as (29 and 4) or (18
					// and 6).
					if (size == 29 && scale == 4 || size == 18 && scale == 6)
					{
						return CreateType(type);
					}
					break;
				default:
					break;
			}
			// Decimal and every other type land here, and size is passed into the constructor's
			// precision slot. For example, (Decimal, 10, 2) gives precision 10, scale 2 and a
			// stored size of 0.
			return new SqlProviderType(type, size, scale);
		}

		/// <summary>
		/// Gives the non-nullable CLR type for a column. Variant, Xml, Udt and any unlisted value
		/// map to Object.
		/// </summary>
		public static Type CreateFromDbType(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.BigInt: return typeof(System.Int64);
				case SqlDbType.Binary: return typeof(Byte[]);
				case SqlDbType.Bit: return typeof(System.Boolean);
				case SqlDbType.Char: return typeof(System.String);
				case SqlDbType.DateTime: return typeof(System.DateTime);
				case SqlDbType.Decimal: return typeof(System.Decimal);
				case SqlDbType.Float: return typeof(System.Double);
				case SqlDbType.Image: return typeof(Byte[]);
				case SqlDbType.Int: return typeof(System.Int32);
				case SqlDbType.Money: return typeof(System.Decimal);
				case SqlDbType.NChar: return typeof(System.String);
				case SqlDbType.NText: return typeof(System.String);
				case SqlDbType.NVarChar: return typeof(System.String);
				case SqlDbType.Real: return typeof(System.Single);
				case SqlDbType.UniqueIdentifier: return typeof(System.Guid);
				case SqlDbType.SmallDateTime: return typeof(System.DateTime);
				case SqlDbType.SmallInt: return typeof(System.Int16);
				case SqlDbType.SmallMoney: return typeof(System.Decimal);
				case SqlDbType.Text: return typeof(System.String);
				case SqlDbType.Timestamp: return typeof(Byte[]);
				case SqlDbType.TinyInt: return typeof(System.Byte);
				case SqlDbType.VarBinary: return typeof(Byte[]);
				case SqlDbType.VarChar: return typeof(System.String);
				case SqlDbType.Date: return typeof(System.DateTime);
				case SqlDbType.Time: return typeof(System.TimeSpan);
				case SqlDbType.DateTime2: return typeof(System.DateTime);
				case SqlDbType.DateTimeOffset: return typeof(System.DateTimeOffset);
				case SqlDbType.Variant: return typeof(System.Object);
				case SqlDbType.Xml: return typeof(System.Object);
				case SqlDbType.Udt: return typeof(System.Object);
				default: return typeof(System.Object);
			}
		}

		/// <summary>
		/// Only value-type mappings are wrapped in Nullable&lt;T&gt;. String, byte[] and Object
		/// mappings fall through to CreateFromDbType unchanged.
		/// </summary>
		public static Type CreateFromDbTypeNullable(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.BigInt: return typeof(System.Nullable<Int64>);
				case SqlDbType.Bit: return typeof(System.Nullable<Boolean>);
				case SqlDbType.DateTime: return typeof(System.Nullable<DateTime>);
				case SqlDbType.Decimal: return typeof(System.Nullable<Decimal>);
				case SqlDbType.Float: return typeof(System.Nullable<Double>);
				case SqlDbType.Int: return typeof(System.Nullable<Int32>);
				case SqlDbType.Money: return typeof(System.Nullable<Decimal>);
				case SqlDbType.Real: return typeof(System.Nullable<Single>);
				case SqlDbType.UniqueIdentifier: return typeof(System.Nullable<System.Guid>);
				case SqlDbType.SmallDateTime: return typeof(System.Nullable<DateTime>);
				case SqlDbType.SmallInt: return typeof(System.Nullable<Int16>);
				case SqlDbType.SmallMoney: return typeof(System.Nullable<Decimal>);
				case SqlDbType.TinyInt: return typeof(System.Nullable<Byte>);
				case SqlDbType.Date: return typeof(System.Nullable<DateTime>);
				case SqlDbType.Time: return typeof(System.Nullable<TimeSpan>);
				case SqlDbType.DateTime2: return typeof(System.Nullable<DateTime>);
				case SqlDbType.DateTimeOffset: return typeof(System.Nullable<DateTimeOffset>);
				default: return CreateFromDbType(type);
			}
		}

		/// <summary>
		/// Text, NText and Image are not included, so Parse never reads a size for them.
		/// </summary>
		public static bool HasSizeMetadata(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.Binary:
				case SqlDbType.Char:
				case SqlDbType.NChar:
				case SqlDbType.NVarChar:
				case SqlDbType.VarBinary:
				case SqlDbType.VarChar:
					return true;
				default:
					return false;
			}
		}

		public static bool HasPrecisionAndScale(SqlDbType type)
		{
			return type == SqlDbType.Decimal;
		}

		/// <summary>
		/// Float and Real accept a precision, but HasPrecisionAndScale admits a scale only for
		/// Decimal.
		/// </summary>
		public static bool HasPrecision(SqlDbType type)
		{
			switch (type)
			{
				case SqlDbType.Decimal:
				case SqlDbType.Float:
				case SqlDbType.Real:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the <see cref="SqlProviderType"/> that represents the specified user defined type.
		/// </summary>
		/// <param name="dbtype">A <see cref="String"/> that represents a native server type.</param>
		/// <returns>The <see cref="SqlProviderType"/> that represents the specified user defined type.</returns>
		public static SqlProviderType Parse(string dbtype, bool isRuntimeClrType)
		{
			// Case is ignored, so "nvarchar" finds the NVARCHAR key. The invariant decimal
			// separator makes numeric tokens independent of the current culture.
			Lexer lexer = new Lexer(dbtype, CommonLexem.Character, _typeKeywords, LexerBehavior.IgnoreCase);
			lexer.DecimalSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
			Token token = lexer.NextToken();

			// The text must start with a keyword from the table. Anything else, such as an unknown
			// type name, throws.
			if (token.Type != TokenType.KeywordValue)
				throw new InvalidOperationException(string.Format("Invalid data type: {0}", token.ToString()));
			SqlDbType sqlDbType = (SqlDbType)token.Id;
			// A size of 0 and a precision or scale of -1 mean the value was not given.
			// ToQueryString relies on the same sentinels to leave those arguments out.
			int size = 0, precision = -1, scale = -1;

			//parser
			lexer.NextToken();
			// Worked example: for "nvarchar(max) NOT NULL", the "(" is followed by MAX, which is
			// not an integer. Size becomes Int32.MaxValue, and the later NOT NULL selects String
			// rather than a nullable type.
			if (SqlTypeSystemProviderHelper.HasSizeMetadata(sqlDbType) && lexer.Current.ToString() == "(")
			{
				object valObj = lexer.NextToken().Value;
				if (lexer.Current.Type == TokenType.Integer)
				{
					size = Convert.ToInt32(valObj);
				}
				else
				{
					// A non-integer argument other than MAX leaves size at 0.
					if (lexer.Current.Value.ToString().ToUpper() == "MAX")
						size = Int32.MaxValue;
				}
				
				// Skips the closing parenthesis so that Current points at any trailing modifier.
				lexer.NextToken();
			}
			else if (SqlTypeSystemProviderHelper.HasPrecision(sqlDbType) && lexer.Current.ToString() == "(")
			{
				object valObj = lexer.NextToken().Value;
				precision = Convert.ToInt32(valObj);

				// Moves to "," or ")". For "decimal(18,2)" this reads precision 18 and then scale
				// 2.
				lexer.NextToken();
				if (SqlTypeSystemProviderHelper.HasPrecisionAndScale(sqlDbType) && lexer.Current.ToString() == ",")
				{
					valObj = lexer.NextToken().Value;
					scale = Convert.ToInt32(valObj);
					lexer.NextToken();
				}
				// Steps past ")" whether or not a scale was present.
				lexer.NextToken();
			}
			bool nullable = false;
			// IDENTITY sets the value passed as the constructor's nullable argument. It does not
			// change isRuntimeClrType.
			if (lexer.Current.Id == ID)
			{
				nullable = true;
				lexer.NextToken();
			}
			else if (lexer.Current.Id == NOT)
			{
				// NOT must be followed by NULL, otherwise the whole input is rejected. NOT NULL
				// overrides the caller's flag with false.
				if (lexer.NextToken().Id == NUL)
					isRuntimeClrType = false;
				else
					throw new InvalidOperationException(string.Format("Invalid data type: {0}", dbtype));
			}
			else if (lexer.Current.Id == NUL)
			{
				// NULL overrides the caller's flag with true. When no modifier is present, the
				// caller's flag is kept.
				isRuntimeClrType = true;
			}
			Type clrType;
			// The flag chooses between the Nullable<T> mapping and the plain CLR type. For
			// example, for Int it chooses Nullable<Int32> or Int32.
			if (isRuntimeClrType)
				clrType = CreateFromDbTypeNullable(sqlDbType);
			else
				clrType = CreateFromDbType(sqlDbType);
			// The original dbtype text is passed to the base class unchanged, together with the
			// parsed parts.
			return new SqlProviderType(dbtype, sqlDbType, size, precision, scale, clrType, nullable, isRuntimeClrType);
		}

		/// <summary>
		/// Collapses related types into one representative value, for example BigInt, SmallInt and
		/// TinyInt all become Int. Because IsSameTypeFamily compares these values, such types count
		/// as one family. DateTimeOffset, Variant, Xml and others fall to the default branch and
		/// form families of their own.
		/// </summary>
		public static SqlDbType GetUICategory(SqlProviderType type)
		{
			switch (type.SqlDbType)
			{
				case SqlDbType.BigInt:
				case SqlDbType.Int:
				case SqlDbType.SmallInt:
				case SqlDbType.TinyInt:
					return SqlDbType.Int;
				case SqlDbType.Decimal:
				case SqlDbType.Float:
				case SqlDbType.Money:
				case SqlDbType.Real:
				case SqlDbType.SmallMoney:
					return SqlDbType.Decimal;
				case SqlDbType.Binary:
				case SqlDbType.Timestamp:
					return SqlDbType.Binary;
				case SqlDbType.DateTime:
				case SqlDbType.SmallDateTime:
				case SqlDbType.Date:
				case SqlDbType.Time:
				case SqlDbType.DateTime2:
					return SqlDbType.DateTime;
				case SqlDbType.Char:
				case SqlDbType.NChar:
					return SqlDbType.Char;
				case SqlDbType.NVarChar:
				case SqlDbType.VarChar:
					return SqlDbType.VarChar;
				case SqlDbType.NText:
				case SqlDbType.Text:
					return SqlDbType.Text;
				default:
					return type.SqlDbType;
			}
		}
		#endregion
	}
}
