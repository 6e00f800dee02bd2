/*
 * Builds the SQL Server translations for a DateTime member used in a LINQ query, choosing a branch
 * by the member's name. Each entry is a ServerMethod whose delegate turns already-translated
 * argument expressions into a SQL expression; Overs tags the entry with the provider argument
 * types it accepts. The three-argument constructor maps to DATEFROMPARTS, CompareTo subtracts
 * date-only values, and the Add* methods map to DATEADD. AddTicks and other constructor arities
 * throw while the list is built, and a name matching no branch yields an empty list.
 */
using System;
using System.Collections.Generic;
using Devart.Data.Linq;
using Devart.Data.Linq.Expressions;
using System.Reflection;
using Devart.Data.Linq.Types;
using Devart.Data.Linq.Engine;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
	internal partial class SqlMethodCallConverter : DbMethodCallConverter
	{
		/// <summary>
		/// Returns one ServerMethod per accepted argument signature; a single entry may carry
		/// several signatures through chained Overs calls.
		/// </summary>
		private List<ServerMethod> InitDateTimeServerMethods(MethodBase info)
		{
			ParameterInfo[] pinfo;
			List<ServerMethod> res;
			pinfo = info.GetParameters();
			res = new List<ServerMethod>();
			if (info.Name == ".ctor")
			{
				if (pinfo.Length == 3)
				{
					res.Add(
						new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
							{
								// The result type is read from the Date property, so it is
								// DateTime; the arguments are passed through in year, month, day
								// order.
								return factory.New(TypeSystem.GetMemberType(typeof(DateTime).GetProperty("Date")),
									Str("DATEFROMPARTS"),
									args[0],
									args[1],
									args[2]
								);
							}
						).Overs(Args(SqlProviderType.TheDecimal, SqlProviderType.TheDecimal, SqlProviderType.TheDecimal))
					);

					// Same SQL as above, registered for character-typed arguments so string values
					// also match this constructor.
					res.Add(
						new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
							{
								return factory.New(TypeSystem.GetMemberType(typeof(DateTime).GetProperty("Date")),
									Str("DATEFROMPARTS"),
									args[0],
									args[1],
									args[2]
								);
							}
						).Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar, SqlProviderType.TheVarChar))
						 .Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar, SqlProviderType.TheChar))
					);
				}
				else
					throw CreateMethodNotSupportedException(info);
			}
			else if (info.Name == "CompareTo")
			{
				res.Add(new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
					{
						// Style 112 renders each value as eight date characters, which drops the
						// time of day. The difference is therefore not limited to -1, 0 or 1, and
						// only its sign gives the ordering.
						string format = "CONVERT({2}, CONVERT(CHAR(8), {0}, 112)) - CONVERT({2}, CONVERT(CHAR(8), {1}, 112))";
						// Coalesce turns a NULL difference, as when either side is NULL, into 0.
						return factory.Coalesce(factory.Func(format, args[0], args[1], factory.VoidTypeExpression), factory.Integer(0));
					}
				).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDateTime))
				);
			}
			else if (info.Name == "Add")
			{
				//DateTime Add(System.TimeSpan value)
				if (info.Name == "Add" && pinfo.Length == 1 && pinfo[0].ParameterType == typeof(System.TimeSpan))
				{
					res.Add(
						new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
							{
								// The signature is registered so the call matches, but any attempt
								// to translate it throws here.
								throw GetUnsupportedException();
							}
						).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDateTimeOffset))
					);
				}

			}
			else if (info.Name == "AddTicks")
			{
				// Rejected immediately, before any entry is added.
				throw CreateMethodNotSupportedException(info);
			}
			else if (info.Name == "AddMonths")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// DATEADD takes (datepart, number, date), so the amount args[1] comes
							// before the instance args[0]; d.AddMonths(3) becomes DATEADD(month,
							// 3, d).
							return factory.Func("DATEADD", Str("month"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddYears")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Same argument swap as AddMonths, with the year datepart.
							return factory.Func("DATEADD", Str("year"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddMilliseconds")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Millisecond datepart; the amount is the second argument.
							return factory.Func("DATEADD", Str("millisecond"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddSeconds")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Second datepart, same argument order.
							return factory.Func("DATEADD", Str("second"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddMinutes")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Minute datepart, same argument order.
							return factory.Func("DATEADD", Str("minute"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddHours")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Hour datepart, same argument order.
							return factory.Func("DATEADD", Str("hour"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			else if (info.Name == "AddDays")
			{
				res.Add(
					new ServerMethod(delegate(SqlFactory factory, IList<SqlExpression> args, Type resultType)
						{
							// Day datepart; d.AddDays(7) becomes DATEADD(day, 7, d).
							return factory.Func("DATEADD", Str("day"), args[1], args[0]);
						}
					).Overs(Args(SqlProviderType.TheDateTime, SqlProviderType.TheDecimal))
				);
			}
			// May be empty, for example for Add with a parameter other than TimeSpan.
			return res;
		}
	}
}
