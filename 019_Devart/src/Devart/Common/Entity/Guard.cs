/*
 * Shared argument checks that throw standard .NET argument exceptions, named after the parameter
 * that is checked.
 */
namespace Devart.Common.Entity
{
	using System;

	static class Guard
	{
		public static void ThrowIfNull(object obj, string parameterName)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		/// <summary>
		/// Null, empty and whitespace-only strings all raise ArgumentNullException here, not
		/// ArgumentException.
		/// </summary>
		public static void ThrowIfNullOrWhiteSpace(string s, string parameterName)
		{
			if (string.IsNullOrWhiteSpace(s))
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		/// <summary>
		/// Null passes this check; only a zero-length string throws, and parameterName goes in as
		/// the exception message.
		/// </summary>
		public static void ThrowIfEmpty(string value, string parameterName)
		{
			if (value != null && value.Length == 0)
			{
				throw new ArgumentException(parameterName);
			}
		}

		/// <summary>
		/// Returns the value it was given, so a check and an assignment fit in one expression.
		/// </summary>
		public static T RequireNotNull<T>(T value, string parameterName)
		{
			ThrowIfNull(value, parameterName);

			return value;
		}
	}
}
