/*
 * Turns Entity Framework command trees into executable commands. CreateDbCommandDefinition checks
 * the manifest, and CreateCommand translates the tree into a SqlExpression plus a parameter list.
 * GetSalesforceType maps each parameter's primitive type. The result is a
 * SalesforceStatementCommand carrying the expression and its generated text. The manifest token is
 * a fixed string, and a new manifest is built per request regardless of the version hint.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using Devart.Common.Entity;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce.Entity
{
  public sealed class SalesforceEntityProviderServices : DbProviderServices
  {
    public static readonly SalesforceEntityProviderServices Instance;

    static SalesforceEntityProviderServices()
    {
      Instance = new SalesforceEntityProviderServices();
    }

    protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
    {
      if (providerManifest == null)
        throw new ArgumentNullException("DbProviderManifest");
      // Only a SalesforceProviderManifest is accepted; any other manifest is rejected before
      // translation starts.
      if (!(providerManifest is SalesforceProviderManifest))
        throw new ArgumentException(string.Format("DbProviderManifest argument: Waiting for SalesforceEntityProviderManifest, but {0} found.", providerManifest.GetType().FullName));

      DbCommand command = CreateCommand((XmlProviderManifest)providerManifest, commandTree);
      return CreateCommandDefinition(command);
    }

    private DbCommand CreateCommand(XmlProviderManifest providerManifest, DbCommandTree commandTree)
    {
      SqlExpression statement = null;
      Dictionary<string, TypeUsage> parameters;
      // Query, delete, insert and update trees each have their own translator; any other tree
      // kind, such as a function tree, throws NotSupportedException.
      if (commandTree is DbQueryCommandTree)
        statement = CommandTreeTranslator.TranslateQuery((DbQueryCommandTree)commandTree, out parameters);
      else if (commandTree is DbDeleteCommandTree)
        statement = CommandTreeTranslator.TranslateDelete((DbDeleteCommandTree)commandTree, out parameters);
      else if (commandTree is DbInsertCommandTree)
        statement = CommandTreeTranslator.TranslateInsert((DbInsertCommandTree)commandTree, out parameters);
      else if (commandTree is DbUpdateCommandTree)
        statement = CommandTreeTranslator.TranslateUpdate((DbUpdateCommandTree)commandTree, out parameters);
      else
        throw new NotSupportedException(string.Format("Unsupported DbCommandTree type '{0}'.", commandTree.GetType()));

      SalesforceStatementCommand command = new SalesforceStatementCommand(statement);
      // Each parameter is added with a name and mapped type only; no value is set here.
      if (parameters != null && parameters.Count > 0)
      {
        foreach (KeyValuePair<string, TypeUsage> parameter in parameters)
          command.Parameters.Add(parameter.Key, GetSalesforceType(parameter.Value));
      }
      return command;
    }

    private static SalesforceType GetSalesforceType(TypeUsage typeUsage)
    {
      // The cast throws if the parameter's type is not primitive.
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
          // DateTime and DateTimeOffset share this branch: a type named "date" in any letter case
          // maps to Date, and any other name, such as "DateTime", maps to DateTime.
          if (string.Equals(typeUsage.EdmType.Name.ToUpperInvariant(), "DATE"))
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
        default:
          // Kinds without a case, such as Int64, Decimal or Guid, throw instead of being coerced.
          throw new NotSupportedException(string.Format("Unsupported primitive type '{0}'.", primitiveType.PrimitiveTypeKind));
      }
    }

    protected override string GetDbProviderManifestToken(DbConnection connection)
    {
      // The same token is returned for every connection; the connection is checked only for null.
      if (connection == null)
        throw new ArgumentNullException("connection");
      return "Salesforce";
    }

    protected override DbProviderManifest GetDbProviderManifest(string versionHint)
    {
      // Builds a new manifest on each call and ignores versionHint.
      return new SalesforceProviderManifest(SalesforceProvider.Instance);
    }
  }
}
