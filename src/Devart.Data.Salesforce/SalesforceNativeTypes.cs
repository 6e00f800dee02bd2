// Own code: the native types and name quoting as the Server Explorer parts (064) ask for them, written from their
// callers over the provider's own mapping (NameQuoting): a native type name (a SalesforceType name) gives its
// DbType, a DbType its provider type (SalesforceType) and its .NET type.
using System;
using System.Data;

namespace Devart.Data.Salesforce
{
	public static class SalesforceNativeTypes
	{
		public static DbType GetDbType(string nativeType)
		{
			return NameQuoting.GetDbType(nativeType);
		}

		public static SalesforceType GetProviderType(DbType type)
		{
			return NameQuoting.ToSalesforceType(type);
		}

		public static Type GetFrameworkType(DbType type)
		{
			return Type.GetType(NameQuoting.GetTypeName(type));
		}

		// A name is quoted when it is not a plain name (letters, digits, underscores) or is a reserved word.
		public static bool RequiresQuoting(string name)
		{
			return NameQuoting.QuoteIfNeed(name) != name;
		}

		public static string QuoteIdentifier(string name)
		{
			return NameQuoting.QuoteIfNeed(name);
		}
	}
}
