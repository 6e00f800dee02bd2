/*
 * Turns parameter values into SOQL literal text using each parameter's DbType, for substitution
 * into a composed query.
 */
namespace Devart.Data.Salesforce
{
	using System;
	using System.Data;

	/// <summary>
	/// Helps to transform parameter values to SOQL.
	/// </summary>
	internal sealed class ParameterConverter
	{
		private object[] objectValues;
		private DbType[] valueTypes;

		internal ParameterConverter(ParameterInfo[] parameterInfo)
		{
			this.objectValues = new object[parameterInfo.Length];
			this.valueTypes = new DbType[parameterInfo.Length];
			this.Init(parameterInfo);
		}

		/// <summary>
		/// Null and DBNull become NULL, and a value count that differs from the parameter count
		/// throws. The same internal array is overwritten and returned on each call, so its
		/// contents are valid only until the next call.
		/// </summary>
		internal object[] ConvertValues(object[] paramValues)
		{
			if (this.objectValues.Length != paramValues.Length)
				throw new InvalidOperationException("Invalid array length.");

			for (int i = 0; i < paramValues.Length; ++i)
			{
				object value = paramValues[i];
				string str = null;
				if (IsNullValue(value))
					str = "NULL";
				else
					str = SchemaHelper.FormatValue(this.valueTypes[i], value);
				this.objectValues[i] = str;
			}
			return this.objectValues;
		}

		internal static bool IsNullValue(object value)
		{
			return value == null || value is DBNull;
		}

		private void Init(ParameterInfo[] parameterInfo)
		{
			for (int i = 0; i < parameterInfo.Length; ++i)
			{
				ParameterInfo pi = parameterInfo[i];
				this.valueTypes[i] = pi.Type;
			}
		}

	}
}
