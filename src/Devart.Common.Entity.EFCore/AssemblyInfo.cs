// Own code: the cloud providers' EF Core assemblies build on the internal services of this base.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Sugar.EFCore")]
[assembly: InternalsVisibleTo("Backend.Tests")]
// The SQLite and PostgreSQL EF Core assemblies use its PrimitiveTypeKind (018).
[assembly: InternalsVisibleTo("Devart.Data.SQLite.Entity.EFCore")]
[assembly: InternalsVisibleTo("Devart.Data.SQLite.EFCore.NetTopologySuite")]
[assembly: InternalsVisibleTo("Devart.Data.PostgreSql.Entity.EFCore.NetTopologySuite")]
