using System.Runtime.CompilerServices;

// The providers' design-time assemblies override the internal factory members of DataSourceDesignerBase.
[assembly: InternalsVisibleTo("Devart.Data.MySql.Design")]
