/*
 * Resolves a contract for a type, and writes trace messages with a level, an exception and a
 * LevelFilter property.
 */
using System;
using System.Diagnostics;

namespace Newtonsoft.Json.Serialization
{
	internal interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}

	internal interface ITraceWriter
	{
		System.Diagnostics.TraceLevel LevelFilter
		{
			get;
		}

		void Write(System.Diagnostics.TraceLevel level, string message, Exception ex);
	}
}
