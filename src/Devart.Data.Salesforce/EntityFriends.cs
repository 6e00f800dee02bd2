// Own code: the Salesforce EF providers (060 as Devart.Data.Salesforce.Entity.EF4, 061, 062) build their statements from this assembly's internal SQL
// expression classes (Devart.Data.Expressions) and derive their command from SalesforceCommand.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EF6")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EFCore")]
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EF4")]
