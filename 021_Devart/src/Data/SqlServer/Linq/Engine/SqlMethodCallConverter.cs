/*
 * Builds SQL Server expression trees for .NET string and DateTimeOffset methods, and helpers that
 * turn time-span arithmetic into DATEADD calls. The two Init methods switch on the method name and
 * return a list of ServerMethod entries. Each entry pairs a lambda that builds the SQL node with
 * the provider-type signatures registered through Overs. The date helpers split a span into whole
 * days plus leftover milliseconds and apply two nested DATEADD calls, day first, then ms.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Devart.Data;
using Devart.Data.Linq.Engine;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.Linq.Provider;

namespace Devart.Data.SqlServer.Linq.Engine
{
    internal partial class SqlMethodCallConverter : DbMethodCallConverter
    {
        #region ServerMethods

        /// <summary>
        /// Returns an empty list for any string method name not handled below, so callers get no
        /// server translation for it.
        /// </summary>
        private List<ServerMethod> InitStringServerMethods(MethodBase method)
        {
            List<ServerMethod> methods = new List<ServerMethod>();
            ParameterInfo[] paramsInfo = method.GetParameters();

            switch (method.Name)
            {
                case "IsNullOrEmpty":
                    // Emits DATALENGTH(CAST(arg)) = 0 OR arg IS NULL, where the CAST node carries
                    // the NText provider type; registered only for VarChar and Char arguments.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                                 sql.OrExpression(
                                                sql.Rel(SqlNodeType.Equals, sql.FunctionCall(typeof(int), SqlProviderType.TheInt, "DATALENGTH",
                                                    sql.FunctionCall(typeof(string), SqlProviderType.TheNText, "CAST",
                                                        args[0])),
                                                    sql.Constant(0, typeof(int))),
                                              sql.Rel(SqlNodeType.Is, args[0], sql.Null)))
                                               .Overs(Args(SqlProviderType.TheVarChar))
                                               .Overs(Args(SqlProviderType.TheChar)));
                    break;

                case "op_Equality":
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                                 sql.Rel(SqlNodeType.Equals, args[0], args[1]))
                                               .Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar))
                                               .Overs(Args(SqlProviderType.TheNVarChar, SqlProviderType.TheNVarChar))
                                               .Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar))
                                               .Overs(Args(SqlProviderType.TheNChar, SqlProviderType.TheNChar)));
                    break;

                case "op_Inequality":
                    // Unlike equality, inequality is registered only for the non-Unicode VarChar
                    // and Char pairs.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                                 sql.Rel(SqlNodeType.NotEquals, args[0], args[1]))
                                               .Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar))
                                               .Overs(Args(SqlProviderType.TheChar, SqlProviderType.TheChar)));
                    break;
                case "Concat":
                    // Builds one VarChar and one NVarChar entry per declared parameter, so a
                    // three-argument Concat gets two signatures of three types each: all VarChar
                    // or all NVarChar.
                    List<DbProviderType> paramTypes = new List<DbProviderType>();
                    List<DbProviderType> paramUnicodeTypes = new List<DbProviderType>();
                    for (int i = 0; i < paramsInfo.Count(); i++)
                    {
                        paramTypes.Add(SqlProviderType.TheVarChar);
                        paramUnicodeTypes.Add(SqlProviderType.TheNVarChar);
                    }

                    // All arguments are passed to the SQL plus expression.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                                 sql.BinaryPlus(new List<SqlExpression>(args), clrType))
                                               .Overs(paramTypes.ToArray())
                                               .Overs(paramUnicodeTypes.ToArray()));
                    break;

                case "Compare":
                    // Only the two-argument overload of Compare is translated; any other overload
                    // falls through and leaves the list empty.
                    if (paramsInfo.Length == 2)
                    {
                       methods.Add(new ServerMethod((factory, args, clrType) =>
                                                Compare(args[0], args[1], clrType, false))
                                               .Overs(Args(SqlProviderType.TheVarChar, SqlProviderType.TheVarChar)));
                    }
                    break;
            }
            return methods;
        }

#pragma warning disable 0618
        /// <summary>
        /// Returns an empty list for unhandled DateTimeOffset method names; every case registers
        /// both a BigInt pair and a DateTimeOffset pair except Duration and Negate, which take one
        /// DateTimeOffset argument.
        /// </summary>
        private List<ServerMethod> InitDateTimeOffsetServerMethods(MethodBase method)
        {
            List<ServerMethod> methods = new List<ServerMethod>();

            switch (method.Name)
            {
                case "Add":
                    // args[0] is the date and args[1] is the time span in ticks, split into whole
                    // days and the remaining milliseconds.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                                addTimeSpan(args[0], args[1]))
                                              .Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt))
                                              .Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
                    break;

                case "Subtract":
                    // Uses dateSub, which treats the second argument as milliseconds rather than
                    // ticks.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                               dateSub(args[0], args[1]))
                                             .Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt))
                                             .Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
                    break;

                case "CompareTo":
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                               Compare(args[0], args[1], clrType, false))
                                             .Overs(Args(SqlProviderType.TheBigInt, SqlProviderType.TheBigInt))
                                             .Overs(Args(SqlProviderType.TheDateTimeOffset, SqlProviderType.TheDateTimeOffset)));
                    break;
                case "Duration":

                    // Wraps the single argument in an Abs function call whose result takes the
                    // caller's CLR type.
                    methods.Add(new ServerMethod((factory, args, clrType) =>
                                               sql.FunctionCall(clrType,SqlProviderType.TheDateTimeOffset, "Abs", args[0]))
                                             .Overs(Args(SqlProviderType.TheDateTimeOffset)));
                    break;

                case "Negate":
                    // Builds a unary negation node typed as non-nullable DateTimeOffset, whatever
                    // the call's CLR type.
                    methods.Add((new ServerMethod((factory, args, clrType) =>
                                                  sql.UnaryExpression(SqlNodeType.Negation, typeof(DateTimeOffset), args[0])))
                                               .Overs(Args(SqlProviderType.TheDateTimeOffset)));
                    break;
            }
            return methods;
        }
#pragma warning restore 0618
        #endregion
        #region DateMethods
        /// <summary>
        /// Produces term * multiplier, with the multiplier added as a value node and the result
        /// typed as the given CLR type.
        /// </summary>
        internal SqlExpression dateMultiplyOnLong(SqlExpression term, long multiplier, Type type)
        {
            return sql.Binary(SqlNodeType.Mul, term, sql.ValueFromObject(multiplier, false), type);
        }

        /// <summary>
        /// Emits DATEPART(datepart, date) typed as int; the datepart name goes in as a VarChar node
        /// built from the string as given.
        /// </summary>
        internal SqlExpression datePart(string datepart, SqlExpression date)
        {
            return sql.FunctionCall(typeof(int), SqlProviderType.TheInt, "DATEPART", new SqlExpression[]
                               {sql.AnyNode(SqlProviderType.TheVarChar, datepart, null, typeof (string)), date});
        }

#pragma warning disable 0618

        /// <summary>
        /// Emits DATEADD(datepart, number, date) with provider type DateTime; isNullable only picks
        /// DateTime? over DateTime as the CLR result type.
        /// </summary>
        internal SqlExpression dateAdd(string datepart, SqlExpression number, SqlExpression date, bool isNullable)
        {
            Type clrType = isNullable ? typeof(DateTime?) : typeof(DateTime);
            return sql.FunctionCall(clrType, SqlProviderType.TheDateTime, "DATEADD", new SqlExpression[]
                               {sql.AnyNode(SqlProviderType.TheVarChar, datepart, null, typeof (string)), number, date});
        }

        /// <summary>
        /// Same DATEADD shape as dateAdd, but the CLR result type is DateTimeOffset or
        /// DateTimeOffset?.
        /// </summary>
        internal SqlExpression dateTimeOffsetAdd(string datepart, SqlExpression number, SqlExpression date, bool isNullable)
        {
            Type clrType = isNullable ? typeof(DateTimeOffset?) : typeof(DateTimeOffset);
            return sql.FunctionCall(clrType, SqlProviderType.TheDateTime, "DATEADD", new SqlExpression[]
                               {sql.AnyNode(SqlProviderType.TheVarChar, datepart, null, typeof (string)), number, date});
        }
#pragma warning restore 0618
        /// <summary>
        /// Non-nullable shortcut for dateSub.
        /// </summary>
        private SqlExpression dateSub(SqlExpression term1, SqlExpression term2)
        {
            return dateSub(term1, term2, false);
        }

        /// <summary>
        /// Treats term2 as milliseconds. It adds term2 / 86,400,000 days to term1, then adds term2
        /// mod 86,400,000 ms to that result. For 90,000,000 ms this gives 1 day and 3,600,000 ms.
        /// Splitting the span keeps each DATEADD number small.
        /// </summary>
        private SqlExpression dateSub(SqlExpression term1, SqlExpression term2, bool isNullable)
        {
            // Converts term2 to long so both the division and the modulo below work on a bigint
            // operand.
            SqlExpression toLongTerm = sql.ConvertTo(typeof(long), term2);
            SqlExpression days = dateAdd("day", sql.Divide(toLongTerm, sql.ValueFromObject(24L * 3600L * 1000L, typeof(long), false), toLongTerm.ClrType), term1, isNullable);
            return dateAdd("ms", sql.Binary(SqlNodeType.Mod, toLongTerm, sql.ValueFromObject(24L * 3600L * 1000L, false), toLongTerm.ClrType), days, isNullable);
        }

        /// <summary>
        /// Non-nullable shortcut for addTimeSpan.
        /// </summary>
        private SqlExpression addTimeSpan(SqlExpression term1, SqlExpression term2)
        {
            return addTimeSpan(term1, term2, false);
        }

        /// <summary>
        /// Treats term2 as ticks (10,000 per ms, 864,000,000,000 per day). For 1,296,000,000,000
        /// ticks, the day step adds 1 day. The ms step divides by 10,000 to get 129,600,000 ms,
        /// then takes mod 86,400,000 to add 43,200,000 ms.
        /// </summary>
        private SqlExpression addTimeSpan(SqlExpression term1, SqlExpression term2, bool isNullable)
        {
            SqlExpression days = dateAdd("day", sql.Divide(term2, sql.ValueFromObject(24L * 3600L * 1000L * 10000L, typeof(long), false), term2.ClrType), term1, isNullable);
            // Ticks are reduced to milliseconds before the modulo, so any part of a span below one
            // millisecond does not reach the SQL expression.
            return dateAdd("ms", sql.Binary(SqlNodeType.Mod, sql.Divide(term2, sql.ValueFromObject(10000L, typeof(long), false), term2.ClrType), sql.ValueFromObject(24L * 3600L * 1000L, false), typeof(long)), days, isNullable);
        }

        /// <summary>
        /// Non-nullable shortcut for dateTimeOffsetSub.
        /// </summary>
        private SqlExpression dateTimeOffsetSub(SqlExpression term1, SqlExpression term2)
        {
            return dateTimeOffsetSub(term1, term2, false);
        }

        /// <summary>
        /// Same millisecond day and remainder split as dateSub, but built with dateTimeOffsetAdd so
        /// the CLR result type is DateTimeOffset.
        /// </summary>
        private SqlExpression dateTimeOffsetSub(SqlExpression term1, SqlExpression term2, bool isNullable)
        {
            SqlExpression toLongTerm = sql.ConvertTo(typeof(long), term2);
            SqlExpression days = dateTimeOffsetAdd("day", sql.Divide(toLongTerm, sql.ValueFromObject(24L * 3600L * 1000L, typeof(long), false), toLongTerm.ClrType), term1, isNullable);
            return dateTimeOffsetAdd("ms", sql.Binary(SqlNodeType.Mod, toLongTerm, sql.ValueFromObject(24L * 3600L * 1000L, false), toLongTerm.ClrType), days, isNullable);
        }

        /// <summary>
        /// Non-nullable shortcut for addTimeSpanToDateTimeOffset.
        /// </summary>
        private SqlExpression addTimeSpanToDateTimeOffset(SqlExpression term1, SqlExpression term2)
        {
            return addTimeSpanToDateTimeOffset(term1, term2, false);
        }

        /// <summary>
        /// Tick-based day and millisecond split as in addTimeSpan, but each DATEADD is typed as
        /// DateTimeOffset through dateTimeOffsetAdd.
        /// </summary>
        private SqlExpression addTimeSpanToDateTimeOffset(SqlExpression term1, SqlExpression term2, bool isNullable)
        {
            SqlExpression days = dateTimeOffsetAdd("day", sql.Divide(term2, sql.ValueFromObject(24L * 3600L * 1000L * 10000L, typeof(long), false), term2.ClrType), term1, isNullable);
            return dateTimeOffsetAdd("ms", sql.Binary(SqlNodeType.Mod, sql.Divide(term2, sql.ValueFromObject(10000L, typeof(long), false), term2.ClrType), sql.ValueFromObject(24L * 3600L * 1000L, false), typeof(long)), days, isNullable);
        }
        #endregion
    }
}
