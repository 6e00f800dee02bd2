using System.Runtime.CompilerServices;

// The NetTopologySuite plug-in builds on the provider's internal type mappings and engine classes.
[assembly: InternalsVisibleTo("Devart.Data.SQLite.EFCore.NetTopologySuite")]
