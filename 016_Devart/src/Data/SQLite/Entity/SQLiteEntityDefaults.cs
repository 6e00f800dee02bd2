/*
 * Holds the SQLite entity provider feature flags and a schema generator that inspects and deletes
 * database objects. SQLiteDatabaseCleaner plugs SQLite pieces into the shared generator: these
 * settings, the DDL factory, the migration SQL generator, name quoting and the data table type.
 * Deletion reads every table name from sqlite_master, skips sqlite_sequence and queues a DROP
 * TABLE for each name. Emptiness is checked with a count query on sqlite_master. Adding
 * constraints throws NotSupportedException, and while an entity set with a single integer identity
 * key is being prepared, its separate table definition is suppressed.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;
using Devart.Data.SQLite.Entity.Configuration;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteEntityDefaults

  internal class SQLiteEntityDefaults : EntityProviderSettings
  {
    /// <summary>
    /// Shared instance returned by the cleaner's GetProviderSettings; the private constructor means
    /// no other instance is created.
    /// </summary>
    public static SQLiteEntityDefaults Instance = new SQLiteEntityDefaults();

    private SQLiteEntityDefaults()
    {
      // Foreign key, check, unique and composite unique constraints, indexes and index orders are
      // switched off for SQLite. Scale by string length, readable names, discovery constraints,
      // index types and descending indexes are switched on.
      SupportScaleByStringLength = true;
      SupportReadableNames = true;
      SupportForeignKeyConstraints = false;
      SupportCheckConstraints = false;
      SupportDiscoveryConstraints = true;
      SupportUniqueConstraints = false;
      SupportCompositeUniqueConstraints = false;
      SupportIndexes = false;
      SupportIndexOrders = false;
      SupportIndexTypes = true;
      SupportDescendingIndexes = true;
    }
  }

  #endregion

  #region SQLiteDatabaseCleaner

  internal class SQLiteDatabaseCleaner : EFSchemaGenerator
  {
    /// <summary>
    /// Passes a null connection and command timeout to the base generator.
    /// </summary>
    internal SQLiteDatabaseCleaner(StoreItemCollection storeItemCollection, ProviderEntityConnection providerConnection)
      : base(storeItemCollection, null, null, providerConnection)
    {
    }

    internal SQLiteDatabaseCleaner(StoreItemCollection storeItemCollection, DbConnection connection, int? commandTimeout, ProviderEntityConnection providerConnection)
      : base(storeItemCollection, connection, commandTimeout, providerConnection)
    {
    }

    /// <summary>
    /// Raises the flag only when the entity set has exactly one key property, that key has the
    /// Identity store-generated pattern, and its primitive type is Int32 or Int64. While the flag
    /// is up, base preparation runs and AddTableDefinition skips the table. For example, a single
    /// long Id marked Identity sets the flag, but a composite key of two ints never does.
    /// </summary>
    protected override void PrepareEntitySet(EntitySet entitySet)
    {
      IEnumerable<EdmProperty> keyProperties = EFSchemaGeneratorHelper.GetKeyProperties(entitySet.ElementType);
      if (keyProperties.Count() == 1)
      {
        EdmProperty keyProperty = keyProperties.First();
        if (EFSchemaGeneratorHelper.GetStoreGeneratedPattern(keyProperty) == StoreGeneratedPattern.Identity)
        {
          PrimitiveTypeKind primitiveTypeKind;
          // A key whose type is not a primitive kind cannot be checked, so it throws
          // InvalidOperationException.
          if (!EdmTypeHelper.GetPrimitiveTypeKind(keyProperty.TypeUsage, out primitiveTypeKind))
            throw new InvalidOperationException();

          if (primitiveTypeKind == PrimitiveTypeKind.Int32 || primitiveTypeKind == PrimitiveTypeKind.Int64)
            _createTableContainsIdentityKey = true;
        }
      }

      base.PrepareEntitySet(entitySet);

      // The flag is cleared after each entity set so that the next set starts unflagged.
      if (_createTableContainsIdentityKey)
        _createTableContainsIdentityKey = false;
    }

    protected override void AddTableDefinition(TableDefinition table, EntitySet entitySet)
    {
      // Skips adding the table while the current entity set has a single integer identity key.
      if (!_createTableContainsIdentityKey)
        base.AddTableDefinition(table, entitySet);
    }

    protected override void AddConstraint(EntitySet entitySet)
    {
      // Any constraint addition fails here rather than producing SQL.
      throw new NotSupportedException(string.Format("SQLite does not support adding a constraint."));
    }

    protected override void ConfigureColumnCollation(ColumnDefinition column, EdmProperty edmColumn, PrimitiveTypeKind primitiveTypeKind)
    {
      // Only string columns get a collation. Both the enum and the custom name come from the
      // DatabaseScript.Column configuration, and the migration generator prefers the custom name
      // when it is non-empty.
      if (primitiveTypeKind == PrimitiveTypeKind.String)
      {
        // The cast holds because SQLiteDdlFactory creates every column as an
        // SQLiteColumnDefinition.
        SQLiteColumnDefinition sqliteColumn = (SQLiteColumnDefinition)column;
        sqliteColumn.SetCollation(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation);
        sqliteColumn.SetCollationName(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName);
      }
    }

    protected override DbDataTable CreateDataTable()
    {
      return new SQLiteDataTable();
    }

    protected SQLiteConnection GetConnection()
    {
      // Returns null when the connection is not an SQLiteConnection, and DropTables then does
      // nothing.
      return Connection as SQLiteConnection;
    }

    internal override bool IsDatabaseEmpty()
    {
      List<EntitySet> storeItems = GetStoreItems();
      bool noStoreItems = storeItems.Count == 0;
      // With no store items and a delete behaviour other than AllSchemaObjects, the database
      // counts as empty without running a query. With AllSchemaObjects, the unfiltered count runs,
      // so any object in sqlite_master makes the database non-empty.
      if (noStoreItems && EntityProviderConfig.Current.DeleteDatabaseBehaviour.Type != DeleteDatabaseBehaviour.AllSchemaObjects)
        return true;

      string sqlCheckDatabaseExists = BuildCountQuery(storeItems, noStoreItems);

      // Returns true when the count of matching rows in sqlite_master is zero.
      return Convert.ToInt32(ExecScalar(sqlCheckDatabaseExists)) == 0;
    }

    /// <summary>
    /// Builds select count(*) from sqlite_master, filtered on the name column by the collected
    /// table names when there are entity sets. For example, two entity sets give a where clause
    /// that checks both table names, and no entity sets give the unfiltered count.
    /// </summary>
    protected override string BuildCountQuery(IEnumerable<EntitySet> storeItems, bool noStoreItems)
    {
      SqlBuilder checkExistsSqlBuilder = CreateUnqualifiedNames();
      if (noStoreItems)
        checkExistsSqlBuilder.Clear();

      foreach (EntitySet entitySet in storeItems)
      {
        string schemaName = GetEntitySetSchemaName(entitySet);
        string tableName = GetEntitySetTableName(entitySet);

        if (String.IsNullOrEmpty(schemaName))
          schemaName = SqlBuilder.SchemaNameDefault;

        checkExistsSqlBuilder.AppendValue(schemaName, tableName);
      }

      StringBuilder sqlCheckDatabaseExists = new StringBuilder(200);
      sqlCheckDatabaseExists.AppendLine("select count(*)");
      sqlCheckDatabaseExists.AppendLine("  from sqlite_master");

      if (!noStoreItems)
      {
        sqlCheckDatabaseExists.Append(" where ");
        sqlCheckDatabaseExists.Append(checkExistsSqlBuilder.BuildCheckNameParamSql(null, "name"));
      }
      return sqlCheckDatabaseExists.ToString();
    }

    /// <summary>
    /// Returns an empty list; the drop operations are queued by DropTables instead.
    /// </summary>
    protected override List<string> GetDroppedObjectNames()
    {
      return new List<string>();
    }

    public override string GetDeletionDescription()
    {
      return "Deleting all database objects";
    }

    protected override void DropTables(List<string> sqlCommands)
    {
      if (GetConnection() == null)
        return;

      List<string> tables = new List<string>();
      // All names are read and the reader is disposed before any drop operation is built.
      using (DbDataReader reader = ExecReader("SELECT tbl_name FROM sqlite_master WHERE type = 'table'"))
      {
        while (reader.Read())
        {
          var name = reader.GetString(0);
          // sqlite_sequence is SQLite's internal table for AUTOINCREMENT counters, so it is not
          // dropped.
          if (name != "sqlite_sequence")
            tables.Add(name);
        }
      }

      foreach (var tableName in tables)
      {
        var alterTable = this.GetOperationFactory().CreateDropTable();
        // The name is quoted only as SQLiteSqlUtilities.QuoteIfNeeded decides, and not at all when
        // the naming configuration disables quoting.
        alterTable.FullTableName = QuoteObjectName(tableName);
        alterTableSqls.Add(alterTable);
      }
    }

    protected override string QuoteObjectName(string name)
    {
      return SQLiteSqlUtilities.QuoteIfNeeded(name);
    }

    protected override string UnquoteObjectName(string name)
    {
      return SQLiteSqlUtilities.UnquoteName(name);
    }

    protected override EntityProviderSettings GetProviderSettings()
    {
      return SQLiteEntityDefaults.Instance;
    }

    protected override SqlBuilder CreateUnqualifiedNames()
    {
      return new SQLiteUnqualifiedNames();
    }

    protected override MigrationSqlGenerator CreateMigrationGenerator()
    {
      return new SQLiteMigrationSqlGenerator(this.GetConnectionBase());
    }

    protected override DdlFactory GetDdlFactory()
    {
      return SQLiteDdlFactory.Instance;
    }

    protected override StoreSettings GetStoreSettings()
    {
      return SQLiteStoreSettings.Instance;
    }

    protected override TransactionHandler GetTransactionHandler()
    {
      return null;
    }

    protected new SQLiteConnectionSettings GetConnectionBase()
    {
      return (SQLiteConnectionSettings)base.GetConnectionBase();
    }

    /// <summary>
    /// Set only inside PrepareEntitySet while base preparation runs, and read by
    /// AddTableDefinition.
    /// </summary>
    private bool _createTableContainsIdentityKey;
  }
  #endregion
}
