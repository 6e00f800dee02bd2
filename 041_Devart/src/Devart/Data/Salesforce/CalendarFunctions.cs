/*
 * Supplies SOQL-style date functions to a local SQLite engine. It keeps a name table that maps
 * each function name to its result DbType, plus a list of scalar function objects to register on a
 * SQLiteConnection. The static constructor fills both once. IsCalendarFunction and GetDbType look
 * names up after upper-casing them, and RegisterFunctions adds the functions to one connection, so
 * it has to run on that connection before SQL calling these names runs there. Each function takes
 * its argument as text, parses it into a DateTime and computes an integer or a date from it. The
 * type table also lists three FISCAL_ names, which have no entry in the function list.
 */
using Devart.Data.SQLite;
using System;
using System.Collections.Generic;
using System.Data;

namespace Devart.Data.Salesforce
{
    internal static class CalendarFunctions
    {
        private static readonly Dictionary<string, DbType> dbTypes;
        private static readonly List<FunctionBase> functions;

        static CalendarFunctions()
        {
            Dictionary<string, DbType> dictionary = new Dictionary<string, DbType>();
            dictionary.Add("CALENDAR_MONTH", DbType.Int32);
            dictionary.Add("CALENDAR_QUARTER", DbType.Int32);
            dictionary.Add("CALENDAR_YEAR", DbType.Int32);
            dictionary.Add("DAY_IN_MONTH", DbType.Int32);
            dictionary.Add("DAY_IN_WEEK", DbType.Int32);
            dictionary.Add("DAY_IN_YEAR", DbType.Int32);
            dictionary.Add("DAY_ONLY", DbType.Date);
            dictionary.Add("FISCAL_MONTH", DbType.Int32);
            dictionary.Add("FISCAL_QUARTER", DbType.Int32);
            dictionary.Add("FISCAL_YEAR", DbType.Int32);
            dictionary.Add("HOUR_IN_DAY", DbType.Int32);
            dictionary.Add("WEEK_IN_MONTH", DbType.Int32);
            dictionary.Add("WEEK_IN_YEAR", DbType.Int32);
            dbTypes = dictionary;
            functions = new List<FunctionBase>() { new YearFunction(), new MonthFunction(), new QuarterFunction(), new DayInMonthFunction(), new DayInWeekFunction(), new DayInYearFunction(), new DayOnlyFunction(), new HourInDayFunction(), new WeekInMonthFunction(), new WeekInYearFunction() };
        }

        /// <summary>
        /// Upper-cases the name first, so "calendar_year" matches. A null name throws
        /// NullReferenceException from ToUpper.
        /// </summary>
        internal static bool IsCalendarFunction(string name)
        {
            return dbTypes.ContainsKey(name.ToUpper());
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException, so check it with IsCalendarFunction first.
        /// </summary>
        internal static DbType GetDbType(string name)
        {
            return dbTypes[name.ToUpper()];
        }

        /// <summary>
        /// Registers the same shared function instances on every connection it is given.
        /// </summary>
        internal static void RegisterFunctions(SQLiteConnection connection)
        {
            foreach (FunctionBase function in functions)
                connection.RegisterFunction(function);
        }

        /// <summary>
        /// Common base for every function here. It takes one string argument and returns T, leaving
        /// only the date computation to subclasses.
        /// </summary>
        private abstract class SoqlCalendarYearFn<T> : SQLiteScalarFunction<string, T>
        {
            internal SoqlCalendarYearFn(string name) : base(name)
            {
            }

            /// <summary>
            /// Null or empty input returns default(T), which is 0 for the int functions and
            /// DateTime.MinValue for DAY_ONLY. Any other text is parsed by SQLiteText before
            /// ComputeFromDate sees it.
            /// </summary>
            protected override T Evaluate(string value, SQLiteConnection connection)
            {
                if (string.IsNullOrEmpty(value))
                    return default(T);
                return this.ComputeFromDate(SQLiteText.Parse(value).GetDateTime());
            }

            protected abstract T ComputeFromDate(DateTime date);
        }

        private sealed class YearFunction : SoqlCalendarYearFn<int>
        {
            internal YearFunction() : base("CALENDAR_YEAR")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                return date.Year;
            }
        }

        private sealed class MonthFunction : SoqlCalendarYearFn<int>
        {
            internal MonthFunction() : base("CALENDAR_MONTH")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                return date.Month;
            }
        }

        private sealed class QuarterFunction : SoqlCalendarYearFn<int>
        {
            internal QuarterFunction() : base("CALENDAR_QUARTER")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                // Months 1–3 give 1, 4–6 give 2, 7–9 give 3 and 10–12 give 4. For example, May (5)
                // fails "< 4", passes "< 7" and returns 2.
                if (date.Month < 4)
                    return 1;
                if (date.Month < 7)
                    return 2;
                if (date.Month < 10)
                    return 3;
                return 4;
            }
        }

        private sealed class DayInMonthFunction : SoqlCalendarYearFn<int>
        {
            internal DayInMonthFunction() : base("DAY_IN_MONTH")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                return date.Day;
            }
        }

        private sealed class DayInWeekFunction : SoqlCalendarYearFn<int>
        {
            internal DayInWeekFunction() : base("DAY_IN_WEEK")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                // DayOfWeek counts Sunday as 0, so adding 1 maps Sunday to 1 and Saturday to 7.
                return (int)date.DayOfWeek + 1;
            }
        }

        private sealed class DayInYearFunction : SoqlCalendarYearFn<int>
        {
            internal DayInYearFunction() : base("DAY_IN_YEAR")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                return date.DayOfYear;
            }
        }

        private sealed class DayOnlyFunction : SoqlCalendarYearFn<DateTime>
        {
            internal DayOnlyFunction() : base("DAY_ONLY")
            {
            }

            protected override DateTime ComputeFromDate(DateTime date)
            {
                // Drops the time of day and keeps midnight of the same date.
                return date.Date;
            }
        }

        private sealed class HourInDayFunction : SoqlCalendarYearFn<int>
        {
            internal HourInDayFunction() : base("HOUR_IN_DAY")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                // Returns 0–23 from the parsed time.
                return date.Hour;
            }
        }

        private sealed class WeekInMonthFunction : SoqlCalendarYearFn<int>
        {
            internal WeekInMonthFunction() : base("WEEK_IN_MONTH")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                // Computes the ceiling of Day / 7, so weeks are counted from the 1st, not from a
                // weekday. Day 7 gives 1 + 0 = 1, day 8 gives 1 + 1 = 2, and day 31 gives 4 + 1 =
                // 5.
                return date.Day / 7 + (date.Day % 7 > 0 ? 1 : 0);
            }
        }

        private sealed class WeekInYearFunction : SoqlCalendarYearFn<int>
        {
            internal WeekInYearFunction() : base("WEEK_IN_YEAR")
            {
            }

            protected override int ComputeFromDate(DateTime date)
            {
                // Same ceiling over DayOfYear. Day 1 gives 0 + 1 = 1, day 14 gives 2 + 0 = 2, and
                // day 366 gives 52 + 2 / ... no: 366 / 7 = 52 remainder 2, so it gives 52 + 1 =
                // 53.
                return date.DayOfYear / 7 + (date.DayOfYear % 7 > 0 ? 1 : 0);
            }
        }
    }
}
