/*
 * Supplies the SQL Server rules that turn CompareTo results, IndexOf-based pattern tests and type
 * conversions into server expressions. MakeCompareTo and MakeLikeFromIndexOf return lists of
 * ServerMethod objects. Each holds a delegate that builds the expression from a SqlFactory, the
 * argument expressions and a type, and some have pairs of provider types attached through Overs.
 * GetPossibleImplicitConversion answers whether one provider type may be used for another with no
 * conversion. GetPossibleExplicitConversion picks a ServerMethod that emits a checked Cast, an
 * unchecked cast or a Call, or returns null when no rule matches.
 */
namespace Devart.Data.SqlServer.Linq.Engine
{
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using Devart.Common;
	using Devart.Data.SqlServer;
	using Devart.Data.Linq;
	using Devart.Data.Linq.Engine;
	using Devart.Data.Linq.Mapping;
	using Devart.Data.SqlServer.Linq.Provider;

	#endregion

	internal partial class SqlMethodCallConverter : DbMethodCallConverter
	{
		/// <summary>
		/// Maps a CompareTo result, tested with op against iValue, to a direct comparison of the
		/// two arguments. iValue 0 keeps op itself. For iValue -1 or 1, op must be GreatorThan or
		/// LessThan, and the node used then depends only on the sign of iValue.
		/// </summary>
		protected override List<ServerMethod> MakeCompareTo(Type declaringType, SqlExpression left, SqlExpression right, SqlNodeType op, int iValue, bool ignoreCase)
		{
			List<ServerMethod> cmList = new List<ServerMethod>();
			if (iValue == 0)
			{
				// With ignoreCase the arguments are compared as they are. Otherwise each side is
				// wrapped in a BinaryLength unary node first, and eight same-type pairs, from
				// VarChar through DateTimeOffset, are attached through Overs.
				if (ignoreCase)
					cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(op, e[0], e[1]); }));
				else
					cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(op, f.MakeUnary(SqlNodeType.BinaryLength, e[0]), f.MakeUnary(SqlNodeType.BinaryLength, e[1])); }).
						Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)).
						Overs(Args(SqlProviderType.TheNVarChar, SqlProviderType.TheNVarChar)).
						Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar)).
						Overs(Args(SqlProviderType.TheNChar, SqlProviderType.TheNChar)).
						Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt)).
						Overs(Args(SqlProviderType.TheDecimal, SqlProviderType.TheDecimal)).
						Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDateTime)).
						Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
				return cmList;
			}
			else if (op == SqlNodeType.GreatorThan || op == SqlNodeType.LessThan)
			{
				switch (iValue)
				{
					// iValue -1 always yields LessThan, whichever of the two ops was given, with
					// the same ignoreCase split as the zero case.
					case -1:
					if (ignoreCase)
						cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(SqlNodeType.LessThan, e[0], e[1]); }));
					else
						cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(SqlNodeType.LessThan, f.MakeUnary(SqlNodeType.BinaryLength, e[0]), f.MakeUnary(SqlNodeType.BinaryLength, e[1])); }).
						Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)).
						Overs(Args(SqlProviderType.TheNVarChar, SqlProviderType.TheNVarChar)).
						Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar)).
						Overs(Args(SqlProviderType.TheNChar, SqlProviderType.TheNChar)).
						Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt)).
						Overs(Args(SqlProviderType.TheDecimal, SqlProviderType.TheDecimal)).
						Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDateTime)).
						Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
					return cmList;
				// iValue 1 yields GreatorThan in the same way, so both CompareTo(x) > 1 and
				// CompareTo(x) < 1 become GreatorThan.
				case 1:
					if (ignoreCase)
						cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(SqlNodeType.GreatorThan, e[0], e[1]); }));
					else
						cmList.Add(new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(SqlNodeType.GreatorThan, f.MakeUnary(SqlNodeType.BinaryLength, e[0]), f.MakeUnary(SqlNodeType.BinaryLength, e[1])); }).
						Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)).
						Overs(Args(SqlProviderType.TheNVarChar, SqlProviderType.TheNVarChar)).
						Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar)).
						Overs(Args(SqlProviderType.TheNChar, SqlProviderType.TheNChar)).
						Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt)).
						Overs(Args(SqlProviderType.TheDecimal, SqlProviderType.TheDecimal)).
						Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDateTime)).
						Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
					return cmList;
				}
			}
			// Reached when iValue is not 0, -1 or 1, or when a nonzero iValue comes with an op
			// other than GreatorThan or LessThan. Null means no server form is offered.
			return null;
		}
		
		/// <summary>
		/// Builds a single Like or NotLike test, chosen by negation, of the first argument against
		/// the given pattern, offered for VarChar and Char pairs.
		/// </summary>
		protected override List<ServerMethod> MakeLikeFromIndexOf(string pattern, bool ignoreCase, bool negation)
		{
			List<ServerMethod> cmList = new List<ServerMethod>();
			ServerMethod cm;
			if (ignoreCase)
			{
				// Only the pattern constant is upper-cased, through the culture-sensitive ToUpper.
				// e[0] is passed as it is.
				cm = new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(negation ? SqlNodeType.NotLike : SqlNodeType.Like, e[0], MakeConstant(pattern.ToUpper(), f)); });
				cm.Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)).Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar));
			}						   
			else
			{
				cm = new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.MakeBinary(negation ? SqlNodeType.NotLike : SqlNodeType.Like, e[0], MakeConstant(pattern, f)); });
				cm.Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)).Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar));
			}
			cmList.Add(cm);

			return cmList;
		}

		/// <summary>
		/// Decides whether fromType can stand where toType is expected without any conversion being
		/// emitted.
		/// </summary>
		protected override bool GetPossibleImplicitConversion(ProviderType fromType, ProviderType toType)
		{
			SqlProviderType sqlToType = toType as SqlProviderType;
			SqlProviderType sqlFromType = fromType as SqlProviderType;

			// A non-SQL StringComparison value is accepted for an Int32 target before any SQL type
			// checks run.
			if (sqlFromType == null && fromType.ClrType == typeof(StringComparison) && toType.DbType == DbType.Int32)
				return true;

			// For a non-SQL target, CLR assignability decides. For example, a string source fits
			// an object target.
			if (sqlToType == null)
				return toType.ClrType.IsAssignableFrom(fromType.ClrType);

			SqlDbType dbTargetType = SqlTypeSystemProviderHelper.ToSqlDbType(sqlToType);
			// A non-SQL source never converts implicitly to a SQL target.
			if (sqlFromType == null)
				return false;
			SqlDbType dbType = SqlTypeSystemProviderHelper.ToSqlDbType(sqlFromType);

			// Besides identical SqlDbType values, only Int to Decimal and VarChar to DateTime
			// pass. Int to BigInt, for example, returns false.
			if (dbType != dbTargetType && (dbType != SqlDbType.Int || dbTargetType != SqlDbType.Decimal) && (dbTargetType != SqlDbType.DateTime || dbType != SqlDbType.VarChar)
				)
				return false;
			return true;
		}

		/// <summary>
		/// Chooses an explicit conversion between two SqlProviderType values and returns null if
		/// either side is of another kind. Matching cases return at once. Cases that break fall
		/// through to the two checks at the end.
		/// </summary>
		protected override ServerMethod GetPossibleExplicitConversion(ProviderType fromType, ProviderType toType)
		{
			SqlProviderType sqlToType = toType as SqlProviderType;
			if (sqlToType == null)
				return null;
			
			// dbTargetType comes from the SqlDbType property and dbToType from the helper, and the
			// branches below test one or the other.
			SqlDbType dbTargetType = sqlToType.SqlDbType;
			
			SqlProviderType sqlFromtype = fromType as SqlProviderType;
			if (sqlFromtype == null)
				return null;

			SqlDbType dbFromType = SqlTypeSystemProviderHelper.ToSqlDbType((SqlProviderType)fromType);

			SqlDbType dbToType = SqlTypeSystemProviderHelper.ToSqlDbType((SqlProviderType)toType);

			// This is set only for Char to VarChar and for Decimal or Int to Date. A non-null
			// value makes the end of the method return a checked Cast.
			string sCast = null;

			switch (dbFromType)
			{
			case SqlDbType.Char:
				// Char goes to Int or Decimal by an unchecked cast, to VarChar through the RTRIM
				// pattern, and to DateTime by a checked Cast.
				if (dbToType == SqlDbType.Int || dbToType == SqlDbType.Decimal)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) 
					{ return f.CastUnchecked(e[0], t); });
				else if (dbToType == SqlDbType.VarChar)
					{ sCast = "RTRIM({0})"; break; }
				else if(dbTargetType == SqlDbType.DateTime)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				break;
			case SqlDbType.Decimal:
			case SqlDbType.Int:
				// Decimal to Int uses an unchecked cast.
				if (dbFromType == SqlDbType.Decimal && dbToType == SqlDbType.Int)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
				if (dbFromType == SqlDbType.Decimal && dbToType == SqlDbType.Int)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				// Decimal or Int go to NVarChar or NChar unchecked, and to VarChar or Char by a
				// checked Cast.
				if (dbTargetType == SqlDbType.NVarChar || dbTargetType == SqlDbType.NChar)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
				if (dbToType == SqlDbType.VarChar || dbToType == SqlDbType.Char)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				// Date records a pattern so that the end of the method emits a Cast.
				// DateTimeOffset becomes a Call on the target type with the value.
				switch (dbTargetType)
				{
				case SqlDbType.Date:
					sCast = "TO_DATE({0}, 'J')"; break;
				case SqlDbType.DateTimeOffset:
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Call(t, e[0]); });
				}
				break;
			// DateTime to NVarChar or NChar is unchecked, and to VarChar or Char it is checked.
			case SqlDbType.DateTime:
				if (dbTargetType == SqlDbType.NVarChar || dbTargetType == SqlDbType.NChar)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
				if (dbToType == SqlDbType.VarChar || dbToType == SqlDbType.Char)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				break;
			// Text converts only to VarChar, by a checked Cast.
			case SqlDbType.Text:
				if (dbToType == SqlDbType.VarChar)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				break;
			// NText converts only to NVarChar, by a checked Cast.
			case SqlDbType.NText:
				if (dbToType == SqlDbType.NVarChar)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
				break;
			// UniqueIdentifier to UniqueIdentifier uses an unchecked cast.
			case SqlDbType.UniqueIdentifier:
				if (dbToType == SqlDbType.UniqueIdentifier)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
				break;
			// Bit to Int uses an unchecked cast. Any other Bit target falls through.
			case SqlDbType.Bit:
				if (dbToType == SqlDbType.Int)
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
				break;
			// VarChar to Decimal or Int becomes a Call on the target type, and VarChar to DateTime
			// a checked Cast.
			case SqlDbType.VarChar:
				if ((dbToType == SqlDbType.Decimal || dbToType == SqlDbType.Int))
					return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Call(t, e[0]); });
				if (dbFromType == SqlDbType.VarChar)
				{
					switch (dbTargetType)
					{
					case SqlDbType.DateTime:
						return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });
					}
				}
				break;
			}
			// Any remaining pair with the same SqlDbType gets an unchecked cast. Char to Char, for
			// example, passes through the Char case without a match and ends here.
			if (sCast == null && dbFromType == dbToType)
				return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.CastUnchecked(e[0], t); });
			if (sCast != null)
				return new ServerMethod(delegate (SqlFactory f, IList<SqlExpression> e, Type t) { return f.Cast(e[0], t); });

			// Pairs with no rule, such as Bit to Decimal, have no explicit conversion.
			return null;
		}
	}
}
