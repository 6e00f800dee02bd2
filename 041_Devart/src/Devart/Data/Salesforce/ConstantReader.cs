/*
 * Returns one fixed value for every record and ignores the record, wherever an element reader is
 * expected.
 */
using Devart.Data.Internal.PartnerService;
using System;
using System.Runtime.CompilerServices;

namespace Devart.Data.Salesforce
{
	internal sealed class ConstantReader : ElementReader
	{
		private object value;

		private bool isNull;

		internal ConstantReader(object value)
			: base(-1)
		{
			this.value = value;
			// Both null and DBNull count as nil, decided once at construction.
			isNull = (value == null || value is DBNull);
		}

		internal sealed override bool IsNil(sObject record)
		{
			return isNull;
		}

		internal sealed override object GetText(sObject record)
		{
			return value;
		}
	}
}
