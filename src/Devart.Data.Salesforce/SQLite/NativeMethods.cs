// Own code: the calls into the machine's SQLite library (libsqlite3) that the internal SQLite classes make,
// written from their callers.
using System;
using System.Runtime.InteropServices;

namespace Devart.Data.SQLite
{
	internal static class NativeMethods
	{
		private const string Library = "sqlite3";

		// Loads the engine the internal connections run on (the served client's) once, so a missing one shows when
		// the first connection is made. The machine's libsqlite3 is not loaded for it: Mono loads a native library
		// into the process' global scope, where its sqlite3_* entries would take the place of those of another SQLite
		// build loaded later (the EF Core client's e_sqlite3), which then fails.
		internal static void LoadEngine()
		{
			GC.KeepAlive(System.Data.SQLite.SQLiteConnection.SQLiteVersion);
		}

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int sqlite3_enable_shared_cache(int enable);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int sqlite3_value_type(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern long sqlite3_value_int64(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern double sqlite3_value_double(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr sqlite3_value_text16(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int sqlite3_value_bytes16(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr sqlite3_value_blob(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int sqlite3_value_bytes(IntPtr value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void sqlite3_result_null(IntPtr context);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void sqlite3_result_int64(IntPtr context, long value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void sqlite3_result_double(IntPtr context, double value);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern void sqlite3_result_text16(IntPtr context, string value, int bytes, IntPtr destructor);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void sqlite3_result_blob(IntPtr context, byte[] value, int bytes, IntPtr destructor);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		internal static extern void sqlite3_result_error16(IntPtr context, string message, int bytes);

		[DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr sqlite3_aggregate_context(IntPtr context, int bytes);

		// SQLITE_TRANSIENT: SQLite copies the value before the call returns.
		internal static readonly IntPtr Transient = new IntPtr(-1);

		// The arguments of a function call as .NET values (integer, real, text, blob or DBNull).
		internal static object[] ReadArguments(int count, IntPtr arguments)
		{
			object[] values = new object[count];
			for (int i = 0; i < count; i++)
			{
				IntPtr value = Marshal.ReadIntPtr(arguments, i * IntPtr.Size);
				switch (sqlite3_value_type(value))
				{
					case 1:
						values[i] = sqlite3_value_int64(value);
						break;
					case 2:
						values[i] = sqlite3_value_double(value);
						break;
					case 3:
						values[i] = Marshal.PtrToStringUni(sqlite3_value_text16(value), sqlite3_value_bytes16(value) / 2);
						break;
					case 4:
						byte[] bytes = new byte[sqlite3_value_bytes(value)];
						if (bytes.Length > 0)
							Marshal.Copy(sqlite3_value_blob(value), bytes, 0, bytes.Length);
						values[i] = bytes;
						break;
					default:
						values[i] = DBNull.Value;
						break;
				}
			}
			return values;
		}

		// Hands a .NET result back to SQLite in the closest storage class.
		internal static void SetResult(IntPtr context, object result)
		{
			if (result == null || result is DBNull)
				sqlite3_result_null(context);
			else if (result is bool)
				sqlite3_result_int64(context, (bool)result ? 1 : 0);
			else if (result is byte || result is sbyte || result is short || result is ushort || result is int || result is uint || result is long)
				sqlite3_result_int64(context, Convert.ToInt64(result));
			else if (result is float || result is double || result is decimal || result is ulong)
				sqlite3_result_double(context, Convert.ToDouble(result));
			else if (result is byte[])
				sqlite3_result_blob(context, (byte[])result, ((byte[])result).Length, Transient);
			else if (result is DateTime)
			{
				string text = ((DateTime)result).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture);
				sqlite3_result_text16(context, text, text.Length * 2, Transient);
			}
			else
			{
				string text = Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture);
				sqlite3_result_text16(context, text, text.Length * 2, Transient);
			}
		}

		internal static void SetError(IntPtr context, Exception error)
		{
			sqlite3_result_error16(context, error.Message, error.Message.Length * 2);
		}
	}
}
