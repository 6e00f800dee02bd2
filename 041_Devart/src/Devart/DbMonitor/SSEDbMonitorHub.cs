/*
 * Declares monitor event kinds and log levels, plus a sink and a reader whose byte, int and string
 * methods mirror each other.
 */
using System.Runtime.CompilerServices;

namespace Devart.DbMonitor
{
	internal enum EventKind : int
	{
		Connect = 0,
		Disconnect = 1,
		Query = 2,
		Fetch = 3,
		Commit = 4,
		Rollback = 5,
	}
	internal interface IMessageSink
	{
		void Write(byte value);
		void Write(int value);
		void Write(string value);
	}
	internal enum LogLevel : int
	{
		Trace = 1,
		Debug = 2,
		Info = 4,
		Warning = 5,
		Error = 6,
	}
	internal interface IValueReader
	{
		byte ReadByte();
		int ReadInt32();
		string ReadString();
	}
}
