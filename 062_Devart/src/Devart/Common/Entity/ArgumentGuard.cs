/*
 * Static argument checks called at the provider's entry points; ReturnIfNotNull checks a value and
 * returns it so the check can sit inside an expression.
 */
using System;

namespace Devart.Common.Entity
{
    internal static class ArgumentGuard
    {
        public static void ThrowIfNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void ThrowIfNullOrWhiteSpace(string value, string parameterName)
        {
            // Empty and whitespace-only strings also raise ArgumentNullException here, not
            // ArgumentException.
            if (String.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentNullException(parameterName);
            }
        }

		public static void ThrowIfEmpty(string value, string parameterName)
		{
			// Null passes this check and only a zero-length string is rejected, so a caller that
			// must refuse null also needs ThrowIfNull.
			if (value != null && value.Length == 0)
			{
				throw new ArgumentException(parameterName);
			}
		}

		public static T ReturnIfNotNull<T>(T value, string parameterName)
        {
            ThrowIfNull(value, parameterName);

            return value;
        }
    }
}
