using System;

namespace EntityDeveloper
{
	public static class SqlServerInfoUtils
	{
		// The vendor marks an Azure server (engine edition 5) by a revision of int.MaxValue.
		public static bool IsAzure(Version serverVersion)
		{
			return serverVersion != null && serverVersion.Revision == Int32.MaxValue;
		}

		// Loads a type of the SQL Server spatial and hierarchy types assembly; null when it is not
		// installed and throwOnError is false.
		public static Type GetTypeFromSqlServerType(string typeName, bool throwOnError)
		{
			foreach (string version in new[] { "14.0.0.0", "13.0.0.0", "12.0.0.0", "11.0.0.0", "10.0.0.0" })
			{
				Type type = Type.GetType(typeName + ", Microsoft.SqlServer.Types, Version=" + version + ", Culture=neutral, PublicKeyToken=89845dcd8080cc91", false);
				if (type != null)
					return type;
			}
			if (throwOnError)
				throw new TypeLoadException(String.Format("Type '{0}' is not available.", typeName));
			return null;
		}
	}
}
