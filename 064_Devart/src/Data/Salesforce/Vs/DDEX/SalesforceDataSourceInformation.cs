/*
 * Registers fixed data-source properties when constructed for a connection. The values describe
 * identifier quoting, parameter naming and case handling, and which object kinds are reported as
 * supported.
 */
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace Devart.Data.Salesforce.Vs.DDEX
{
    class SalesforceDataSourceInformation : AdoDotNetDataSourceInformation
    {
        // Methods
        public SalesforceDataSourceInformation(DataConnection connection)
            : base(connection)
        {
            this.AddProperty("SupportsAnsi92Sql", true);
            this.AddProperty("SupportsQuotedIdentifierParts", false); 
            this.AddProperty("IdentifierOpenQuote", "\"");
            this.AddProperty("IdentifierCloseQuote", "\"");
            this.AddProperty("CatalogSupported", false);
            this.AddProperty("CatalogSupportedInDml", false);
            this.AddProperty("SchemaSupported", false);
            this.AddProperty("SchemaSupportedInDml", false);
            // Parameters are written with a colon prefix, such as :id. ParameterPrefixInName false
            // says the colon is not part of the stored parameter name.
            this.AddProperty("ParameterPrefix", ":");
            this.AddProperty("ParameterPrefixInName", false);
            // Identifiers are reported case-insensitive, whether quoted or not.
            this.AddProperty("IdentifierPartsCaseSensitive", false);
            this.AddProperty("QuotedIdentifierPartsCaseSensitive", false);
            this.AddProperty("QuotedIdentifierPartsStorageCase", false);
            this.AddProperty("IdentifierPartsStorageCase", false);
            this.AddProperty("ProcedureSupported", false);
            this.AddProperty("UserSupported", false);
            this.AddProperty("ViewSupported", false);
            this.AddProperty("TableSupported", false);
        }
    }
}
