// Own code: the EF Core services AddSalesforce registers and no part holds, on EF Core 3.1's relational bases.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.ValueGeneration;

namespace Devart.Common.Entity
{
  // The guard the metadata extensions call: the argument itself, or an ArgumentNullException naming it.
  internal static class ArgumentCheck
  {
    public static T NotNull<T>(T value, string parameterName) where T : class
    {
      ArgumentGuard.ThrowIfNull(value, parameterName);
      return value;
    }
  }

  internal static class ProviderFlagsExtensions
  {
    // The design tools write the provider's name without its version into what they generate.
    public static bool UseDefaultVersionString(this ProviderFlags flags)
    {
      ToolKind tool = ToolDetector.GetCurrent();
      return tool == ToolKind.VisualStudio || tool == ToolKind.EdmGen;
    }
  }

  // The context's connection: a Salesforce connection adapter over the options' connection string or connection.
  internal class EntityRelationalConnection : RelationalConnection
  {
    public EntityRelationalConnection(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override DbConnection CreateDbConnection()
    {
      return new Devart.Data.Salesforce.Entity.SalesforceConnectionAdapter(ConnectionString);
    }
  }
}

namespace Devart.Data.Salesforce.Entity
{
  using Devart.Data.Salesforce.Entity.Design;

  internal class SalesforceMemberTranslatorProvider : RelationalMemberTranslatorProvider
  {
    public SalesforceMemberTranslatorProvider(RelationalMemberTranslatorProviderDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  internal class SalesforceMethodCallTranslatorProvider : RelationalMethodCallTranslatorProvider
  {
    public SalesforceMethodCallTranslatorProvider(RelationalMethodCallTranslatorProviderDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  internal class SalesforceValueGeneratorSelector : RelationalValueGeneratorSelector
  {
    public SalesforceValueGeneratorSelector(ValueGeneratorSelectorDependencies dependencies)
      : base(dependencies)
    {
    }

    // A record's Id (a string generated on add) is given by the server: until INSERT ... RETURNING brings it back,
    // the entity holds a temporary value, which is never sent.
    public override Microsoft.EntityFrameworkCore.ValueGeneration.ValueGenerator Create(Microsoft.EntityFrameworkCore.Metadata.IProperty property, Microsoft.EntityFrameworkCore.Metadata.IEntityType entityType)
    {
      return property.ClrType == typeof(string) ? new TemporaryIdGenerator() : base.Create(property, entityType);
    }

    private sealed class TemporaryIdGenerator : Microsoft.EntityFrameworkCore.ValueGeneration.ValueGenerator<string>
    {
      public override bool GeneratesTemporaryValues { get { return true; } }

      public override string Next(Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry entry)
      {
        return System.Guid.NewGuid().ToString();
      }
    }
  }

  internal class SalesforceValueGeneratorCache : ValueGeneratorCache
  {
    public SalesforceValueGeneratorCache(ValueGeneratorCacheDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  // The provider's SQL names its parameters with a colon and writes identifiers as they are, as its EF6 SQL does.
  internal class SalesforceSqlGenerationHelper : RelationalSqlGenerationHelper
  {
    public SalesforceSqlGenerationHelper(RelationalSqlGenerationHelperDependencies dependencies)
      : base(dependencies)
    {
    }

    public override string StatementTerminator
    {
      get { return string.Empty; }
    }

    public override string GenerateParameterName(string name)
    {
      return ":" + name;
    }

    public override void GenerateParameterName(StringBuilder builder, string name)
    {
      builder.Append(':').Append(name);
    }

    public override string DelimitIdentifier(string identifier)
    {
      return identifier;
    }

    public override void DelimitIdentifier(StringBuilder builder, string identifier)
    {
      builder.Append(identifier);
    }
  }

  internal class SalesforceMigrationsAnnotationProvider : MigrationsAnnotationProvider
  {
    public SalesforceMigrationsAnnotationProvider(MigrationsAnnotationProviderDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  // One command per batch: the store runs one statement per request.
  internal class SalesforceModificationCommandBatchFactory : IModificationCommandBatchFactory
  {
    private readonly ModificationCommandBatchFactoryDependencies dependencies;

    public SalesforceModificationCommandBatchFactory(ModificationCommandBatchFactoryDependencies dependencies)
    {
      this.dependencies = dependencies;
    }

    public ModificationCommandBatch Create()
    {
      return new SingularCommandBatch(dependencies);
    }
  }

  // A Salesforce organization is neither created nor dropped from here; it exists when a connection opens.
  internal class SalesforceDatabaseCreator : RelationalDatabaseCreator
  {
    private readonly IRelationalConnection connection;

    public SalesforceDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies)
      : base(dependencies)
    {
      connection = dependencies.Connection;
    }

    public override bool Exists()
    {
      try
      {
        connection.Open();
        connection.Close();
        return true;
      }
      catch (DbException)
      {
        return false;
      }
    }

    public override bool HasTables()
    {
      return true;
    }

    public override void Create()
    {
      throw new NotSupportedException("A Salesforce database can't be created.");
    }

    public override void Delete()
    {
      throw new NotSupportedException("A Salesforce database can't be deleted.");
    }
  }

  // The migrations history: Salesforce has no DDL, so no history table is made here.
  internal class SalesforceHistoryRepository : HistoryRepository
  {
    public SalesforceHistoryRepository(HistoryRepositoryDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override string ExistsSql
    {
      get { throw new NotSupportedException("Salesforce keeps no migrations history table."); }
    }

    protected override bool InterpretExistsResult(object value)
    {
      return Convert.ToInt64(value) != 0;
    }

    public override string GetCreateIfNotExistsScript()
    {
      throw new NotSupportedException("Salesforce keeps no migrations history table.");
    }

    public override string GetBeginIfNotExistsScript(string migrationId)
    {
      throw new NotSupportedException("Salesforce runs no scripts.");
    }

    public override string GetBeginIfExistsScript(string migrationId)
    {
      throw new NotSupportedException("Salesforce runs no scripts.");
    }

    public override string GetEndIfScript()
    {
      throw new NotSupportedException("Salesforce runs no scripts.");
    }
  }

  internal class SalesforceQuerySqlGeneratorFactory : IQuerySqlGeneratorFactory
  {
    private readonly QuerySqlGeneratorDependencies dependencies;

    public SalesforceQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies)
    {
      this.dependencies = dependencies;
    }

    public QuerySqlGenerator Create()
    {
      return new SalesforceQuerySqlGenerator(dependencies);
    }
  }

  // The provider's SELECT: FROM a table without an alias, so its columns unqualified; LIMIT and OFFSET after the
  // ORDER BY.
  internal class SalesforceQuerySqlGenerator : QuerySqlGenerator
  {
    public SalesforceQuerySqlGenerator(QuerySqlGeneratorDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override System.Linq.Expressions.Expression VisitTable(TableExpression tableExpression)
    {
      Sql.Append(Dependencies.SqlGenerationHelper.DelimitIdentifier(tableExpression.Name, tableExpression.Schema));
      return tableExpression;
    }

    protected override System.Linq.Expressions.Expression VisitColumn(ColumnExpression columnExpression)
    {
      Sql.Append(Dependencies.SqlGenerationHelper.DelimitIdentifier(columnExpression.Name));
      return columnExpression;
    }

    // Strings are joined with || in brackets (a computed column of the select list stands in them); the
    // provider's SQL has no CAST, and || takes the text of a value of another type.
    protected override System.Linq.Expressions.Expression VisitSqlBinary(SqlBinaryExpression sqlBinaryExpression)
    {
      if (sqlBinaryExpression.OperatorType != System.Linq.Expressions.ExpressionType.Add || sqlBinaryExpression.Type != typeof(string))
        return base.VisitSqlBinary(sqlBinaryExpression);
      Sql.Append("(");
      Visit(WithoutConvert(sqlBinaryExpression.Left));
      Sql.Append(" || ");
      Visit(WithoutConvert(sqlBinaryExpression.Right));
      Sql.Append(")");
      return sqlBinaryExpression;
    }

    private static SqlExpression WithoutConvert(SqlExpression operand)
    {
      var convert = operand as SqlUnaryExpression;
      return convert != null && convert.OperatorType == System.Linq.Expressions.ExpressionType.Convert ? convert.Operand : operand;
    }

    protected override void GenerateLimitOffset(SelectExpression selectExpression)
    {
      // The provider's SQL has no OFFSET without a LIMIT; LIMIT -1 reads all rows.
      if (selectExpression.Limit != null || selectExpression.Offset != null)
      {
        Sql.AppendLine().Append("LIMIT ");
        if (selectExpression.Limit != null)
          Visit(selectExpression.Limit);
        else
          Sql.Append("-1");
      }
      if (selectExpression.Offset != null)
      {
        Sql.AppendLine().Append("OFFSET ");
        Visit(selectExpression.Offset);
      }
    }
  }

  // Reads the scaffolding queries' columns by name.
  internal static class SalesforceDataReaderExtensions
  {
    public static string GetString(this SalesforceDataReader reader, string name)
    {
      return reader.GetString(reader.GetOrdinal(name));
    }

    public static int GetInt32(this SalesforceDataReader reader, string name)
    {
      return Convert.ToInt32(reader.GetValue(reader.GetOrdinal(name)));
    }

    public static bool GetBoolean(this SalesforceDataReader reader, string name)
    {
      return Convert.ToBoolean(reader.GetValue(reader.GetOrdinal(name)));
    }

    public static bool IsDBNull(this SalesforceDataReader reader, string name)
    {
      return reader.IsDBNull(reader.GetOrdinal(name));
    }
  }
}
