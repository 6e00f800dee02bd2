using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.Extensions.DependencyInjection;

namespace Devart.Data.SQLite.Entity
{
  // The options UseSQLite adds to a context.
  public class SQLiteOptionsExtension : RelationalOptionsExtension
  {
    private DbContextOptionsExtensionInfo info;

    public SQLiteOptionsExtension()
    {
    }

    public SQLiteOptionsExtension(SQLiteOptionsExtension copyFrom)
      : base(copyFrom)
    {
      // EF Core clones the extension on every With... call, so the flag must be copied here or it
      // is lost.
      UseSpatiaLite = copyFrom.UseSpatiaLite;
    }

    // Set by UseNetTopologySuite(): geometry values are SpatiaLite geometries.
    public bool UseSpatiaLite { get; set; }

    public override DbContextOptionsExtensionInfo Info
    {
      // Info is built once per instance; a clone starts without one and builds its own.
      get { return info ?? (info = new ExtensionInfo(this)); }
    }

    protected override RelationalOptionsExtension Clone()
    {
      return new SQLiteOptionsExtension(this);
    }

    // EF Core 3.1 also asks the provider for its logging definitions.
    public override void ApplyServices(IServiceCollection services)
    {
      // TryAdd keeps a registration already made for LoggingDefinitions.
      new EntityFrameworkRelationalServicesBuilder(services).TryAdd<Microsoft.EntityFrameworkCore.Diagnostics.LoggingDefinitions, SQLiteLoggingDefinitions>();
      services.AddSQLite();
    }

    private sealed class ExtensionInfo : RelationalExtensionInfo
    {
      public ExtensionInfo(IDbContextOptionsExtension extension)
        : base(extension)
      {
      }

      public override bool IsDatabaseProvider
      {
        get { return true; }
      }

      public override long GetServiceProviderHashCode()
      {
        // Every instance hashes to 0, so contexts using this provider share one internal service
        // provider whatever their UseSpatiaLite setting.
        return 0;
      }

      public override void PopulateDebugInfo(IDictionary<string, string> debugInfo)
      {
        debugInfo["SQLite"] = "1";
      }
    }
  }

  internal class SQLiteLoggingDefinitions : Microsoft.EntityFrameworkCore.Diagnostics.RelationalLoggingDefinitions
  {
  }

  // The singleton options of the provider: the storage of the database the context connects to.
  internal class SQLiteOptions : IEntityOptions
  {
    public ServerStorage Storage { get; private set; }

    public void Initialize(IDbContextOptions options)
    {
      // Only the first SQLiteOptionsExtension counts. With none, GetStorage receives null.
      Storage = GetStorage(options.Extensions.OfType<SQLiteOptionsExtension>().FirstOrDefault());
    }

    public void Validate(IDbContextOptions options)
    {
    }

    protected virtual ServerStorage GetStorage(RelationalOptionsExtension relationalOptionsExtension)
    {
      // A connection passed to the options must be a SQLiteEntityConnection wrapping a
      // SQLiteConnection, or the casts throw. Without one, a new connection is made from the
      // connection string, which is null when there is no extension.
      if (relationalOptionsExtension != null && relationalOptionsExtension.Connection != null)
        return SQLiteStorageFactory.Instance.CreateStorage((SQLiteConnection)((SQLiteEntityConnection)relationalOptionsExtension.Connection).InternalConnection);
      return SQLiteStorageFactory.Instance.CreateStorage(new SQLiteConnection(relationalOptionsExtension == null ? null : relationalOptionsExtension.ConnectionString));
    }
  }

  internal class SQLiteEntitySqlGeneratorHelper : RelationalSqlGenerationHelper
  {
    public SQLiteEntitySqlGeneratorHelper(RelationalSqlGenerationHelperDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  internal class SQLiteModelSource : ModelSource
  {
    public SQLiteModelSource(ModelSourceDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  internal class SQLiteModelValidator : RelationalModelValidator
  {
    public SQLiteModelValidator(ModelValidatorDependencies dependencies, RelationalModelValidatorDependencies relationalDependencies)
      : base(dependencies, relationalDependencies)
    {
    }
  }

  // SaveChanges runs one statement per command (EntitySingularModificationCommandBatch).
  internal class SQLiteModificationCommandBatchFactory : IModificationCommandBatchFactory
  {
    private readonly ModificationCommandBatchFactoryDependencies dependencies;

    public SQLiteModificationCommandBatchFactory(ModificationCommandBatchFactoryDependencies dependencies)
    {
      this.dependencies = dependencies;
    }

    public ModificationCommandBatch Create()
    {
      // Each modification command gets its own batch.
      return new EntitySingularModificationCommandBatch(dependencies);
    }
  }

  // Query SQL: the relational generator with SQLite's LIMIT/OFFSET paging.
  internal class SQLiteEntitySqlGeneratorFactory : IQuerySqlGeneratorFactory
  {
    private readonly QuerySqlGeneratorDependencies dependencies;
    private readonly IEntityOptions options;

    public SQLiteEntitySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies, IEntityOptions options)
    {
      this.dependencies = dependencies;
      this.options = options;
    }

    public QuerySqlGenerator Create()
    {
      // options.Storage must be a SQLiteStorage; the cast throws otherwise.
      return new SQLiteEntitySqlGenerator(dependencies, (SQLiteStorage)options.Storage);
    }
  }

  // The string members SQLite runs on its own functions, as 018's text-function table maps them.
  internal class SQLiteStringTranslator : IMethodCallTranslator, IMemberTranslator
  {
    private readonly ISqlExpressionFactory factory;

    public SQLiteStringTranslator(ISqlExpressionFactory factory)
    {
      this.factory = factory;
    }

    public SqlExpression Translate(SqlExpression instance, MethodInfo method, IReadOnlyList<SqlExpression> arguments)
    {
      // Static string methods have a null instance and are left to other translators. Returning
      // null lets EF Core try the next one.
      if (instance == null || method.DeclaringType != typeof(string))
        return null;
      // One mapping is inferred from the instance and the string arguments and applied to all of
      // them, so a column's mapping reaches the constants it is compared with. Non-string
      // arguments get their default mapping.
      RelationalTypeMapping mapping = Microsoft.EntityFrameworkCore.Query.ExpressionExtensions.InferTypeMapping(new[] { instance }.Concat(arguments.Where(a => a.Type == typeof(string))).ToArray());
      instance = factory.ApplyTypeMapping(instance, mapping);
      SqlExpression[] args = arguments.Select(a => a.Type == typeof(string) ? factory.ApplyTypeMapping(a, mapping) : factory.ApplyDefaultTypeMapping(a)).ToArray();
      // The key is the method name plus the argument count, for example "Substring/2". Overloads
      // taking a culture or char arguments have other keys and are not translated.
      switch (method.Name + "/" + args.Length)
      {
        case "StartsWith/1" when args[0].Type == typeof(string):
          // For example, s = "abcd" and p = "ab" gives substr("abcd", 1, 2) = "ab".
          return factory.Equal(Function("substr", mapping, instance, factory.Constant(1), Function("length", null, args[0])), args[0]);
        case "EndsWith/1" when args[0].Type == typeof(string):
          // For example, s = "abcd" and p = "cd" gives a start of 4 - 2 + 1 = 3, so substr yields
          // "cd".
          return factory.Equal(Function("substr", mapping, instance, factory.Add(factory.Subtract(Function("length", null, instance), Function("length", null, args[0])), factory.Constant(1))), args[0]);
        case "Contains/1":
          // instr gives a 1-based position, or 0 when the text is absent.
          return factory.GreaterThan(Function("instr", null, instance, args[0]), factory.Constant(0));
        case "IndexOf/1" when args[0].Type == typeof(string):
          // Subtracting 1 gives .NET's 0-based index, and 0 - 1 = -1 when the text is not found.
          return factory.Subtract(Function("instr", null, instance, args[0]), factory.Constant(1));
        case "Substring/1":
        case "Substring/2":
          // substr is 1-based, so the start index is moved by one and any length is passed
          // unchanged. Substring(1, 2) of "abcd" becomes substr("abcd", 2, 2) = "bc".
          return Function("substr", mapping, new[] { instance, factory.Add(args[0], factory.Constant(1)) }.Concat(args.Skip(1)).ToArray());
        case "Replace/2" when args[0].Type == typeof(string):
          return Function("replace", mapping, instance, args[0], args[1]);
        case "ToUpper/0": return Function("upper", mapping, instance);
        case "ToLower/0": return Function("lower", mapping, instance);
        case "Trim/0": return Function("trim", mapping, instance);
      }
      return null;
    }

    public SqlExpression Translate(SqlExpression instance, MemberInfo member, Type returnType)
    {
      return member.DeclaringType == typeof(string) && member.Name == "Length" ? Function("length", null, instance) : null;
    }

    private SqlExpression Function(string name, RelationalTypeMapping mapping, params SqlExpression[] arguments)
    {
      // A null mapping marks a numeric result (length, instr) typed as int. Otherwise the result
      // is a string carrying the mapping.
      return factory.Function(name, arguments, mapping == null ? typeof(int) : typeof(string), mapping);
    }
  }

  internal class SQLiteEntitySqlGenerator : QuerySqlGenerator
  {
    private readonly SQLiteEntityConstantGenerator constantGenerator;

    public SQLiteEntitySqlGenerator(QuerySqlGeneratorDependencies dependencies, SQLiteStorage storage)
      : base(dependencies)
    {
      constantGenerator = new SQLiteEntityConstantGenerator(storage);
    }

    // Constants are written by the provider's constant generator, by the kind of their type mapping.
    protected override Expression VisitSqlConstant(SqlConstantExpression sqlConstantExpression)
    {
      var mapping = sqlConstantExpression.TypeMapping as PrimitiveTypeMapping;
      // Constants whose mapping has a value converter, or is not primitive, go to the base
      // generator.
      if (mapping == null || mapping.Converter != null)
        return base.VisitSqlConstant(sqlConstantExpression);
      Sql.Append(constantGenerator.Visit(sqlConstantExpression.Value, mapping.PrimitiveTypeKind, mapping.DatabaseSpecificType));
      return sqlConstantExpression;
    }

    // Strings are joined with ||; + would add them as numbers.
    protected override string GenerateOperator(SqlBinaryExpression binaryExpression)
    {
      return binaryExpression.OperatorType == ExpressionType.Add && binaryExpression.Type == typeof(string) ? " || " : base.GenerateOperator(binaryExpression);
    }

    protected override void GenerateLimitOffset(SelectExpression selectExpression)
    {
      if (selectExpression.Limit == null && selectExpression.Offset == null)
        return;
      // SQLite accepts OFFSET only after LIMIT, and a negative LIMIT means no limit. So Skip(5)
      // alone becomes "LIMIT -1 OFFSET 5".
      Sql.AppendLine().Append("LIMIT ");
      if (selectExpression.Limit != null)
        Visit(selectExpression.Limit);
      else
        Sql.Append("-1");
      if (selectExpression.Offset != null)
      {
        Sql.Append(" OFFSET ");
        Visit(selectExpression.Offset);
      }
    }
  }

  // Creates, deletes and probes the database file of the connection.
  internal class SQLiteEntityScriptGenerator : EntityScriptGenerator
  {
    private readonly IRelationalConnection connection;
    private readonly IRawSqlCommandBuilder rawSqlCommandBuilder;

    public SQLiteEntityScriptGenerator(RelationalDatabaseCreatorDependencies dependencies, IRawSqlCommandBuilder rawSqlCommandBuilder)
      : base(dependencies)
    {
      connection = dependencies.Connection;
      this.rawSqlCommandBuilder = rawSqlCommandBuilder;
    }

    private string DataSource
    {
      // Read from the live connection string on every use.
      get { return new SQLiteConnectionStringBuilder(connection.DbConnection.ConnectionString).DataSource; }
    }

    private bool InMemory
    {
      // An empty data source or ":memory:" is an in-memory database: it always exists, and Delete
      // does nothing.
      get { return string.IsNullOrEmpty(DataSource) || DataSource == ":memory:"; }
    }

    public override bool Exists()
    {
      return InMemory || File.Exists(DataSource);
    }

    public override void Create()
    {
      // No SQL is run; creating the database relies entirely on opening the connection.
      connection.Open();
      connection.Close();
    }

    public override void Delete()
    {
      if (InMemory)
        return;
      // The connection is closed first so that it does not hold the file.
      connection.Close();
      File.Delete(DataSource);
    }

    public override bool HasTables()
    {
      // Counts user tables only; SQLite's own tables are named with the sqlite_ prefix.
      object count = rawSqlCommandBuilder
        .Build("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'")
        .ExecuteScalar(new RelationalCommandParameterObject(connection, null, null, Dependencies.CurrentContext.Context, Dependencies.CommandLogger));
      return Convert.ToInt64(count) != 0;
    }
  }

  // The migrations history table, probed through sqlite_master.
  internal class SQLiteHistoryRepository : HistoryRepository
  {
    public SQLiteHistoryRepository(HistoryRepositoryDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override string ExistsSql
    {
      get
      {
        var stringTypeMapping = Dependencies.TypeMappingSource.GetMapping(typeof(string));
        // The table name is written through the string mapping, so quotes in it are escaped. The
        // history table's schema plays no part.
        return "SELECT COUNT(*) FROM \"sqlite_master\" WHERE \"name\" = " + stringTypeMapping.GenerateSqlLiteral(TableName) + " AND \"type\" = 'table';";
      }
    }

    protected override bool InterpretExistsResult(object value)
    {
      return Convert.ToInt64(value) != 0;
    }

    public override string GetCreateIfNotExistsScript()
    {
      string script = GetCreateScript();
      // The length of "CREATE TABLE" is 12, so "CREATE TABLE \"__EFMigrationsHistory\"" becomes
      // "CREATE TABLE IF NOT EXISTS \"__EFMigrationsHistory\"".
      return script.Insert(script.IndexOf("CREATE TABLE", StringComparison.Ordinal) + 12, " IF NOT EXISTS");
    }

    public override string GetBeginIfNotExistsScript(string migrationId)
    {
      // These three throw, so idempotent migration scripts cannot be generated for this provider.
      throw new NotSupportedException("SQLite scripts cannot test whether a migration has been applied.");
    }

    public override string GetBeginIfExistsScript(string migrationId)
    {
      throw new NotSupportedException("SQLite scripts cannot test whether a migration has been applied.");
    }

    public override string GetEndIfScript()
    {
      throw new NotSupportedException("SQLite scripts cannot test whether a migration has been applied.");
    }
  }
}
