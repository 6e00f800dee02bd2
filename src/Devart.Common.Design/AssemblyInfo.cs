using System.Runtime.CompilerServices;

// The providers' design-time assemblies override the internal factory members of DataSourceDesignerBase.
[assembly: InternalsVisibleTo("Devart.Data.MySql.Design")]
// The QuickBooks design time signs in through the OAuth helpers of 065 and reads the hidden licence texts.
[assembly: InternalsVisibleTo("Devart.Data.QuickBooks.Design")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Design")]
