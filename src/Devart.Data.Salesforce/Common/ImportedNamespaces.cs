// Own code: namespaces that 041's SQLite files import (SchemaColumnNames, SQLiteDataTable,
// SQLiteRowUpdatedEventArgs, SQLiteCommandBuilder, the SQLite data adapter) but take no type from; each holds
// one empty marker so the imports resolve.
namespace Devart.Data.SqlTypes
{
	internal static class SqlTypesNamespace
	{
	}
}

namespace Devart.Common.DataProvider
{
	internal static class DataProviderNamespace
	{
	}
}

namespace Devart.Data.SQLite.Design
{
	internal static class DesignNamespace
	{
	}
}
