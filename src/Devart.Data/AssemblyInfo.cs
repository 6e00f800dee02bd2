using System.Runtime.CompilerServices;

// The providers derive from the shared internals (connection factory, options, tracing) of this assembly.
[assembly: InternalsVisibleTo("Devart.Data.PostgreSql")]
[assembly: InternalsVisibleTo("Devart.Data.MySql")]
[assembly: InternalsVisibleTo("Devart.Data.SQLite")]
// The design-time designers set the shared design-mode flag (Utils.DesignMode).
[assembly: InternalsVisibleTo("Devart.Data.MySql.Design")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Design")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce")]
