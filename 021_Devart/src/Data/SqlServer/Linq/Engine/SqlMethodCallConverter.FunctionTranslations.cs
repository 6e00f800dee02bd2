/*
 * Translates .NET string, TimeSpan, DateTime, Math, operator and conversion calls into SQL Server
 * expression nodes. Each method takes the already translated arguments in fnArgs, reads them by
 * position, and returns a single SqlExpression built with a SqlFactory. The static methods build
 * only through the sql parameter. The instance methods mostly use the converter's own sql field
 * and helpers inherited from DbMethodCallConverter, such as CreateComparison,
 * CreateDatePartExpression and the type-family lookups. Arithmetic on dates and spans is done in
 * milliseconds or ticks, so the constants in the SQL templates convert between those units.
 */
using System;
using System.Collections.Generic;
using Devart.Data.Linq.Engine;

namespace Devart.Data.SqlServer.Linq.Engine
{
	using Provider;

	internal partial class SqlMethodCallConverter : DbMethodCallConverter
	{
		/// <summary>
		/// Passes fnArgs[0..2] straight to REPLACE as source, search and replacement, so any fourth
		/// argument is ignored and fewer than three throws ArgumentOutOfRangeException.
		/// </summary>
		private SqlExpression StringReplace(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "REPLACE", (IEnumerable<SqlExpression>) new SqlExpression[] 
			{ 
				fnArgs[0], 
				fnArgs[1], 
				fnArgs[2]
			});
		}

		/// <summary>
		/// .NET indexes characters from zero and SQL SUBSTRING counts from one, so the start index
		/// gets 1 added. For example, Substring(2, 3) becomes SUBSTRING(s, 3, 3).
		/// </summary>
		private SqlExpression StringSubstring(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "SUBSTRING", new SqlExpression[] 
			{ 
				fnArgs[0], 
				this.sql.Add(fnArgs[1], 1, fnArgs[1].ClrType), 
				fnArgs[2]
			});
		}

		/// <summary>
		/// Uses the string's full CLR length as the SUBSTRING length. Asking for more characters
		/// than remain makes SQL Server stop at the end of the string, so the result is everything
		/// from the shifted start onward.
		/// </summary>
		private SqlExpression StringSubstringToEnd(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "SUBSTRING", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0], this.sql.Add(fnArgs[1], 1, fnArgs[1].ClrType), this.sql.CLRLENGTH(fnArgs[0])});
		}

		/// <summary>
		/// Nests RTRIM inside LTRIM because neither function trims both sides on its own.
		/// </summary>
		private SqlExpression StringTrim(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "LTRIM", new SqlExpression[] { this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "RTRIM", new SqlExpression[] {fnArgs[0]})});

		}

		private SqlExpression StringToLower(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "LOWER", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0] });
		}

		private SqlExpression StringToUpper(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "UPPER", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0] });
		}

		/// <summary>
		/// A single character is read as a one-character SUBSTRING at the shifted position, so
		/// index 0 reads SQL position 1.
		/// </summary>
		private SqlExpression StringGetChar(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheVarChar, "SUBSTRING", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0], this.sql.Add(fnArgs[1], 1, fnArgs[1].ClrType), this.sql.ValueFromObject(1, false)});
		}

		/// <summary>
		/// Delegates to the inherited CreateComparison, like the other Compare translations in this
		/// class.
		/// </summary>
		private SqlExpression StringCompare(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return base.CreateComparison(fnArgs[0], fnArgs[1]);
		}

		/// <summary>
		/// Adds the two operands directly as a typed addition node.
		/// </summary>
		private static SqlExpression TimeSpanAdd(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.Add(clrType, new SqlExpression[] { fnArgs[0], fnArgs[1] });
		}

		private static SqlExpression TimeSpanSubtract(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.Subtract(fnArgs[0], fnArgs[1], clrType);
		}

		private SqlExpression TimeSpanCompare(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return base.CreateComparison(fnArgs[0], fnArgs[1]);
		}

		/// <summary>
		/// Takes the absolute value of the span expression with ABS.
		/// </summary>
		private SqlExpression TimeSpanDuration(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.sql.FunctionCall(clrType, SqlProviderType.TheDateTimeOffset, "ABS", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0] });
		}

		/// <summary>
		/// The cast assumes Unary returns a SqlSimpleTypeExpression; any other node type throws
		/// InvalidCastException. The negated node's SQL type is then reset to a type derived from
		/// the operand's type and SmallInt.
		/// </summary>
		private SqlExpression TimeSpanNegate(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			var negative = (SqlSimpleTypeExpression)this.sql.Unary(SqlNodeType.Negate, fnArgs[0]);
			negative.SetSqlType(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheSmallInt,
				fnArgs[0].ProviderType));
			return negative;
		}

		/// <summary>
		/// Builds an 'MM/DD/YYYY' string and converts it with style 101, the US month/day/year
		/// format. The arguments are reordered so that {0} is fnArgs[1], {1} is fnArgs[2] and {2}
		/// is fnArgs[0], which fills the four-character year slot.
		/// </summary>
		private static SqlExpression NewDateTime(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.AnyNode(SqlProviderType.TheDateTime, "CONVERT(DATETIME, \r\nCONVERT(NCHAR(2), ({0})) + '/' + \r\nCONVERT(NCHAR(2), ({1})) + '/' + \r\nCONVERT(NCHAR(4), ({2})), 101)",
				new SqlExpression[] { fnArgs[1], fnArgs[2], fnArgs[0] }, clrType);
		}

		/// <summary>
		/// Produces the same SQL as NewDateTime, reading only fnArgs[0..2], so any further parts
		/// are ignored.
		/// </summary>
		private static SqlExpression NewDateTimeFromParts(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.AnyNode(SqlProviderType.TheDateTime, "CONVERT(DATETIME, \r\nCONVERT(NCHAR(2), ({0})) + '/' + \r\nCONVERT(NCHAR(2), ({1})) + '/' + \r\nCONVERT(NCHAR(4), ({2})), 101)",
				new SqlExpression[] { fnArgs[1], fnArgs[2], fnArgs[0] }, clrType);
		}

		private SqlExpression DateTimeCompare(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return base.CreateComparison(fnArgs[0], fnArgs[1]);
		}

		/// <summary>
		/// Hands the date and the added span to RewriteDateTime.
		/// </summary>
		private SqlExpression DateTimeAdd(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.RewriteDateTime(fnArgs[0], fnArgs[1]);
		}

		/// <summary>
		/// CreateDatePartExpression receives the amount (fnArgs[1]) before the date (fnArgs[0]),
		/// the reverse of their order in fnArgs.
		/// </summary>
		private SqlExpression DateTimeAddMonths(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.CreateDatePartExpression("MONTH", fnArgs[1], fnArgs[0], false);
		}

		private SqlExpression DateTimeAddYears(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.CreateDatePartExpression("YEAR", fnArgs[1], fnArgs[0], false);
		}

		/// <summary>
		/// The amount goes to AddPeriodToTime unscaled, so AddPeriodToTime works in milliseconds.
		/// The seconds, minutes, hours and days variants below multiply into that unit first.
		/// </summary>
		private SqlExpression DateTimeAddMilliseconds(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return this.AddPeriodToTime(fnArgs[0], fnArgs[1]);
		}

		private SqlExpression DateTimeAddSeconds(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			// Scales seconds to milliseconds; for example, 2 seconds becomes 2 * 1000 = 2000.
			SqlExpression operand = this.sql.Multiply(fnArgs[1].ClrType, new SqlExpression[] { fnArgs[1], sql.ValueFromObject(1000L, typeof(long), false) });
			return this.AddPeriodToTime(fnArgs[0], operand);
		}

		private SqlExpression DateTimeAddMinutes(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			// Scales minutes to milliseconds; for example, 3 minutes becomes 180000.
			SqlExpression operand = this.sql.Multiply(fnArgs[1].ClrType, new SqlExpression[] { fnArgs[1], sql.ValueFromObject(60000L, typeof(long), false) });
			return this.AddPeriodToTime(fnArgs[0], operand);
		}

		private SqlExpression DateTimeAddHours(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			// Scales hours to milliseconds with 3600000 per hour.
			SqlExpression operand = this.sql.Multiply(fnArgs[1].ClrType, new SqlExpression[] { fnArgs[1], sql.ValueFromObject(3600000L, typeof(long), false) });
			return this.AddPeriodToTime(fnArgs[0], operand);
		}

		private SqlExpression DateTimeAddDays(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			// Scales the day count by the long constant before passing it to AddPeriodToTime. The
			// multiplication keeps the ClrType of fnArgs[1].
			SqlExpression operand = this.sql.Multiply(fnArgs[1].ClrType, new SqlExpression[] { fnArgs[1], sql.ValueFromObject(0x5265c00L, typeof(long), false) });
			return this.AddPeriodToTime(fnArgs[0], operand);
		}

			/// <summary>
			/// The SQL result type comes from two steps: the common real type of the argument's
			/// type and Int, then the most precise type in that family. Ceiling, Floor, Pow, Round
			/// and Truncate use the same steps.
			/// </summary>
			private SqlExpression MathAbs(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "ABS", fnArgs);
			}

		/// <summary>
		/// Both factors are converted to long before multiplying, so the product is computed in 64
		/// bits.
		/// </summary>
		private static SqlExpression MathBigMul(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.Multiply(clrType, new SqlExpression[]
			{
				sql.ConvertTo(typeof(long), fnArgs[0]),
				sql.ConvertTo(typeof(long), fnArgs[1])
			});
		}

			private SqlExpression MathCeiling(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
                return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "CEILING", fnArgs);
			}

			/// <summary>
			/// Computes cosh as (EXP(x) + EXP(-x)) / 2; each EXP is typed as double / FLOAT.
			/// </summary>
			private SqlExpression MathCosh(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				SqlExpression x = fnArgs[0];
				SqlExpression dX = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "EXP", new SqlExpression[] { x });
				SqlExpression negX = this.sql.Unary(SqlNodeType.Negate, x);
				SqlExpression dNegX = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "EXP", new SqlExpression[] { negX });
				return sql.Divide(sql.Add(clrType, new SqlExpression[] { dX, dNegX }), sql.ValueFromObject(2L, false), clrType);
			}

			private SqlExpression MathFloor(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
                return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "FLOOR", fnArgs);
			}

			/// <summary>
			/// Uses the change-of-base rule LOG(a) / LOG(b), with the value in fnArgs[0] and the
			/// base in fnArgs[1].
			/// </summary>
			private SqlExpression MathLogWithBase(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				SqlExpression numerator = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "LOG", new SqlExpression[] { fnArgs[0] });
				SqlExpression denominator = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "LOG", new SqlExpression[] { fnArgs[1] });
				return sql.Divide(numerator, denominator, clrType);
			}

		private static SqlExpression MathLog(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.AnyNode(SqlProviderType.TheFloat, "LOG({0})", fnArgs, clrType);
		}

		/// <summary>
		/// Emits CASE WHEN left &gt; right THEN right ELSE left. When the values are equal, or the
		/// comparison is unknown because of NULL, the result is left.
		/// </summary>
		private static SqlExpression MathMin(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			SqlExpression left = fnArgs[0];
			SqlExpression right = fnArgs[1];
			SqlExpression condition = sql.Binary(SqlNodeType.GT, left, right, typeof(bool));
			return sql.SearchedCase(new SqlExpression[] { condition, right }, left);
		}

		/// <summary>
		/// Mirrors MathMin with the branches swapped. Ties and unknown comparisons return right.
		/// </summary>
		private static SqlExpression MathMax(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			SqlExpression left = fnArgs[0];
			SqlExpression right = fnArgs[1];
			SqlExpression condition = sql.Binary(SqlNodeType.GT, left, right, typeof(bool));
			return sql.SearchedCase(new SqlExpression[] { condition, left }, right);
		}

		private SqlExpression MathPow(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "POWER", fnArgs); 
		}

			private SqlExpression MathRound(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				// ROUND with length 0 rounds to a whole number; any extra .NET argument, such as
				// digits or mode, is not passed on.
				return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "ROUND", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0], sql.ValueFromObject(0) });
            }

			private SqlExpression MathTruncate(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				// The third ROUND argument is nonzero, which makes SQL Server truncate instead of
				// round, so 2.7 gives 2 and -2.7 gives -2.
				return sql.FunctionCall(clrType, this.GetMostPreciseCommonRealTypeInFamily(this.GetLessPreciseCommonRealTypeInFamily(fnArgs[0].ProviderType, SqlProviderType.TheInt, fnArgs[0].ProviderType)), "ROUND", (IEnumerable<SqlExpression>) new SqlExpression[] { fnArgs[0], sql.ValueFromObject(0), sql.ValueFromObject(1) });
			}

			/// <summary>
			/// Computes sinh as (EXP(x) - EXP(-x)) / 2, in the same way as MathCosh.
			/// </summary>
			private SqlExpression MathSinh(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				SqlExpression x = fnArgs[0];
				SqlExpression dX = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "EXP", new SqlExpression[] { x });
				SqlExpression negX = this.sql.Unary(SqlNodeType.Negate, x);
				SqlExpression dNegX = this.sql.FunctionCall(typeof(double), SqlProviderType.TheFloat, "EXP", new SqlExpression[] { negX });
				return sql.Divide(sql.Subtract(dX, dNegX, clrType), sql.ValueFromObject(2L, false), clrType);
			}

			private SqlExpression DateTimePlusTimeSpan(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
			{
				return this.RewriteDateTime(fnArgs[0], fnArgs[1]);
			}

		/// <summary>
		/// Counts whole days between {1} and {0}, converts them to milliseconds, and adds the
		/// milliseconds left after moving {1} forward by those days. The total is then multiplied
		/// by 10000 ticks per millisecond. For example, 1 day and 500 ms gives (86400000 + 500) *
		/// 10000. Splitting the difference this way keeps DATEDIFF(MILLISECOND) on a span of less
		/// than a day.
		/// </summary>
		private static SqlExpression DateTimeDifferenceInTicks(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
				return sql.AnyNode(SqlProviderType.TheDateTimeOffset, "CONVERT(BigInt,((CONVERT(BigInt,DATEDIFF(DAY,{1},{0})))*86400000)+DATEDIFF(MILLISECOND,DATEADD(DAY,DATEDIFF(DAY,{1},{0}),{1}),{0})) * 10000", fnArgs, clrType);
		}

		/// <summary>
		/// Adds whole days first (ticks / 864000000000), then the leftover milliseconds, (ticks /
		/// 10000) % 86400000. For example, one day plus 5000000 ticks adds 1 day and 500 ms.
		/// </summary>
		private static SqlExpression DateTimeAddTicks(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
				return sql.AnyNode(fnArgs[0].ProviderType, "DATEADD(ms,(({1})/10000) % 86400000,DATEADD(day,({1})/864000000000,{0}))", fnArgs, clrType);
		}

		private static SqlExpression OperatorAdd(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
				return sql.Add(clrType, new SqlExpression[] { fnArgs[0], fnArgs[1] });
		}

		private static SqlExpression OperatorSubtract(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.Subtract(fnArgs[0], fnArgs[1], clrType);
		}

		/// <summary>
		/// Maps the modulus operator to a binary Mod node typed with the CLR result type.
		/// </summary>
		private static SqlExpression OperatorModulus(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return sql.Binary(SqlNodeType.Mod, fnArgs[0], fnArgs[1], clrType);
		}

		private SqlExpression OperatorCompare(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			return base.CreateComparison(fnArgs[0], fnArgs[1]);
		}

		private SqlExpression ConvertToType(SqlFactory sql, IList<SqlExpression> fnArgs, Type clrType)
		{
			// The switch inspects the most precise type in the argument's family rather than its
			// exact provider type.
			ProviderType type = base.TypeProvider.MostPreciseTypeInFamily(fnArgs[0].ProviderType);
			switch (((SqlProviderType)type).SqlDbType)
			{
				case System.Data.SqlDbType.Decimal:
				    // Only the listed integer CLR targets get a cast here. Any other target from a
				    // decimal, such as double, breaks out to the general conversion at the end.
				    if (clrType == typeof(short) || clrType == typeof(int) || clrType == typeof(long) || 
				        clrType == typeof(byte) || clrType == typeof(ushort) || clrType == typeof(uint) || 
				        clrType == typeof(ulong) || clrType == typeof(sbyte))
				    {
				        // A decimal converted to long or ulong is cast to BIGINT, which truncates
				        // as INT does; the narrower integer CLR types are cast to INT.
				        if (clrType == typeof(long) || clrType == typeof(ulong))
				            return sql.UnaryCast(clrType, SqlProviderType.TheBigInt, fnArgs[0]);
				        return sql.UnaryCast(clrType, SqlProviderType.TheInt, fnArgs[0]);
				    }
				    break;
				
				// Text converts to bool by comparing it for equality with the literal 'true', with
				// no other parsing.
				case System.Data.SqlDbType.Char:
				case System.Data.SqlDbType.VarChar:
				    if (clrType == typeof(bool))
				    {
				        return sql.Binary(SqlNodeType.EQ, fnArgs[0], sql.ValueFromObject("true"), clrType);
				    }
				    break;
			}
			// Every case not returned above ends here, including every source type outside the
			// switch.
			return base.CheckConversionToParameterType(fnArgs[0], clrType);
		}

	}
}
