/*
 * Builds SQL Server expression-tree nodes that stand in for .NET method calls and operators, one
 * private method per translation, all with the same shape: a factory, the call's translated
 * operands and the CLR result type in, one SqlExpression out. Static methods use only the factory
 * argument; instance methods also draw on inherited helpers such as Convert, ToProviderType,
 * GetDatePart, DateAdd, CheckConversionToParameterType and the sql member. No method checks the
 * operand count, so a caller must pass at least as many operands as the method indexes, or an
 * index exception follows. Most results either wrap the operands in a new node or return the first
 * operand node itself.
 */
namespace Devart.Data.SqlServer.Linq.Engine
{
	using System;
	using System.Collections.Generic;
	using Devart.Data.Linq.Engine;
	using Devart.Data.Linq;
	using Devart.Data.SqlServer.Linq.Provider;

	internal partial class SqlMethodCallConverter : DbMethodCallConverter
	{
		#region private funcs

		/// <summary>
		/// Emits ROUND(x, 0), so a one-argument call gets an explicit zero length. The result's
		/// provider type is computed from the first operand's provider type through Convert with
		/// TheInt and then ToProviderType, not taken from resultClrType.
		/// </summary>
		private SqlExpression fn_Round_expr1(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.FunctionCall(resultClrType, ToProviderType(Convert(operands[0].ProviderType, SqlProviderType.TheInt, operands[0].ProviderType)), "ROUND", new SqlExpression[] { operands[0], factory.ValueFromObject(0) });
		}

		/// <summary>
		/// Forwards every operand unchanged, so a call with a length becomes ROUND(x, 2); a third
		/// operand, if present, is passed on as well. The result's provider type is computed as in
		/// fn_Round_expr1.
		/// </summary>
		private SqlExpression fn_Round_exprN(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.FunctionCall(resultClrType, ToProviderType(Convert(operands[0].ProviderType, SqlProviderType.TheInt, operands[0].ProviderType)), "ROUND", operands);
		}

		/// <summary>
		/// The template's {0} and {1} take the first two operands, and the node is typed INT. With
		/// 7.5 and 2 this gives CAST((7.5)-(2) AS INT), and SQL Server's numeric-to-int cast
		/// truncates 5.5 to 5.
		/// </summary>
		private static SqlExpression fn_Round_math(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheInt, "CAST(({0})-({1}) AS INT)", operands, resultClrType);
		}

		/// <summary>
		/// Wraps the operand in a Convert node and assigns its SQL type from the operand's provider
		/// type through Convert with TheSmallInt. The cast to SqlSimpleTypeExpression throws if the
		/// factory returns another node kind for Convert.
		/// </summary>
		private SqlExpression fn_Sign_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			var convert = (SqlSimpleTypeExpression)factory.Unary(SqlNodeType.Convert, operands[0]);
			convert.SetSqlType(Convert(operands[0].ProviderType, SqlProviderType.TheSmallInt, operands[0].ProviderType));
			return convert;
		}

		/// <summary>
		/// Builds the same three-argument ROUND(x, 0, 1) as fn_Truncate_expr1, but through the sql
		/// member with the two-argument ValueFromObject overload. Only the first operand is used;
		/// any others are dropped.
		/// </summary>
		private SqlExpression fn_Truncate_exprN(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return sql.FunctionCall(resultClrType, ToProviderType(Convert(operands[0].ProviderType, SqlProviderType.TheInt, operands[0].ProviderType)), "ROUND", new SqlExpression[] { operands[0], sql.ValueFromObject(0, false), sql.ValueFromObject(1, false) });
		}

		private SqlExpression fn_Truncate_expr1(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			// Rounds to length 0 with a nonzero third argument, so this form truncates and does not
			// round.
			return factory.FunctionCall(resultClrType, ToProviderType(Convert(operands[0].ProviderType, SqlProviderType.TheInt, operands[0].ProviderType)), "ROUND", new SqlExpression[] { operands[0], factory.ValueFromObject(0), factory.ValueFromObject(1) });
		}

		/// <summary>
		/// Hands the first operand and result type to the base class's
		/// CheckConversionToParameterType, which decides the resulting node. Only the first operand
		/// reaches it.
		/// </summary>
		private SqlExpression fn_ToString(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return base.CheckConversionToParameterType(operands[0], resultClrType);
		}

		private static SqlExpression ToBinary(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.BitAnd, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression ToBit(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.Add, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression ToNCHar(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.FunctionCall(resultClrType, SqlProviderType.TheInt, "LEN", operands);
		}

		/// <summary>
		/// Builds an OR node of the first two operands, typed by resultClrType. op_Inequality below
		/// builds the same node kind.
		/// </summary>
		private static SqlExpression op_Equality(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.Or, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression op_Inequality(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.Or, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression op_UnaryNegation(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		/// <summary>
		/// Yields 1, 0 or -1; with 5 and 3 the first branch gives 1. If either side is NULL, both
		/// comparisons are unknown in SQL, so the ELSE branch returns -1. Guid__expr and
		/// CompareTo_Guid2_expr emit the identical template.
		/// </summary>
		private static SqlExpression CompareTo_exprN(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheInt, "(CASE WHEN ({0})>({1}) THEN 1 WHEN ({0})=({1}) THEN 0 ELSE -1 END)", operands, resultClrType);
		}

		private static SqlExpression Guid__expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheInt, "(CASE WHEN ({0})>({1}) THEN 1 WHEN ({0})=({1}) THEN 0 ELSE -1 END)", operands, resultClrType);
		}

		private static SqlExpression CompareTo_Guid_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheInt, "CAST(({0})-({1}) AS INT)", operands, resultClrType);
		}

		private static SqlExpression CompareTo_Guid2_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheInt, "(CASE WHEN ({0})>({1}) THEN 1 WHEN ({0})=({1}) THEN 0 ELSE -1 END)", operands, resultClrType);
		}

		/// <summary>
		/// Like fn_ToString, this passes only the first operand to the base class's conversion
		/// check.
		/// </summary>
		private SqlExpression Guid_ToString_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return base.CheckConversionToParameterType(operands[0], resultClrType);
		}

		private static SqlExpression DateTimeOffset_OperatorMinus(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheDateTimeOffset, "NUMTODSINTERVAL(({0})-({1}),'DAY')", operands, resultClrType);
		}

		private static SqlExpression DateTimeOffset_OperatorPlus(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.BitAnd, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression op_Equality_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.LessThan, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression op_Inequality_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.GreaterThan, operands[0], operands[1], resultClrType);
		}

		/// <summary>
		/// Plain binary multiplication of the first two operands; the node carries resultClrType,
		/// with no widening of either side.
		/// </summary>
		private static SqlExpression op_Multiply_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.Multiply, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression op_Subtraction_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Binary(SqlNodeType.Add, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression Day_struct(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		/// <summary>
		/// Same construction as fn_Sign_expr: a Convert node whose SQL type comes from the
		/// operand's type combined with TheSmallInt.
		/// </summary>
		private SqlExpression Compare(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			var convert = (SqlSimpleTypeExpression)factory.Unary(SqlNodeType.Convert, operands[0]);
			convert.SetSqlType(Convert(operands[0].ProviderType, SqlProviderType.TheSmallInt, operands[0].ProviderType));
			return convert;
		}

		private SqlExpression ToString_expr0(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return sql.Binary(SqlNodeType.Modulo, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression AddDays(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Add(operands[0], 1, resultClrType);
		}

		private static SqlExpression AddHours(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Subtract(operands[0], 1, resultClrType);
		}

		private static SqlExpression Compare12(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		/// <summary>
		/// Returns the first operand node itself rather than a copy, so any later change to the
		/// returned node also shows in the operand list. Day_struct, Compare12, Identity_expr2,
		/// CompareTo_expr2 and TotalHours do the same.
		/// </summary>
		private static SqlExpression Identity_expr1(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		private static SqlExpression TimeOfDay(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Unary(SqlNodeType.UnarPlus, operands[0]);
		}

		private SqlExpression ToNChar(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return sql.Binary(SqlNodeType.Divide, operands[0], operands[1], resultClrType);
		}

		private static SqlExpression Equals(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression Add(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression CompareTo_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		/// <summary>
		/// The template is just {0}, so the SQL text stays that of the first operand and only the
		/// node's provider type changes to BIGINT.
		/// </summary>
		private static SqlExpression ToString_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.AnyNode(SqlProviderType.TheBigInt, "{0}", operands, resultClrType);
		}

		private static SqlExpression AddTicks(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		/// <summary>
		/// Casts the first operand to VARCHAR and gives the node resultClrType; further operands
		/// are ignored. Equals, Add, CompareTo_expr, AddTicks, ToLongDateString, ToShortTimeString,
		/// Add_expr and ToString4 build the same cast.
		/// </summary>
		private static SqlExpression ToString(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression ToLongDateString(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression ToShortTimeString(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		/// <summary>
		/// The only cast here that targets NVARCHAR rather than VARCHAR, so Unicode text in the
		/// operand survives the conversion.
		/// </summary>
		private static SqlExpression CompareTo_expr1(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheNVarChar, operands[0]);
		}

		private static SqlExpression Add_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression ToString4(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheVarChar, operands[0]);
		}

		private static SqlExpression CompareTo_expr2(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		private static SqlExpression Identity_expr2(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		/// <summary>
		/// Casts the first operand to INT. DateTimeOffset below builds the identical cast.
		/// </summary>
		private static SqlExpression ToInt_expr(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheInt, operands[0]);
		}

		private static SqlExpression DateTimeOffset(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryCast(resultClrType, SqlProviderType.TheInt, operands[0]);
		}

		private static SqlExpression TotalHours(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0];
		}

		private static SqlExpression Minutes(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.UnaryValueOf(operands[0]);
		}

		private static SqlExpression Length_TimeSpan(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return factory.Unary(SqlNodeType.Negate, operands[0]);
		}

		/// <summary>
		/// All four date parts are read from the unmodified operand before any DateAdd runs. Each
		/// DateAdd then wraps the previous result, in millisecond, second, minute, hour order, so
		/// every step adds the operand's original component, not one from the partly built value.
		/// </summary>
		private SqlExpression Seconds(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			var millisecond = GetDatePart("MILLISECOND", operands[0]);
			var second = GetDatePart("SECOND", operands[0]);
			var minute = GetDatePart("MINUTE", operands[0]);
			var hour = GetDatePart("HOUR", operands[0]);
			var result = operands[0];
			result = DateAdd("MILLISECOND", sql.Unary(SqlNodeType.Convert, millisecond), result, false);
			result = DateAdd("SECOND", sql.Unary(SqlNodeType.Convert, second), result, false);
			result = DateAdd("MINUTE", sql.Unary(SqlNodeType.Convert, minute), result, false);
			return DateAdd("HOUR", sql.Unary(SqlNodeType.Convert, hour), result, false);
		}

		private SqlExpression ToLocalTime(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			// Each part is converted to long before it is multiplied. Otherwise an INT hour times
			// TicksPerHour (36,000,000,000) would not fit in INT.
			var hour = GetDatePart("HOUR", operands[0]);
			var minute = GetDatePart("MINUTE", operands[0]);
			var second = GetDatePart("SECOND", operands[0]);
			var millisecond = GetDatePart("MILLISECOND", operands[0]);
			// For 10:30:15.200 the four products are 360,000,000,000 + 18,000,000,000 +
			// 150,000,000 + 2,000,000 = 378,152,000,000 ticks. Precision below a millisecond is
			// lost because no finer date part is read.
			var hours = factory.Multiply(typeof(long), new SqlExpression[] { factory.ConvertTo(typeof(long), hour), factory.ValueFromObject(TimeSpan.TicksPerHour) });
			var minutes = factory.Multiply(typeof(long), new SqlExpression[] { factory.ConvertTo(typeof(long), minute), factory.ValueFromObject(TimeSpan.TicksPerMinute) });
			var seconds = factory.Multiply(typeof(long), new SqlExpression[] { factory.ConvertTo(typeof(long), second), factory.ValueFromObject(TimeSpan.TicksPerSecond) });
			var milliseconds = factory.Multiply(typeof(long), new SqlExpression[] { factory.ConvertTo(typeof(long), millisecond), factory.ValueFromObject(TimeSpan.TicksPerMillisecond) });
			// The summed bigint tick count is converted to TimeSpan as the final node; the result
			// is typed by that conversion and not by resultClrType.
			return sql.ConvertTo(typeof(TimeSpan), factory.Add(typeof(long), new SqlExpression[] { hours, minutes, seconds, milliseconds }));
		}

		private SqlExpression DayOfWeek(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			// DATEPART with dw returns 1 to 7, but which weekday is 1 depends on the server
			// session's DATEFIRST setting. Any offset to a particular numbering must be applied by
			// the caller.
			return GetDatePart("dw", operands[0]);
		}

		/// <summary>
		/// A provider Size of int.MaxValue selects a BIGINT result for LEN, and any other size
		/// selects INT. For example, a column typed with that size yields BIGINT, while one of size
		/// 50 yields INT.
		/// </summary>
		private static SqlExpression FN_Length(SqlFactory factory, IList<SqlExpression> operands, Type resultClrType)
		{
			return operands[0].ProviderType.Size == int.MaxValue ? 
				factory.FunctionCall(resultClrType, SqlProviderType.TheBigInt, "LEN", operands) : 
				factory.FunctionCall(resultClrType, SqlProviderType.TheInt, "LEN", operands);
		}
		#endregion
	}
}
