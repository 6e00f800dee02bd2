/*
 * Exposes MySQL aggregate functions (AVG, COUNT, MAX, MIN, SUM, and the standard deviation and
 * variance functions) as static C# methods that Entity Framework can use inside LINQ to Entities
 * queries. Each method carries an EdmFunction attribute that names the store function in the
 * Devart.Data.MySql namespace. When a call appears in a query expression tree, Entity Framework
 * maps it to that function and the C# body does not run. When a method is called directly, its
 * body checks whether the argument is an ObjectQuery of the method's nullable result type. If it
 * is, the method builds a call expression for itself and passes it to that query's provider to
 * execute; if not, it throws the exception that QueryOnlyException builds. The methods share no
 * state, and the overloads differ only in their element and result types.
 */
namespace Devart.Data.MySql.Entity
{
	using System;
	using System.Collections.Generic;
	using System.Data.Objects;
	using System.Data.Objects.DataClasses;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Reflection;

	/// <summary>
	/// The class holds only static methods. There is one overload per element type because C# picks
	/// the overload from the sequence's element type at compile time, so a column type with no
	/// listed overload cannot bind to these functions. To add a type, repeat the same pattern: the
	/// EdmFunction attribute, a nullable or reference return type, the ObjectQuery check against
	/// that return type, and the throw at the end.
	/// </summary>
	public class MySqlAggregateFunctions
	{
		/// <summary>
		/// Maps to the store's AVG. It returns int? instead of int because SQL gives NULL for an
		/// average over no rows, and that result must be able to come back as null.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static int? Avg(IEnumerable<int> arg)
		{
			// The as cast and the is test check the same type. When the test passes, objectQuery
			// is not null, so reading Provider cannot dereference null. A null arg fails the is
			// test and goes to the throw.
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			// GetCurrentMethod returns the MethodInfo of this exact overload. The expression built
			// is therefore a call to Avg(IEnumerable<int>) with the query itself as a constant
			// argument. The cast to IQueryable reaches Provider through the interface, and
			// Execute<int?> runs the whole call as one scalar query.
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			// Any other sequence, such as an in-memory List<int>, gets a NotSupportedException.
			// Nothing here computes the average locally as a fallback.
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// This is the nullable-element variant. It has the same int? result and tests arg against
		/// the same ObjectQuery&lt;int?&gt; type as the int overload above.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"AVG")]
		public static int? Avg(IEnumerable<int?> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			// Casting arg to object does not change which Expression.Constant overload is chosen,
			// because the one-argument Constant already takes object. The built expression is the
			// same as in the overloads without the cast.
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// This long overload averages into long?, which keeps the integer result type of the int
		/// pair one size wider.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static long? Avg(IEnumerable<long> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-long form. Null elements become SQL NULLs in the column, and SQL's AVG
		/// skips them instead of treating them as zero.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static long? Avg(IEnumerable<long?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The decimal overloads return decimal?, so the average stays in the column's own numeric
		/// type and is not converted to double.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static decimal? Avg(IEnumerable<decimal> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-decimal counterpart. It has the same decimal? result and the same
		/// ObjectQuery&lt;decimal?&gt; check.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static decimal? Avg(IEnumerable<decimal?> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// Averages a double sequence into double?. This is the only AVG result type that can hold
		/// a fractional average of whole numbers, for example 2.5 for the values 2 and 3.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"AVG")]
		public static double? Avg(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			// In the call below, MethodInfo.GetCurrentMethod is the static method that MethodInfo
			// inherits from MethodBase. It returns the same running-method object as the
			// MethodBase form used in the other overloads.
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodInfo.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double form of AVG, completing the int, long, decimal and double pairs.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "AVG")]
		public static double? Avg(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}



		/// <summary>
		/// COUNT gives a row count, so every COUNT overload returns long? whatever the element
		/// type. The element type only decides which overload the compiler binds; for example,
		/// counting a string column binds Count(IEnumerable&lt;string&gt;).
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<byte> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// In SQL, COUNT over a column skips NULL values. A nullable sequence that contains nulls
		/// can therefore count fewer items than it has rows: with values 1, NULL and 3 the count is
		/// 2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<byte?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for short columns. Its result is long?, not short?, like the other COUNT
		/// overloads.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<short> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-short COUNT. As with byte?, NULL entries are not counted.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<short?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// COUNT for int columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<int> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for nullable int columns. Three rows where one value is NULL count as 2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<int?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for nullable long columns. Here the element type matches the long? result type.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<long?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for non-nullable long columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<long> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for decimal columns. The result is still a long? count, not a decimal.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"COUNT")]
		public static long? Count(IEnumerable<decimal> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for nullable decimal columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"COUNT")]
		public static long? Count(IEnumerable<decimal?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// COUNT for double columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<double> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for nullable double columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<double?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for string columns. There is no separate nullable overload because string is a
		/// reference type and already allows null.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "COUNT")]
		public static long? Count(IEnumerable<string> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for binary (byte[]) columns. Like string, byte[] is a reference type, so one
		/// overload covers both null and non-null values.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"COUNT")]
		public static long? Count(IEnumerable<byte[]> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for DateTime columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"COUNT")]
		public static long? Count(IEnumerable<DateTime> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// COUNT for nullable DateTime columns. NULL dates are not counted.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"COUNT")]
		public static long? Count(IEnumerable<DateTime?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}



		/// <summary>
		/// MAX keeps the element's own type and makes it nullable: byte in, byte? out. The maximum
		/// over zero rows is NULL, and byte? can represent that as null.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static byte? Max(IEnumerable<byte> arg)
		{
			ObjectQuery<byte?> objectQuery = arg as ObjectQuery<byte?>;
			if (arg is ObjectQuery<byte?>)
				return ((IQueryable)objectQuery).Provider.Execute<byte?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-byte MAX. NULL entries are ignored unless every entry is NULL, in which
		/// case the result is null.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static byte? Max(IEnumerable<byte?> arg)
		{
			ObjectQuery<byte?> objectQuery = arg as ObjectQuery<byte?>;
			if (arg is ObjectQuery<byte?>)
				return ((IQueryable)objectQuery).Provider.Execute<byte?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX for short columns, returning short?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static short? Max(IEnumerable<short> arg)
		{
			ObjectQuery<short?> objectQuery = arg as ObjectQuery<short?>;
			if (arg is ObjectQuery<short?>)
				return ((IQueryable)objectQuery).Provider.Execute<short?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-short MAX, with the same short? result type.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static short? Max(IEnumerable<short?> arg)
		{
			ObjectQuery<short?> objectQuery = arg as ObjectQuery<short?>;
			if (arg is ObjectQuery<short?>)
				return ((IQueryable)objectQuery).Provider.Execute<short?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// MAX for int columns, returning int?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static int? Max(IEnumerable<int> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-int MAX.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static int? Max(IEnumerable<int?> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX for long columns, returning long?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static long? Max(IEnumerable<long> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-long MAX.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static long? Max(IEnumerable<long?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX for decimal columns, returning decimal?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static decimal? Max(IEnumerable<decimal> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-decimal MAX.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static decimal? Max(IEnumerable<decimal?> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX for double columns, returning double?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MAX")]
		public static double? Max(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double MAX.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static double? Max(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX for DateTime columns gives the latest date, returned as DateTime? so that an empty
		/// set can yield null.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static DateTime? Max(IEnumerable<DateTime> arg)
		{
			ObjectQuery<DateTime?> objectQuery = arg as ObjectQuery<DateTime?>;
			if (arg is ObjectQuery<DateTime?>)
				return ((IQueryable)objectQuery).Provider.Execute<DateTime?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-DateTime MAX.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static DateTime? Max(IEnumerable<DateTime?> arg)
		{
			ObjectQuery<DateTime?> objectQuery = arg as ObjectQuery<DateTime?>;
			if (arg is ObjectQuery<DateTime?>)
				return ((IQueryable)objectQuery).Provider.Execute<DateTime?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// Returns string directly. Because string is a reference type, null stands for the no-rows
		/// case without a Nullable wrapper. Which string counts as largest depends on the column's
		/// comparison rules in the store.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static string Max(IEnumerable<string> arg)
		{
			ObjectQuery<string> objectQuery = arg as ObjectQuery<string>;
			if (arg is ObjectQuery<string>)
				return ((IQueryable)objectQuery).Provider.Execute<string>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MAX over binary values returns byte[]. As with string, null reports an empty or all-NULL
		/// set.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MAX")]
		public static byte[] Max(IEnumerable<byte[]> arg)
		{
			ObjectQuery<byte[]> objectQuery = arg as ObjectQuery<byte[]>;
			// The cast to object before Expression.Constant changes nothing here either; the
			// string overload above builds the same expression without it.
			if (arg is ObjectQuery<byte[]>)
				return ((IQueryable)objectQuery).Provider.Execute<byte[]>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}



		/// <summary>
		/// MIN mirrors MAX: byte in, byte? out, and null when there are no rows.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static byte? Min(IEnumerable<byte> arg)
		{
			ObjectQuery<byte?> objectQuery = arg as ObjectQuery<byte?>;
			if (arg is ObjectQuery<byte?>)
				return ((IQueryable)objectQuery).Provider.Execute<byte?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-byte MIN. NULL entries do not compete for the minimum.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static byte? Min(IEnumerable<byte?> arg)
		{
			ObjectQuery<byte?> objectQuery = arg as ObjectQuery<byte?>;
			if (arg is ObjectQuery<byte?>)
				return ((IQueryable)objectQuery).Provider.Execute<byte?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for short columns, returning short?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static short? Min(IEnumerable<short> arg)
		{
			ObjectQuery<short?> objectQuery = arg as ObjectQuery<short?>;
			if (arg is ObjectQuery<short?>)
				return ((IQueryable)objectQuery).Provider.Execute<short?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-short MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static short? Min(IEnumerable<short?> arg)
		{
			ObjectQuery<short?> objectQuery = arg as ObjectQuery<short?>;
			if (arg is ObjectQuery<short?>)
				return ((IQueryable)objectQuery).Provider.Execute<short?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// MIN for int columns, returning int?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static int? Min(IEnumerable<int> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-int MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static int? Min(IEnumerable<int?> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for long columns, returning long?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static long? Min(IEnumerable<long> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-long MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static long? Min(IEnumerable<long?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for decimal columns, returning decimal?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static decimal? Min(IEnumerable<decimal> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-decimal MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static decimal? Min(IEnumerable<decimal?> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for double columns, returning double?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MIN")]
		public static double? Min(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MIN")]
		public static double? Min(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for DateTime columns gives the earliest date, or null when there is nothing to
		/// compare.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "MIN")]
		public static DateTime? Min(IEnumerable<DateTime> arg)
		{
			ObjectQuery<DateTime?> objectQuery = arg as ObjectQuery<DateTime?>;
			if (arg is ObjectQuery<DateTime?>)
				return ((IQueryable)objectQuery).Provider.Execute<DateTime?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-DateTime MIN.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MIN")]
		public static DateTime? Min(IEnumerable<DateTime?> arg)
		{
			ObjectQuery<DateTime?> objectQuery = arg as ObjectQuery<DateTime?>;
			if (arg is ObjectQuery<DateTime?>)
				return ((IQueryable)objectQuery).Provider.Execute<DateTime?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN for strings returns string, with null for an empty set. The ordering depends on the
		/// store's comparison rules for the column.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MIN")]
		public static string Min(IEnumerable<string> arg)
		{
			ObjectQuery<string> objectQuery = arg as ObjectQuery<string>;
			if (arg is ObjectQuery<string>)
				return ((IQueryable)objectQuery).Provider.Execute<string>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// MIN over binary values returns byte[], with null for the no-rows case.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"MIN")]
		public static byte[] Min(IEnumerable<byte[]> arg)
		{
			ObjectQuery<byte[]> objectQuery = arg as ObjectQuery<byte[]>;
			if (arg is ObjectQuery<byte[]>)
				return ((IQueryable)objectQuery).Provider.Execute<byte[]>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}



		/// <summary>
		/// SUM keeps the element type and makes it nullable: int in, int? out. Unlike
		/// Enumerable.Sum, which returns 0 for an empty sequence, SQL's SUM over no rows is NULL,
		/// so null comes back.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static int? Sum(IEnumerable<int> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-int SUM. NULL entries are skipped, so the values 1, NULL and 4 sum to 5.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static int? Sum(IEnumerable<int?> arg)
		{
			ObjectQuery<int?> objectQuery = arg as ObjectQuery<int?>;
			if (arg is ObjectQuery<int?>)
				return ((IQueryable)objectQuery).Provider.Execute<int?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// SUM for long columns, returning long?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static long? Sum(IEnumerable<long> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-long SUM.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "SUM")]
		public static long? Sum(IEnumerable<long?> arg)
		{
			ObjectQuery<long?> objectQuery = arg as ObjectQuery<long?>;
			if (arg is ObjectQuery<long?>)
				return ((IQueryable)objectQuery).Provider.Execute<long?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// SUM for decimal columns, returning decimal?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static decimal? Sum(IEnumerable<decimal> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-decimal SUM.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static decimal? Sum(IEnumerable<decimal?> arg)
		{
			ObjectQuery<decimal?> objectQuery = arg as ObjectQuery<decimal?>;
			if (arg is ObjectQuery<decimal?>)
				return ((IQueryable)objectQuery).Provider.Execute<decimal?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}
		
		/// <summary>
		/// SUM for double columns, returning double?.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static double? Sum(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double SUM. It is the last of the SUM overloads; there are none for byte,
		/// short, DateTime, string or binary columns.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"SUM")]
		public static double? Sum(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant((object)arg)));
			throw MySqlAggregateFunctions.QueryOnlyException();
		}



		/// <summary>
		/// Sample standard deviation (STDDEV_SAMP), the square root of VAR_SAMP. Only double and
		/// double? overloads exist, so a query over another numeric column needs a conversion to
		/// double before it binds here.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "STDDEV_SAMP")]
		public static double? StddevSamp(IEnumerable<double> arg)
		{
			// var infers ObjectQuery<double?>, the same type the other overloads declare
			// explicitly.
			var objectQuery = arg as ObjectQuery<double?>;
			// The if/else form with an explicit else throw behaves the same as the fall-through
			// throw in the earlier aggregates.
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double form of STDDEV_SAMP. For the values 2 and 4, VAR_SAMP is 2, so the
		/// result is about 1.414.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "STDDEV_SAMP")]
		public static double? StddevSamp(IEnumerable<double?> arg)
		{
			// The constant below is built from arg without the object cast. As noted for the other
			// overloads, the built expression is the same either way.
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// Population standard deviation (STDDEV_POP), the square root of VAR_POP. For the values 2
		/// and 4, VAR_POP is 1, so the result is 1.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"STDDEV_POP")]
		public static double? StddevPop(IEnumerable<double> arg)
		{
			// The same var-inferred ObjectQuery<double?> as in the StddevSamp double overload.
			var objectQuery = arg as ObjectQuery<double?>;
			// The call below again uses the MethodBase method inherited by MethodInfo, which
			// returns this running StddevPop overload.
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo) MethodInfo.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double form of STDDEV_POP, with the same double? result.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "STDDEV_POP")]
		public static double? StddevPop(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// Sample variance (VAR_SAMP) divides the sum of squared deviations by n minus 1. For the
		/// values 2 and 4, the mean is 3, the squared deviations add up to 2, and the result is 2 /
		/// 1 = 2.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"VAR_SAMP")]
		public static double? VarSamp(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double form of VAR_SAMP. NULL entries are left out of both the sum and the
		/// count n.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"VAR_SAMP")]
		public static double? VarSamp(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// Population variance (VAR_POP) divides by n instead of n minus 1. For the same values 2
		/// and 4, the result is 2 / 2 = 1.
		/// </summary>
		[EdmFunction("Devart.Data.MySql", "VAR_POP")]
		public static double? VarPop(IEnumerable<double> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// The nullable-double form of VAR_POP, the last aggregate overload before the shared
		/// exception helper.
		/// </summary>
		[EdmFunction("Devart.Data.MySql" ,"VAR_POP")]
		public static double? VarPop(IEnumerable<double?> arg)
		{
			ObjectQuery<double?> objectQuery = arg as ObjectQuery<double?>;
			if (arg is ObjectQuery<double?>)
				return ((IQueryable)objectQuery).Provider.Execute<double?>(Expression.Call((MethodInfo)MethodBase.GetCurrentMethod(), Expression.Constant(arg)));
			else
				throw QueryOnlyException();
		}

		/// <summary>
		/// Builds the exception but does not throw it. Each caller writes throw
		/// QueryOnlyException(), so the throw stays inside that method and the compiler knows every
		/// path ends without needing a return. A new instance per call gives each exception a stack
		/// trace from the aggregate that threw it.
		/// </summary>
		private static NotSupportedException QueryOnlyException()
		{
			// Every aggregate uses the same message, so the text does not say which function was
			// called directly.
			return new NotSupportedException("This function can only be invoked from LINQ to Entities.");
		}
	}
}
