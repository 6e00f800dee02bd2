using System;

namespace Devart.Data.SQLite
{
#if !(COMPACTFRAMEWORK)
   /// <summary>
   /// A generic scalar function class allowing two arguments.
   /// </summary>
   internal abstract class SQLiteScalarFunction<T1, T2, TResult> : SQLiteScalarFunctionBase
   {
    protected abstract TResult Evaluate(T1 arg1, T2 arg2, SQLiteConnection context);

    public SQLiteScalarFunction()
      : base(2)
    {
    }

    public SQLiteScalarFunction(String name)
      : base(name, 2)
    {
    }

    protected sealed override object Invoke(object[] args, SQLiteConnection context)
    {
      return this.Evaluate((T1)args[0], (T2)args[1], context);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing no arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(0)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 0)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate(context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing one argument.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(1)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 1)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing two arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(2)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 2)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing three arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(3)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 3)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing four arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, T4, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, T4 arg4, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(4)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 4)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing five arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, T4, T5, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(5)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 5)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing six arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, T4, T5, T6, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(6)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 6)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing seven arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, T4, T5, T6, T7, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(7)
    {
    }

    public SQLiteAggregateFunction(String name)
      : base(name, 7)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }

   /// <summary>
   /// A generic aggregate function class allowing eight arguments.
   /// </summary>
   internal abstract class SQLiteAggregateFunction<T1, T2, T3, T4, T5, T6, T7, T8, TResult> : AggregateFunction2
   {
    protected abstract void Accumulate(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6, T7 arg7, T8 arg8, SQLiteConnection context, ref TResult state);

    protected abstract TResult ComputeResult(SQLiteConnection context, TResult state);

    public SQLiteAggregateFunction()
      : base(8)
    {
    }
    public SQLiteAggregateFunction(String name)
      : base(name, 8)
    {
    }

    protected sealed override void Step(object[] args, SQLiteConnection context, ref object state)
    {
      TResult s;
      if (state == null)
        s = default(TResult);
      else
        s = (TResult)state;
      this.Accumulate((T1)args[0], (T2)args[1], (T3)args[2], (T4)args[3], (T5)args[4], (T6)args[5], (T7)args[6], (T8)args[7], context, ref s);
      state = s;
    }

    protected sealed override object GetResult(SQLiteConnection context, object state)
    {
      return this.ComputeResult(context, state == null ? default(TResult) : (TResult)state);
    }
  }
#endif

  /// <summary>
  /// Base class for collation functions.
  /// </summary>
  internal abstract class SQLiteCollation : FunctionBase
  {
    protected abstract int Compare(string s1, string s2, SQLiteConnection context);

    /// <summary>
    /// Initializes a new SQLiteCollation instance.
    /// </summary>
    public SQLiteCollation()
      : base(-1)
    {
    }

    /// <summary>
    /// Initializes a new SQLiteCollation instance.
    /// </summary>
    /// <param name="name">Default name of function</param>
    public SQLiteCollation(String name)
      : base(name, -1)
    {
    }

    internal int CompareUtf16(nint userData, int num1, nint buffer1, int num2, nint buffer2, SQLiteConnection context)
    {
      return Compare(SqliteValueFormatter.PtrToUnicodeString(buffer1, num1), SqliteValueFormatter.PtrToUnicodeString(buffer2, num2), context);
    }

    internal int CompareUtf8(nint userData, int num1, nint buffer1, int num2, nint buffer2, SQLiteConnection context)
    {
      return Compare(SqliteValueFormatter.PtrToUtf8String(buffer1, num1), SqliteValueFormatter.PtrToUtf8String(buffer2, num2), context);
    }
  }
}
