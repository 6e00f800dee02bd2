/*
 * Translates canonical and SQLite-specific function calls in entity query expressions into SQLite
 * SQL text for the EntityFunctionGenerator base class. A static constructor fills six lookup
 * tables once, the first time the type is used: name renames, handlers keyed by canonical name,
 * handlers keyed by provider-specific name, an aggregate alias, and two lists of unsupported
 * names. The overridden properties hand these same static instances to the base class, so every
 * generator instance shares them. Each handler starts a fresh command builder from the visitor,
 * appends fixed SQL fragments, and passes argument expressions to Accept with that same builder so
 * their SQL falls between the fragments in call order.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Devart.Common.Entity;

using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Keeps no per-instance data; everything it adds is the static tables and the static handler
  /// methods below, each chosen by function name.
  /// </summary>
  internal class SQLiteEntityFunctionGenerator : EntityFunctionGenerator
  {
    /// <summary>
    /// Keys are incoming function names and values are the names to emit. Several keys share one
    /// value: ToUpper and ToUpperInvariant both map to SQLiteSystemFunctions.Upper, Trim and
    /// TrimBoth both map to SQLiteSystemFunctions.Trim. A few keys are SQLite names mapped back to
    /// canonical ones.
    /// </summary>
    private static readonly Dictionary<string, string> renamedFunctions;
    /// <summary>
    /// Canonical names whose SQL needs more than a rename, each paired with one of the static
    /// handlers in this class.
    /// </summary>
    private static readonly Dictionary<string, FunctionHandler> specialFunctionHandlers;
    /// <summary>
    /// Handlers for names outside the canonical set, such as the entry keyed by
    /// SQLiteTextFunctionNames.Match.
    /// </summary>
    private static readonly Dictionary<string, FunctionHandler> providerSpecificFunctionHandlers;
    /// <summary>
    /// Holds a single entry, for Count.
    /// </summary>
    private static readonly Dictionary<string, string> aliasedAggregateFunctions;
    private static readonly List<string> unsupportedCanonicalFunctions;
    /// <summary>
    /// Nothing is added to this list here, so it stays empty.
    /// </summary>
    private static readonly List<string> unsupportedAggregateFunctions;

    #region Initialization

    /// <summary>
    /// Only passes the SQLite SQL generator to the base; all lookup data is static and shared, so
    /// nothing else is stored.
    /// </summary>
    internal SQLiteEntityFunctionGenerator(SQLiteEntitySqlGenerator entitySqlGenerator)
      : base(entitySqlGenerator)
    {
    }

    /// <summary>
    /// Runs once before the type is first used, and the runtime serializes that run across threads.
    /// Dictionary.Add throws ArgumentException for a key already present, so registering one name
    /// twice in the same table aborts this constructor and leaves the type unusable
    /// (TypeInitializationException on every later access). Each handler is added by method group
    /// and must match the FunctionHandler signature.
    /// </summary>
    static SQLiteEntityFunctionGenerator()
    {
      // The collections are readonly static fields, so they can only be assigned here, and they
      // must exist before any Add below.
      renamedFunctions = new Dictionary<string, string>();
      specialFunctionHandlers = new Dictionary<string, FunctionHandler>();
      providerSpecificFunctionHandlers = new Dictionary<string, FunctionHandler>();
      aliasedAggregateFunctions = new Dictionary<string, string>();
      unsupportedCanonicalFunctions = new List<string>();
      unsupportedAggregateFunctions = new List<string>();

      // The canonical Count aggregate is emitted under the name SystemAggregate.Count.
      aliasedAggregateFunctions.Add(EdmFunctionNames.Count, SystemAggregate.Count);

      // Some entries map a name to itself, for example EndsWith, IndexOf and StartsWith, which
      // keeps the name in the rename table without changing it.
      renamedFunctions.Add(EdmFunctionNames.EndsWith, EdmFunctionNames.EndsWith);
      renamedFunctions.Add(EdmFunctionNames.IndexOf, EdmFunctionNames.IndexOf);
      renamedFunctions.Add(EdmFunctionNames.Substring, SQLiteSystemFunctions.Substring);

      // Current time and the date-part functions go to handlers because their SQL adds text
      // around, or in place of, a plain call.
      specialFunctionHandlers.Add(EdmFunctionNames.CurrentDateTime, HandleCurrentDateTimeFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.CurrentUtcDateTime, HandleCurrentUtcDateTimeFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Concat, HandleConcatFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Left, HandleLeftFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Right, HandleRightFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Year, HandleYearFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Month, HandleMonthFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Day, HandleDayFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Hour, HandleHourFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Minute, HandleMinuteFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Second, HandleSecondFunction);

      renamedFunctions.Add(EdmFunctionNames.Length, SQLiteSystemFunctions.Length);

      specialFunctionHandlers.Add(EdmFunctionNames.DayOfYear, HandleDayOfYearFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Truncate, HandleTruncateFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Floor, HandleFloorFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Ceiling, HandleCeilingFunction);
      specialFunctionHandlers.Add(EdmFunctionNames.Round, HandleRoundFunction);

      // Add and diff at sub-millisecond precision, DiffMilliseconds and GetTotalOffsetMinutes are
      // listed as unsupported, while AddMilliseconds is still registered as a rename further down.
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.AddNanoseconds);
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.AddMicroseconds);
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.DiffNanoseconds);
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.DiffMicroseconds);
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.DiffMilliseconds);
      unsupportedCanonicalFunctions.Add(EdmFunctionNames.GetTotalOffsetMinutes);

      // These three keys are SQLite names rather than canonical ones and map the other way, to the
      // canonical Floor, Truncate and Ceiling. With the Int entry further down, two SQLite names
      // end at EdmFunctionNames.Floor.
      renamedFunctions.Add(SQLiteSystemFunctions.Floor, EdmFunctionNames.Floor);
      renamedFunctions.Add(SQLiteSystemFunctions.Trunc, EdmFunctionNames.Truncate);
      renamedFunctions.Add(SQLiteSystemFunctions.Ceil, EdmFunctionNames.Ceiling);

      // Like and Match live in the provider-specific table, not in the canonical handler table.
      providerSpecificFunctionHandlers.Add(EdmFunctionNames.Like, HandleLikeFunction);
      providerSpecificFunctionHandlers.Add(SQLiteTextFunctionNames.Match, HandleMatchFunction);

      renamedFunctions.Add(EdmFunctionNames.StartsWith, EdmFunctionNames.StartsWith);
      renamedFunctions.Add(EdmFunctionNames.Contains, SQLiteSystemFunctions.Contains);
      renamedFunctions.Add(EdmFunctionNames.Ltrim, EdmFunctionNames.Ltrim);
      renamedFunctions.Add(EdmFunctionNames.Rtrim, EdmFunctionNames.Rtrim);
      renamedFunctions.Add(EdmFunctionNames.ToUpper, SQLiteSystemFunctions.Upper);
      renamedFunctions.Add(EdmFunctionNames.ToLower, SQLiteSystemFunctions.Lower);
      // The invariant-culture variants map to the same SQLite names as ToUpper and ToLower.
      renamedFunctions.Add(EdmFunctionNames.ToUpperInvariant, SQLiteSystemFunctions.Upper);
      renamedFunctions.Add(EdmFunctionNames.ToLowerInvariant, SQLiteSystemFunctions.Lower);
      renamedFunctions.Add(EdmFunctionNames.Trim, SQLiteSystemFunctions.Trim);
      renamedFunctions.Add(EdmFunctionNames.TrimBoth, SQLiteSystemFunctions.Trim);
      renamedFunctions.Add(EdmFunctionNames.Replace, SQLiteSystemFunctions.Replace);
      renamedFunctions.Add(EdmFunctionNames.Reverse, SQLiteSystemFunctions.Reverse);

      specialFunctionHandlers.Add(EdmFunctionNames.TruncateTime, HandleTruncateTimeFunction);

      renamedFunctions.Add(EdmFunctionNames.Power, SQLiteSystemFunctions.Power);
      // Pow is a second name for Power; Ln is likewise a second name for Log.
      renamedFunctions.Add(EdmFunctionNames.Pow, SQLiteSystemFunctions.Power);
      renamedFunctions.Add(EdmFunctionNames.Log, SQLiteSystemFunctions.Log);
      renamedFunctions.Add(EdmFunctionNames.Ln, SQLiteSystemFunctions.Log);
      renamedFunctions.Add(EdmFunctionNames.Abs, SQLiteSystemFunctions.Abs);
      renamedFunctions.Add(EdmFunctionNames.Acos, SQLiteSystemFunctions.Acos);
      renamedFunctions.Add(EdmFunctionNames.Asin, SQLiteSystemFunctions.Asin);
      renamedFunctions.Add(EdmFunctionNames.Atan, SQLiteSystemFunctions.Atan);
      renamedFunctions.Add(EdmFunctionNames.Atan2, SQLiteSystemFunctions.Atan2);
      renamedFunctions.Add(EdmFunctionNames.Cos, EdmFunctionNames.Cos);
      renamedFunctions.Add(EdmFunctionNames.Cot, SQLiteSystemFunctions.Cot);
      renamedFunctions.Add(EdmFunctionNames.Sin, SQLiteSystemFunctions.Sin);
      renamedFunctions.Add(EdmFunctionNames.Tan, SQLiteSystemFunctions.Tan);
      renamedFunctions.Add(EdmFunctionNames.Sign, EdmFunctionNames.Sign);
      renamedFunctions.Add(EdmFunctionNames.Sqrt, SQLiteSystemFunctions.Sqrt);
      renamedFunctions.Add(EdmFunctionNames.Square, SQLiteSystemFunctions.Square);

      // AddYears, AddMonths and AddDays go through handlers, while AddHours through
      // AddMilliseconds are plain renames.
      specialFunctionHandlers.Add(EdmFunctionNames.AddYears, HandleAddYearsFunction);

      renamedFunctions.Add(EdmFunctionNames.Degrees, SQLiteSystemFunctions.Degrees);

      specialFunctionHandlers.Add(EdmFunctionNames.AddMonths, HandleAddMonthsFunction);

      renamedFunctions.Add(EdmFunctionNames.Radians, EdmFunctionNames.Radians);
      renamedFunctions.Add(EdmFunctionNames.Exp, EdmFunctionNames.Exp);
      renamedFunctions.Add(EdmFunctionNames.Log10, SQLiteSystemFunctions.Log10);
      renamedFunctions.Add(EdmFunctionNames.Pi, EdmFunctionNames.Pi);
      renamedFunctions.Add(EdmFunctionNames.Rand, EdmFunctionNames.Rand);
      renamedFunctions.Add(EdmFunctionNames.NewGuid, SQLiteSystemFunctions.NewGuid);
      renamedFunctions.Add(EdmFunctionNames.BitwiseAnd, SQLiteSystemFunctions.BitwiseAnd);
      renamedFunctions.Add(EdmFunctionNames.BitwiseOr, EdmFunctionNames.BitwiseOr);
      renamedFunctions.Add(EdmFunctionNames.BitwiseXor, SQLiteSystemFunctions.BitwiseXor);

      specialFunctionHandlers.Add(EdmFunctionNames.AddDays, HandleAddDaysFunction);

      renamedFunctions.Add(EdmFunctionNames.BitwiseNot, EdmFunctionNames.BitwiseNot);
      renamedFunctions.Add(EdmFunctionNames.CreateDateTime, SQLiteSystemFunctions.CreateDateTime);
      renamedFunctions.Add(EdmFunctionNames.CreateDateTimeOffset, SQLiteSystemFunctions.CreateDateTimeOffset);
      renamedFunctions.Add(EdmFunctionNames.CreateTime, SQLiteSystemFunctions.CreateTime);
      renamedFunctions.Add(EdmFunctionNames.AddHours, SQLiteSystemFunctions.AddHours);
      renamedFunctions.Add(EdmFunctionNames.AddMinutes, SQLiteSystemFunctions.AddMinutes);
      renamedFunctions.Add(EdmFunctionNames.AddSeconds, SQLiteSystemFunctions.AddSeconds);
      renamedFunctions.Add(EdmFunctionNames.AddMilliseconds, SQLiteSystemFunctions.AddMilliseconds);
      // Int is keyed by a SQLite name and mapped to the canonical Floor.
      renamedFunctions.Add(SQLiteSystemFunctions.Int, EdmFunctionNames.Floor);
      // DiffYears through DiffMinutes are renames; DiffMilliseconds and finer units sit in the
      // unsupported list instead.
      renamedFunctions.Add(EdmFunctionNames.DiffYears, SQLiteSystemFunctions.DiffYears);
      renamedFunctions.Add(EdmFunctionNames.DiffMonths, SQLiteSystemFunctions.DiffMonths);
      renamedFunctions.Add(EdmFunctionNames.DiffDays, SQLiteSystemFunctions.DiffDays);
      renamedFunctions.Add(EdmFunctionNames.DiffHours, SQLiteSystemFunctions.DiffHours);
      renamedFunctions.Add(EdmFunctionNames.DiffMinutes, SQLiteSystemFunctions.DiffMinutes);
    }
    #endregion

    #region Switches

    /// <summary>
    /// Returns the static dictionary itself, not a copy, so any change made through it is seen by
    /// every instance for the rest of the process. The other overridden properties below behave the
    /// same way.
    /// </summary>
    protected override Dictionary<string, string> RenamedFunctions
    {
      get { return renamedFunctions; }
    }

    // Canonical Functions
    protected override Dictionary<string, FunctionHandler> SpecialFunctionHandlers
    {
      get { return specialFunctionHandlers; }
    }

    // SQLite Specific Functions
    protected override Dictionary<string, FunctionHandler> ProviderSpecificFunctionHandlers
    {
      get { return providerSpecificFunctionHandlers; }
    }

    // Aggregate Functions
    protected override Dictionary<string, string> AliasedAggregateFunctions
    {
      get { return aliasedAggregateFunctions; }
    }

    /// <summary>
    /// Holds the six names added in the static constructor.
    /// </summary>
    protected override List<string> UnsupportedCanonicalFunctions
    {
      get { return unsupportedCanonicalFunctions; }
    }

    /// <summary>
    /// Returns the list that is left empty in the static constructor.
    /// </summary>
    protected override List<string> UnsupportedAggregateFunctions
    {
      get { return unsupportedAggregateFunctions; }
    }

    #endregion

    #region Special function handlers

    /// <summary>
    /// Arguments are not read. The fixed text calls SQLite's datetime with the 'now' value and the
    /// 'localtime' modifier, so the result is local time rather than UTC.
    /// </summary>
    private static IRelationalCommandBuilder HandleCurrentDateTimeFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append("datetime('now', 'localtime')");
      return sqlBuilder;
    }

    /// <summary>
    /// Arguments are not read; the UTC form appends SQLiteSystemFunctions.CurrentUtcDateTime as it
    /// stands.
    /// </summary>
    private static IRelationalCommandBuilder HandleCurrentUtcDateTimeFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.CurrentUtcDateTime);
      return sqlBuilder;
    }

    /// <summary>
    /// Year through Second, plus DayOfYear, all delegate to HandleDatePartFunction with a quoted
    /// part name and read only argument 0, so a call without arguments fails with an index out of
    /// range.
    /// </summary>
    private static IRelationalCommandBuilder HandleYearFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'year'", visitor, expression.Arguments[0]);
    }

    private static IRelationalCommandBuilder HandleMonthFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'month'", visitor, expression.Arguments[0]);
    }

    private static IRelationalCommandBuilder HandleDayFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'day'", visitor, expression.Arguments[0]);
    }

    private static IRelationalCommandBuilder HandleHourFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'hour'", visitor, expression.Arguments[0]);
    }

    private static IRelationalCommandBuilder HandleMinuteFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'minute'", visitor, expression.Arguments[0]);
    }

    private static IRelationalCommandBuilder HandleSecondFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'second'", visitor, expression.Arguments[0]);
    }

    /// <summary>
    /// Appends StrfTime, the part text, Quote, a comma, the date argument and a closing
    /// parenthesis, then a multiplication by SQLiteFormatter.One. SQLite converts a text operand of
    /// an arithmetic operator to a number, so the multiplication makes the part come back as a
    /// number instead of text.
    /// </summary>
    private static IRelationalCommandBuilder HandleDatePartFunction(string datePart, EntitySqlGenerator visitor, Expression arg)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.StrfTime);
      sqlBuilder.Append(datePart);
      sqlBuilder.Append(SQLiteFormatter.Quote);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      Accept(arg, visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Multiplication);
      sqlBuilder.Append(SQLiteFormatter.One);
      return sqlBuilder;
    }

    /// <summary>
    /// Only arguments 0 and 1 are read, joined by ClassicConcat. The pair is not wrapped in
    /// parentheses, so the surrounding SQL determines how it groups with nearby operators.
    /// </summary>
    private static IRelationalCommandBuilder HandleConcatFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder result = CreateSqlBuilder(visitor);
      Accept(expression.Arguments[0] , visitor, result );
      result.Append(EntityConfig.SqlFormatting.ClassicConcat);
      Accept(expression.Arguments[1] , visitor, result);
      return result;
    }

    /// <summary>
    /// Emits the three-argument form with the start position fixed at SQLiteFormatter.One and
    /// argument 1 as the length. For example, Left(name, 3) becomes the Left prefix, then name, 1,
    /// 3 and a closing parenthesis.
    /// </summary>
    private static IRelationalCommandBuilder HandleLeftFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder result = CreateSqlBuilder(visitor);
      result.Append(SQLiteSystemFunctions.Left);
      Accept(expression.Arguments[0], visitor, result);
      result.Append(EntityConfig.SqlFormatting.Comma);
      result.Append(SQLiteFormatter.One);
      result.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, result);
      result.Append(SQLiteFormatter.RightParenthesis);
      return result;
    }

    /// <summary>
    /// Read as a CASE expression through the Then, Else and End fragments: when the measure from
    /// the Right prefix on the string is at least n, it takes Substr from position -(n) for n
    /// characters, otherwise it returns the whole string. With "hello" and 3, 5 &gt;= 3, so the
    /// start is -3 and the result is "llo"; with 10 the result is "hello". Argument 0 is emitted
    /// twice and argument 1 three times, so each copy of their SQL is repeated in the output.
    /// </summary>
    private static IRelationalCommandBuilder HandleRightFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder result = CreateSqlBuilder(visitor);
      result.Append(SQLiteSystemFunctions.Right);
      Accept(expression.Arguments[0], visitor, result);
      result.Append(SQLiteFormatter.RightParenthesis);
      result.Append(EntityConfig.SqlFormatting.GreaterOrEqual);
      result.Append(SQLiteFormatter.LeftParenthesis);
      Accept(expression.Arguments[1], visitor, result);
      result.Append(SQLiteFormatter.Then);
      result.Append(SQLiteSystemFunctions.Substr);
      Accept(expression.Arguments[0], visitor, result);
      result.Append(EntityConfig.SqlFormatting.Comma);
      result.Append(SQLiteFormatter.NegativeParenthesis);
      Accept(expression.Arguments[1], visitor, result);
      result.Append(SQLiteFormatter.RightParenthesis);
      result.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, result);
      result.Append(SQLiteFormatter.RightParenthesis);
      result.Append(SQLiteFormatter.Else);
      Accept(expression.Arguments[0], visitor, result);
      result.Append(SQLiteFormatter.End);
      return result;
    }

    /// <summary>
    /// Uses the same date-part helper, with the part name 'dayofyear'.
    /// </summary>
    private static IRelationalCommandBuilder HandleDayOfYearFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      return HandleDatePartFunction("'dayofyear'", visitor, expression.Arguments[0]);
    }

    /// <summary>
    /// The value comes first and the number of digits second, as in Round.
    /// </summary>
    private static IRelationalCommandBuilder HandleTruncateFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      // Both arguments are indexed without a count check, so a one-argument Truncate throws. The
      // call name is the literal "trunc(" rather than a name constant.
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append("trunc(");
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      return sqlBuilder;
    }

    /// <summary>
    /// A second argument, when given, is emitted before the value. The canonical Floor has only the
    /// value argument.
    /// </summary>
    private static IRelationalCommandBuilder HandleFloorFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      // With a single argument the output is just floor(value).
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append("floor(");
      if (expression.Arguments.Count > 1)
      {
        Accept(expression.Arguments[1], visitor, sqlBuilder);
        sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      }
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      return sqlBuilder;
    }

    /// <summary>
    /// Same argument order as Floor; like Floor, the canonical Ceiling has only the value argument.
    /// </summary>
    private static IRelationalCommandBuilder HandleCeilingFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      // Uses the SQLiteSystemFunctions.Ceiling prefix, where Floor uses a literal; otherwise it
      // follows the same branch on the argument count.
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.Ceiling);
      if (expression.Arguments.Count > 1)
      {
        Accept(expression.Arguments[1], visitor, sqlBuilder);
        sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      }
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      return sqlBuilder;
    }

    /// <summary>
    /// Always emits two arguments: when the digit count is missing, SQLiteFormatter.Zero is written
    /// in its place. For example, Round(x) becomes the Round prefix, x, a comma, the zero and a
    /// closing parenthesis, and Round(x, 2) keeps the 2.
    /// </summary>
    private static IRelationalCommandBuilder HandleRoundFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.Round);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      if (expression.Arguments.Count > 1)
      {
        sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
        Accept(expression.Arguments[1], visitor, sqlBuilder);
      }
      else
      {
        sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
        sqlBuilder.Append(SQLiteFormatter.Zero);
      }
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      return sqlBuilder;
    }

    /// <summary>
    /// Produces infix text, argument 0, then MatchOperator, then argument 1, with no parentheses
    /// around the pair.
    /// </summary>
    private static IRelationalCommandBuilder HandleMatchFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.MatchOperator);
      Accept(expression.Arguments[1], visitor, sqlBuilder);
      return sqlBuilder;
    }

    /// <summary>
    /// Only argument 0 is read. The text after the comma is fixed and ends with EndCase, so it is
    /// the same for every input.
    /// </summary>
    private static IRelationalCommandBuilder HandleTruncateTimeFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.TruncateTime);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(SQLiteFormatter.RightParenthesis);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      sqlBuilder.Append("DATE_TRUNC('month', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('month', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('quarter', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('quarter', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('year', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('year', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('day', d.date)").AppendLine();
      sqlBuilder.Append("DATE_TRUNC('day', d.date)").AppendLine();
      sqlBuilder.Append(SQLiteFormatter.EndCase);
      return sqlBuilder;
    }

    #endregion

    #region Date handlers

    /// <summary>
    /// The date is argument 0 and the amount is argument 1. The amount is followed by Plus and the
    /// Interval fragment, and any argument after the second is ignored.
    /// </summary>
    private static IRelationalCommandBuilder HandleAddYearsFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.AddYears);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Plus);
      sqlBuilder.Append(SQLiteFormatter.MulticharOperator.Interval);
      return sqlBuilder;
    }

    /// <summary>
    /// Same shape as HandleAddYearsFunction; only the prefix constant differs.
    /// </summary>
    private static IRelationalCommandBuilder HandleAddMonthsFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.AddMonths);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Plus);
      sqlBuilder.Append(SQLiteFormatter.MulticharOperator.Interval);
      return sqlBuilder;
    }

    /// <summary>
    /// Same shape again, with the AddDays prefix; the date and amount still come from arguments 0
    /// and 1.
    /// </summary>
    private static IRelationalCommandBuilder HandleAddDaysFunction(EntitySqlGenerator visitor, DbFunctionExpression expression)
    {
      IRelationalCommandBuilder sqlBuilder = CreateSqlBuilder(visitor);
      sqlBuilder.Append(SQLiteSystemFunctions.AddDays);
      Accept(expression.Arguments[0], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Comma);
      Accept(expression.Arguments[1], visitor, sqlBuilder);
      sqlBuilder.Append(EntityConfig.SqlFormatting.Plus);
      sqlBuilder.Append(SQLiteFormatter.MulticharOperator.Interval);
      return sqlBuilder;
    }
    #endregion
  }
}
