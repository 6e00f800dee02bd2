// Own code: the Salesforce provider services of EF v4 (System.Data.Entity), what SalesforceProviderFactory hands out
// through IServiceProvider (type Devart.Data.Salesforce.Entity.SalesforceEntityProviderServices, field Instance).
// Command trees become the provider's SQL through 060's SqlCommandTranslator and the provider's SqlGenerator
// (SalesforceStatementCommand); the manifest is 060's SalesforceProviderServices. As the EF6 provider (061) does.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce.Entity
{
  public sealed class SalesforceEntityProviderServices : DbProviderServices
  {
    /// <summary>
    /// Found by reflection under this name, so the field must stay public, static and named
    /// Instance.
    /// </summary>
    public static readonly SalesforceEntityProviderServices Instance = new SalesforceEntityProviderServices();

    protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
    {
      SqlExpression statement;
      Dictionary<string, TypeUsage> parameters;
      // Only query, insert, update and delete trees are translated. Any other kind of tree throws
      // NotSupportedException.
      if (commandTree is DbQueryCommandTree)
        statement = SqlCommandTranslator.Translate((DbQueryCommandTree)commandTree, out parameters);
      else if (commandTree is DbInsertCommandTree)
        statement = SqlCommandTranslator.Translate((DbInsertCommandTree)commandTree, out parameters);
      else if (commandTree is DbUpdateCommandTree)
        statement = SqlCommandTranslator.Translate((DbUpdateCommandTree)commandTree, out parameters);
      else if (commandTree is DbDeleteCommandTree)
        statement = SqlCommandTranslator.Translate((DbDeleteCommandTree)commandTree, out parameters);
      else
        throw new NotSupportedException(string.Format("Unsupported DbCommandTree type '{0}'.", commandTree.GetType()));
      SalesforceStatementCommand command = new SalesforceStatementCommand(statement);
      // Each parameter the translator reports is added under its name with the mapped type.
      foreach (KeyValuePair<string, TypeUsage> parameter in parameters)
        command.Parameters.Add(parameter.Key, GetSalesforceType(parameter.Value));
      return CreateCommandDefinition(command);
    }

    private static SalesforceType GetSalesforceType(TypeUsage typeUsage)
    {
      // The parameter's type must be primitive; any other type throws InvalidCastException.
      PrimitiveType primitiveType = (PrimitiveType)typeUsage.EdmType;
      switch (primitiveType.PrimitiveTypeKind)
      {
        case PrimitiveTypeKind.Binary:
          return SalesforceType.Binary;
        case PrimitiveTypeKind.Boolean:
          return SalesforceType.Boolean;
        case PrimitiveTypeKind.Byte:
          return SalesforceType.Byte;
        case PrimitiveTypeKind.DateTime:
        case PrimitiveTypeKind.DateTimeOffset:
          // A store type named "date" sends a date, any other a date and time.
          if (string.Equals(typeUsage.EdmType.Name, "date", StringComparison.OrdinalIgnoreCase))
            return SalesforceType.Date;
          return SalesforceType.DateTime;
        case PrimitiveTypeKind.Time:
          return SalesforceType.Time;
        case PrimitiveTypeKind.Double:
          return SalesforceType.Double;
        case PrimitiveTypeKind.Int32:
          return SalesforceType.Int;
        case PrimitiveTypeKind.String:
          return SalesforceType.String;
        // Decimal, Int16, Int64, Single, Guid and any other kind not listed above throw
        // NotSupportedException.
        default:
          throw new NotSupportedException(string.Format("Unsupported primitive type '{0}'.", primitiveType.PrimitiveTypeKind));
      }
    }

    protected override string GetDbProviderManifestToken(DbConnection connection)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");
      // The token is the same for every connection; the connection is checked only for null.
      return "Salesforce";
    }

    protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
    {
      // A new manifest is built on each call, whatever the token.
      return new SalesforceProviderServices();
    }
  }
}
