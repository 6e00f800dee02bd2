// Own code: the bases of the user-defined SQLite functions of the internal SQLite classes (scalar functions,
// aggregates, collations), written from SQLiteFunction.Generic.cs, SQLiteCommonFunc.cs, NativeCallbackBinding
// and SQLiteConnection's registry (c() is the function's name, b() its argument count, -1 for collations).
using System;
using System.Collections.Generic;

namespace Devart.Data.SQLite
{
	internal abstract class FunctionBase : IDisposable
	{
		private readonly string name;
		private readonly int argumentCount;

		// Without a name the function is registered under its class name.
		protected FunctionBase(int argumentCount)
		{
			this.name = GetType().Name;
			this.argumentCount = argumentCount;
		}

		protected FunctionBase(string name, int argumentCount)
		{
			this.name = name;
			this.argumentCount = argumentCount;
		}

		internal string GetName()
		{
			return name;
		}

		internal int GetArgumentCount()
		{
			return argumentCount;
		}

		public virtual void Dispose()
		{
		}
	}

	internal abstract class SQLiteScalarFunctionBase : FunctionBase
	{
		protected SQLiteScalarFunctionBase(int argumentCount)
			: base(argumentCount)
		{
		}

		protected SQLiteScalarFunctionBase(string name, int argumentCount)
			: base(name, argumentCount)
		{
		}

		protected abstract object Invoke(object[] args, SQLiteConnection context);

		// Called through the served client with the arguments as .NET values.
		internal object Invoke(object[] args)
		{
			return Invoke(args, null);
		}

		// Called by SQLite for each row: reads the arguments, runs the function and sets its result; an
		// exception becomes the statement's error.
		internal void Invoke(SQLiteConnection connection, IntPtr context, int argumentCount, IntPtr arguments)
		{
			try
			{
				NativeMethods.SetResult(context, Invoke(NativeMethods.ReadArguments(argumentCount, arguments), connection));
			}
			catch (Exception e)
			{
				NativeMethods.SetError(context, e);
			}
		}
	}

	internal abstract class AggregateFunction2 : FunctionBase
	{
		// The state of each group being aggregated, keyed by SQLite's aggregate context of that group.
		private readonly Dictionary<IntPtr, object> states = new Dictionary<IntPtr, object>();

		protected AggregateFunction2(int argumentCount)
			: base(argumentCount)
		{
		}

		protected AggregateFunction2(string name, int argumentCount)
			: base(name, argumentCount)
		{
		}

		protected abstract void Step(object[] args, SQLiteConnection context, ref object state);

		protected abstract object GetResult(SQLiteConnection context, object state);

		// Called through the served client with the arguments as .NET values and the group's state.
		internal void Step(object[] args, ref object state)
		{
			Step(args, null, ref state);
		}

		internal object Final(object state)
		{
			return GetResult(null, state);
		}

		internal void Step(SQLiteConnection connection, IntPtr context, int argumentCount, IntPtr arguments)
		{
			IntPtr key = NativeMethods.sqlite3_aggregate_context(context, 1);
			object state;
			states.TryGetValue(key, out state);
			try
			{
				Step(NativeMethods.ReadArguments(argumentCount, arguments), connection, ref state);
				states[key] = state;
			}
			catch (Exception e)
			{
				NativeMethods.SetError(context, e);
			}
		}

		internal void Final(SQLiteConnection connection, IntPtr context)
		{
			IntPtr key = NativeMethods.sqlite3_aggregate_context(context, 1);
			object state;
			states.TryGetValue(key, out state);
			states.Remove(key);
			try
			{
				NativeMethods.SetResult(context, GetResult(connection, state));
			}
			catch (Exception e)
			{
				NativeMethods.SetError(context, e);
			}
		}
	}

	// A scalar function of one argument (the calendar functions of the Salesforce cache).
	internal abstract class SQLiteScalarFunction<T1, TResult> : SQLiteScalarFunctionBase
	{
		protected abstract TResult Evaluate(T1 arg1, SQLiteConnection context);

		public SQLiteScalarFunction()
			: base(1)
		{
		}

		public SQLiteScalarFunction(string name)
			: base(name, 1)
		{
		}

		protected sealed override object Invoke(object[] args, SQLiteConnection context)
		{
			return Evaluate(args[0] is DBNull ? default(T1) : (T1)args[0], context);
		}
	}
}
