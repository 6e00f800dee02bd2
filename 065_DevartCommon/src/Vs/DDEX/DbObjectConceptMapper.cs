/*
 * Base concept mapper for data objects. MapValuesToConcept checks that it got exactly one string,
 * a native type name, then dispatches on the concept name to one of three abstract lookups that
 * subclasses supply.
 */
#region Using

using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.VisualStudio.Data;
using Devart.Connectivity;

#endregion
namespace Devart.Common.Vs.DDEX
{
	// Maps native data types to ADO.NET types.
	public abstract class DbObjectConceptMapper : DataObjectConceptMapper
	{
		internal abstract int GetProviderTypeFromNativeType(string nativeType);
		internal abstract DbType GetDbTypeFromNativeType(string nativeType);
		internal abstract Type GetFrameworkTypeFromNativeType(string nativeType);

		public override object MapValuesToConcept(string typeName, string conceptName, object[] values)
		{
			if (typeName == null)
				throw new ArgumentNullException("typeName");
			if (conceptName == null)
				throw new ArgumentNullException("conceptName");
			// Null input, an empty array, two elements or a non-string value all fail here with
			// the same ArgumentException.
			if (values == null || values.Length != 1 || !(values[0] is string))
				throw new ArgumentException("The input values to this concept mapper are incorrect.", "values");

			// Concept names compare case-insensitively, so "providerdbtype" also selects the
			// DbType lookup. Any other name throws NotImplementedException.
			if (conceptName.Equals("ProviderDataType", StringComparison.OrdinalIgnoreCase))
				return GetProviderTypeFromNativeType(values[0] as string);
			if (conceptName.Equals("ProviderDbType", StringComparison.OrdinalIgnoreCase))
				return GetDbTypeFromNativeType(values[0] as string);
			if (conceptName.Equals("FrameworkDataType", StringComparison.OrdinalIgnoreCase))
				return GetFrameworkTypeFromNativeType(values[0] as string);
			throw new NotImplementedException();
		}
	}
}
