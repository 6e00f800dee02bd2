using System.Runtime.CompilerServices;

// The Salesforce Server Explorer parts (064) derive from 065's internal DDEX bases.
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Vs")]
