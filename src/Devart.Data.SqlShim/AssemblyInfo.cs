// Own code: the shared base assembly of the cloud providers lets them use its internal layer.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.QuickBooks")]
[assembly: InternalsVisibleTo("Devart.Data.Sugar")]
[assembly: InternalsVisibleTo("Devart.Data.QuickBooks.Design")]
[assembly: InternalsVisibleTo("Backend.Tests")]
