// Own code: user functions, collations, the progress handler and backups of NativeDatabase, bound through the
// served SQLite client (its SQLiteFunction and BackupDatabase), written from SQLiteConnection's callers.
using System;
using System.Runtime.InteropServices;
using SDS = System.Data.SQLite;

namespace Devart.Data.SQLite
{
	internal sealed partial class NativeDatabase
	{
		private ProgressHandler progressHandler;

		// Binds a scalar function (scalar given) or an aggregate (step and final given) under its name and
		// argument count; with none of them, the function is unbound. The callbacks belong to the
		// connection's NativeCallbackBinding, whose function is called with .NET values.
		public void BindFunction(string name, int argumentCount, NativeScalarCallback scalar, NativeScalarCallback step, NativeFinalCallback final)
		{
			if (scalar == null && step == null)
			{
				connection.UnbindFunction(new SDS.SQLiteFunctionAttribute(name, argumentCount, SDS.FunctionType.Scalar));
				connection.UnbindFunction(new SDS.SQLiteFunctionAttribute(name, argumentCount, SDS.FunctionType.Aggregate));
				return;
			}
			FunctionBase function = ((NativeCallbackBinding)(scalar ?? step).Target).Handle;
			SDS.FunctionType type = scalar != null ? SDS.FunctionType.Scalar : SDS.FunctionType.Aggregate;
			connection.BindFunction(new SDS.SQLiteFunctionAttribute(name, argumentCount, type), new BoundFunction(function, null));
		}

		// Binds a collation (its UTF-16 compare callback is called with the two strings), or unbinds it.
		public void BindCollation(string name, NativeDestroyCallback compareUtf8, NativeDestroyCallback compareUtf16)
		{
			SDS.SQLiteFunctionAttribute attribute = new SDS.SQLiteFunctionAttribute(name, -1, SDS.FunctionType.Collation);
			if (compareUtf16 == null)
			{
				connection.UnbindFunction(attribute);
				return;
			}
			connection.BindFunction(attribute, new BoundFunction(null, compareUtf16));
		}

		// The progress handler, called about every instructions virtual machine instructions; false stops the
		// statement.
		public void SetProgressHandler(ProgressHandler handler, int instructions)
		{
			if (progressHandler == null && handler != null)
				connection.Progress += OnProgress;
			else if (progressHandler != null && handler == null)
				connection.Progress -= OnProgress;
			progressHandler = handler;
			connection.ProgressOps = handler == null ? 0 : instructions;
		}

		private void OnProgress(object sender, SDS.ProgressEventArgs e)
		{
			ProgressHandler handler = progressHandler;
			if (handler != null && !handler())
				e.ReturnCode = SDS.SQLiteProgressReturnCode.Interrupt;
		}

		// Interrupts the statement running on the database.
		public void Interrupt()
		{
			connection.Cancel();
		}

		// The served client has no encryption: a key can't be applied to an attached database.
		public void SetAttachedDatabaseKey(string databaseName)
		{
			throw new NotSupportedException("Encryption is not supported by the SQLite library in use.");
		}

		// Starts a backup of sourceName into destinationName of the destination connection.
		public BackupHandle StartBackup(SQLiteConnection destination, string destinationName, string sourceName)
		{
			return new BackupHandle(connection, destination.GetNativeConnection().GetStore().Connection, destinationName, sourceName);
		}

		// Copies pages pages (-1: all) of the backup; the SQLite result code: 101 (done), 5 or 6 (busy or locked).
		public int StepBackup(BackupHandle backup, int pages)
		{
			try
			{
				backup.Source.BackupDatabase(backup.Destination, backup.DestinationName, backup.SourceName, pages, null, 0);
				return 101;
			}
			catch (SDS.SQLiteException e)
			{
				int code = e.ErrorCode & 0xFF;
				if (code == 5 || code == 6)
					return code;
				throw;
			}
		}

		// A function of the internal SQLite classes as a function of the served client.
		private sealed class BoundFunction : SDS.SQLiteFunction
		{
			private readonly FunctionBase function;
			private readonly NativeDestroyCallback compare;

			public BoundFunction(FunctionBase function, NativeDestroyCallback compare)
			{
				this.function = function;
				this.compare = compare;
			}

			public override object Invoke(object[] args)
			{
				return ((SQLiteScalarFunctionBase)function).Invoke(args);
			}

			public override void Step(object[] args, int stepNumber, ref object contextData)
			{
				((AggregateFunction2)function).Step(args, ref contextData);
			}

			public override object Final(object contextData)
			{
				return ((AggregateFunction2)function).Final(contextData);
			}

			public override int Compare(string param1, string param2)
			{
				IntPtr first = Marshal.StringToHGlobalUni(param1);
				IntPtr second = Marshal.StringToHGlobalUni(param2);
				try
				{
					return compare(IntPtr.Zero, param1.Length * 2, first, param2.Length * 2, second);
				}
				finally
				{
					Marshal.FreeHGlobal(first);
					Marshal.FreeHGlobal(second);
				}
			}
		}
	}

	// A backup between two databases of the served client; b() releases it.
	internal sealed class BackupHandle
	{
		public BackupHandle(SDS.SQLiteConnection source, SDS.SQLiteConnection destination, string destinationName, string sourceName)
		{
			Source = source;
			Destination = destination;
			DestinationName = destinationName;
			SourceName = sourceName;
		}

		public SDS.SQLiteConnection Source { get; private set; }
		public SDS.SQLiteConnection Destination { get; private set; }
		public string DestinationName { get; private set; }
		public string SourceName { get; private set; }

		public void Release()
		{
			Source = null;
			Destination = null;
		}
	}
}
