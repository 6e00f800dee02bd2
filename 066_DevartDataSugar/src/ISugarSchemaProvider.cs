/*
 * Declares what a Sugar schema provider must supply beyond metadata and disposal: creating a
 * PagedDataReader from command text, options and a result schema, plus name, query, column-count
 * and connection-string lookups.
 */
using System;
using Devart.Connectivity;
using Devart.Connectivity.Sql;

namespace Devart.Data.Sugar
{
  internal interface ISugarSchemaProvider : Devart.Data.IMetadataHolder, IDisposable, af, Devart.Connectivity.e
  {
    PagedDataReader CreateCommand(string commandText, Devart.Connectivity.SqlInfoTable options, Devart.Connectivity.ResultSchema context);

    string GetTableName(string objectName, string ownerName);

    string BuildQuery(string first, string second, string third);

    int GetColumnCount(string objectName, string ownerName);

    string GetConnectionString();
  }
}
