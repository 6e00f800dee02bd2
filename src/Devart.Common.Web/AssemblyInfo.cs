using System.Runtime.CompilerServices;

// The provider assemblies override the database manager's internal schema look-ups.
[assembly: InternalsVisibleTo("Devart.Data.PostgreSql.Web")]
[assembly: InternalsVisibleTo("Devart.Data.MySql.Web")]
[assembly: InternalsVisibleTo("Devart.Data.SQLite.Web")]
// The tests join the extended providers to a database as WebSecurity.InitializeDatabaseConnection does, without a site's configuration.
[assembly: InternalsVisibleTo("Backend.Tests")]
