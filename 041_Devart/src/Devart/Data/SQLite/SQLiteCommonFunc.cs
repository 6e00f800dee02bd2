/*
 * Implements the sample and population variance and standard-deviation aggregates and a bitwise
 * AND scalar function, all built on NumericHelper. Each aggregate's Step skips null inputs and
 * appends every other input, converted to double, to an ArrayList kept in the by-ref state object.
 * GetResult turns that list into a double array and hands it to NumericHelper.Variance or
 * StandardDeviation, whose last flag selects the divisor n (population) or n-1 (sample).
 * NumericHelper also converts strings and boxed numbers to numeric types, reading '.' in strings
 * as the decimal point.
 */
using System;
using System.Collections;

namespace Devart.Data.SQLite
{
  /// <summary>
  /// Sample variance: squared deviations are divided by n-1. For inputs 2 and 4 the mean is 3, the
  /// squared deviations sum to 2, and the result is 2.
  /// </summary>
  internal class VarAggregate : AggregateFunction2
  {
    public VarAggregate()
      : base("Var", 1)
    {
    }

    /// <summary>
    /// The list is created only when the first non-null value arrives, so a group that holds only
    /// nulls leaves the state null.
    /// </summary>
    protected override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      if (NumericHelper.IsNull(args[0]))
        return;

      if (NumericHelper.IsNull(state))
        state = new ArrayList();

      ((ArrayList)state).Add(NumericHelper.ToDouble(args[0]));
    }

    /// <summary>
    /// A null state means no non-null value was seen, and the result is then DBNull rather than 0.
    /// </summary>
    protected override object GetResult(SQLiteConnection context, object state)
    {
      if (NumericHelper.IsNull(state))
        return DBNull.Value;
      else
        try
        {
          // Any failure while copying the list into a double array or computing the result also
          // becomes DBNull.
          return NumericHelper.Variance((double[])((ArrayList)state).ToArray(typeof(double)), false);
        }
        catch
        {
          return DBNull.Value;
        }
    }
  }

  /// <summary>
  /// Provides methods for common math calculatings that can be used in math functions.
  /// </summary>
  internal static class NumericHelper
  {
    /// <summary>
    /// The decimal separator that incoming numeric strings are expected to use; it is swapped for
    /// the current culture's separator before parsing.
    /// </summary>
    private const string NeutralCulture = ".";

    /// <summary>
    /// Strings go through separator correction and decimal.Parse, and any other value goes through
    /// Convert.ToDecimal. The three sibling converters follow the same pattern.
    /// </summary>
    public static decimal ToDecimal(object arg)
    {
      string strInValue = arg as string;

      if (strInValue != null)
      {
        strInValue = CorrectDecimalSeparators(strInValue);
        return decimal.Parse(strInValue);
      }
      return Convert.ToDecimal(arg);
    }

    public static double ToDouble(object arg)
    {
      string strInValue = arg as string;

      if (strInValue != null)
      {
        strInValue = CorrectDecimalSeparators(strInValue);
        return double.Parse(strInValue);
      }
      return Convert.ToDouble(arg);
    }

    public static int ToInt32(object arg)
    {
      return ToInt32Truncating(arg, false);
    }

    /// <summary>
    /// With truncate false, Convert.ToInt32 rounds the decimal to the nearest integer, with halves
    /// going to even, so 2.5 gives 2 and 3.5 gives 4. With truncate true, the fraction is dropped
    /// first, so 2.9 gives 2.
    /// </summary>
    public static int ToInt32Truncating(object arg, bool truncate)
    {
      string strInValue = arg as string;
      decimal val;
      if (strInValue != null)
      {
        strInValue = CorrectDecimalSeparators(strInValue);
        val = decimal.Parse(strInValue);
      }
      else
        val = Convert.ToDecimal(arg);

      if (truncate)
        val = decimal.Truncate(val);

      // Values outside the Int32 range make Convert.ToInt32 throw OverflowException.
      return Convert.ToInt32(val);

    }

    public static long ToInt64(object arg)
    {
      return ToInt64Truncating(arg, false);
    }

    public static long ToInt64Truncating(object arg, bool truncate)
    {
      string strInValue = arg as string;
      decimal val;
      if (strInValue != null)
      {
        strInValue = CorrectDecimalSeparators(strInValue);
        val = decimal.Parse(strInValue);
      }
      else
        val = Convert.ToDecimal(arg);

      if (truncate)
        val = decimal.Truncate(val);

      return Convert.ToInt64(val);
    }

    /// <summary>
    /// Two passes: GetAverage computes the mean, then the squared deviations from it are summed and
    /// divided by n or n-1. An empty array returns 0 before either divisor is used.
    /// </summary>
    public static double Variance(double[] variable, bool isPopulation)
    {
      double sum = 0;
      int len = variable.Length;
      int deno = isPopulation ? len : len - 1;
      if (variable.Length == 0)
        return 0;
      double avg = GetAverage(variable);

      for (int i = 0; i < len; i++)
        sum += Math.Pow((variable[i] - avg), 2);

      return (sum / deno);
    }

    public static double StandardDeviation(double[] variable, bool isPopulation)
    {
      return Math.Sqrt(Variance(variable, isPopulation));
    }

    /// <summary>
    /// Both a null reference and DBNull.Value count as null.
    /// </summary>
    public static bool IsNull(object arg)
    {
      if (arg != null)
        return Convert.IsDBNull(arg);

      return true;
    }

    /// <summary>
    /// Under a culture whose decimal separator is a comma, "1.5" becomes "1,5", so the
    /// culture-sensitive Parse calls read it as one and a half.
    /// </summary>
    private static string CorrectDecimalSeparators(string inStr)
    {
      string numSep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
      return inStr.Replace(NeutralCulture, numSep);
    }

    private static double GetAverage(double[] variable)
    {
      if (variable.Length == 0)
        return 0;

      int len = variable.Length;
      double sum = 0;

      for (int i = 0; i < len; i++)
        sum += variable[i];

      return (sum / len);
    }
  }

  /// <summary>
  /// Population variance divides by n: inputs 2 and 4 give 2 / 2 = 1.
  /// </summary>
  internal class VarPAggregate : AggregateFunction2
  {
    public VarPAggregate()
      : base("VarP", 1)
    {
    }

    protected override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      if (NumericHelper.IsNull(args[0]))
        return;

      if (NumericHelper.IsNull(state))
        state = new ArrayList();

      ((ArrayList)state).Add(NumericHelper.ToDouble(args[0]));
    }

    protected override object GetResult(SQLiteConnection context, object state)
    {
      if (NumericHelper.IsNull(state))
        return DBNull.Value;
      else
        try
        {
          return NumericHelper.Variance((double[])((ArrayList)state).ToArray(typeof(double)), true);
        }
        catch
        {
          return DBNull.Value;
        }
    }
  }

  /// <summary>
  /// Square root of the sample variance: inputs 2 and 4 give the square root of 2, about 1.414.
  /// </summary>
  internal class StDevAggregate : AggregateFunction2
  {
    public StDevAggregate()
      : base("StDev", 1)
    {
    }

    protected override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      if (NumericHelper.IsNull(args[0]))
        return;

      if (NumericHelper.IsNull(state))
        state = new ArrayList();

      ((ArrayList)state).Add(NumericHelper.ToDouble(args[0]));
    }

    protected override object GetResult(SQLiteConnection context, object state)
    {
      if (NumericHelper.IsNull(state))
        return DBNull.Value;
      else
        try
        {
          return NumericHelper.StandardDeviation((double[])((ArrayList)state).ToArray(typeof(double)), false);
        }
        catch
        {
          return DBNull.Value;
        }
    }
  }

  /// <summary>
  /// Square root of the population variance: inputs 2 and 4 give 1.
  /// </summary>
  internal class StDevPAggregate : AggregateFunction2
  {
    public StDevPAggregate()
      : base("StDevP", 1)
    {
    }

    protected override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      if (NumericHelper.IsNull(args[0]))
        return;

      if (NumericHelper.IsNull(state))
        state = new ArrayList();

      ((ArrayList)state).Add(NumericHelper.ToDouble(args[0]));
    }

    protected override object GetResult(SQLiteConnection context, object state)
    {
      if (NumericHelper.IsNull(state))
        return DBNull.Value;
      else
        try
        {
          return NumericHelper.StandardDeviation((double[])((ArrayList)state).ToArray(typeof(double)), true);
        }
        catch
        {
          return DBNull.Value;
        }
    }
  }
  
  /// <summary>
  /// Returns DBNull if either argument is null according to SQLiteValueHelper, or if either
  /// argument cannot be converted.
  /// </summary>
  internal class BitwiseAndFunction : SQLiteScalarFunction<object, object, object>
  {
    public BitwiseAndFunction()
      : base("BitWiseAnd")
    {
    }

    protected override object Evaluate(object arg1, object arg2, SQLiteConnection context)
    {
      if (SQLiteValueHelper.IsNull(arg1) || SQLiteValueHelper.IsNull(arg2))
        return DBNull.Value;
      try
      {
        int num1;
        int num2;
        // The 32-bit path, which returns a boxed int, is taken only when both values are boxed
        // Int16 or Int32. Every other combination, including strings and Int64, is ANDed as Int64
        // and returns a boxed long. For example, 12 and 10 give 8.
        if (((arg1.GetType() == typeof(Int16)) || (arg1.GetType() == typeof(Int32))) && ((arg2.GetType() == typeof(Int16)) || (arg2.GetType() == typeof(Int32))))
        {
          num1 = NumericHelper.ToInt32(arg1);
          num2 = NumericHelper.ToInt32(arg2);
          return (num1 & num2);
        }
        else
        {
          long l1 = NumericHelper.ToInt64(arg1);
          long l2 = NumericHelper.ToInt64(arg2);
          return (l1 & l2);
        }
      }
      catch
      {
        return DBNull.Value;
      }
    }
  }
}
