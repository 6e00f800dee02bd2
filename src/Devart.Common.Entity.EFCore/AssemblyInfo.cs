// Own code: the cloud providers' EF Core assemblies build on the internal services of this base.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Sugar.EFCore")]
[assembly: InternalsVisibleTo("Backend.Tests")]
