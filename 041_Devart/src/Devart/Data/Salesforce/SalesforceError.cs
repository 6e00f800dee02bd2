/*
 * Holds one error's numeric code, message and affected field names. Callers can only read them,
 * and the object round-trips through runtime serialization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Devart.Data.Salesforce
{
	[Serializable]
	public class SalesforceError : ISerializable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int code;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string message;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string[] fields;

		public int Code
		{
			get
			{
				return code;
			}
			private set
			{
				code = value;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			private set
			{
				message = value;
			}
		}

		public string[] Fields
		{
			get
			{
				return fields;
			}
			private set
			{
				fields = value;
			}
		}

		internal SalesforceError(int code, string message, string[] fields)
		{
			Code = code;
			Message = message;
			Fields = fields;
		}

		/// <summary>
		/// This is the deserialization constructor. It reads the same three keys that GetObjectData
		/// writes, so renaming a key on one side breaks restoring saved instances.
		/// </summary>
		internal SalesforceError(SerializationInfo info, StreamingContext context)
		{
			Code = info.GetInt32("code");
			Message = info.GetString("message");
			Fields = (string[])info.GetValue("fields", typeof(string[]));
		}

		public override string ToString()
		{
			// The string form is only the message; the code and fields are left out.
			return Message;
		}

		/// <summary>
		/// The explicit implementation keeps GetObjectData off the public surface, while formatters
		/// still find it through the interface.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("code", (object)Code, typeof(int));
			info.AddValue("message", (object)Message, typeof(string));
			info.AddValue("fields", (object)Fields, typeof(string[]));
		}
	}
}
