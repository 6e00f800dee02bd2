// Own code: the assemblies that build, read and rewrite SQL node trees.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Salesforce")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EF4")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EF6")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EFCore")]
[assembly: InternalsVisibleTo("Devart.Data.SqlShim")]
[assembly: InternalsVisibleTo("Devart.Data.QuickBooks")]
[assembly: InternalsVisibleTo("Devart.Data.Sugar")]
[assembly: InternalsVisibleTo("Devart.Data.QuickBooks.Design")]
[assembly: InternalsVisibleTo("Backend.Tests")]
