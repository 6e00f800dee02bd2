using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("1.0.0.0")]
// The database providers derive from the engine's internal members (DataProvider, DataSourceInfo, the SQL builders).
[assembly: InternalsVisibleTo("Devart.Data.SqlServer.Linq")]
