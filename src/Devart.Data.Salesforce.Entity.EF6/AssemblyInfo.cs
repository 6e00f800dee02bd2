// Own code: the EF v4 provider (060) uses 061's AliasRegistry and SalesforceStatementCommand, built here.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Entity.EF4")]
