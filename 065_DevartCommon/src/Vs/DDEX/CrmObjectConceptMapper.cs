/*
 * Concrete mapper that answers the three native-type lookups through DataTypeUtil. The framework
 * type takes two steps: native name to provider data type, then provider data type to CLR type.
 */
#region Using

using System;
using System.Data;
using Devart.Connectivity;

#endregion
namespace Devart.Common.Vs.DDEX
{
	// Maps common native data type to ADO.NET types.
	public class CrmObjectConceptMapper : DbObjectConceptMapper
	{
		internal override int GetProviderTypeFromNativeType(string nativeType)
		{
			return (int)DataTypeUtil.GetDataType(nativeType);
		}

		internal override DbType GetDbTypeFromNativeType(string nativeType)
		{
			return DataTypeUtil.GetDbType(nativeType);
		}

		internal override Type GetFrameworkTypeFromNativeType(string nativeType)
		{
			return DataTypeUtil.GetClrType(DataTypeUtil.GetDataType(nativeType));
		}
	}
}
