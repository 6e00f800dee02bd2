/*
 * Translates a sequence of Entity Framework migration operations into provider statement objects,
 * leaving identifier quoting, normalization and the service objects to a subclass.
 * GenerateStatements recreates the services, clears the statement list and passes each operation
 * to GenerateOperation. GenerateOperation picks a Generate method by operation kind, and that
 * method builds definitions through Ddl, wraps them in statements from Factory and appends the
 * result. Table, index and key names all flow through one set of split, substitute, quote and join
 * helpers that apply the schema and naming settings from MigrationConfig. History table inserts
 * and deletes are written as raw SQL text, with a column layout fixed by the Entity Framework
 * assembly version and timestamps kept increasing through the shared MigrationTimestamp.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.Linq;
using System.Reflection;
using System.Text;
using EdmPrimitiveTypeKind = System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind;

namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// Subclasses supply identifier quoting and normalization plus the six service factories, and the
  /// base drives every supported operation kind through overridable Generate methods. An instance
  /// can run GenerateStatements repeatedly, because services are recreated and the statement list
  /// is cleared on each run, but MigrationTimestamp carries over from one run to the next.
  /// </summary>
  internal abstract class MigrationStatementGenerator
  {
    private object m_cmd;
    private object m_t;

    protected object TargetTables => m_cmd;

    protected object SourceTables => m_t;

    /// <summary>
    /// Stores the arguments as given and creates the empty statement list. The service properties
    /// stay null until GenerateStatements calls CreateServices, so no Generate method may run
    /// before that. VersionSpecificActions runs last and fixes the history table column layout for
    /// the life of the instance.
    /// </summary>
    internal MigrationStatementGenerator(ProviderManifest manifest, object context, object cmd, object t, DateTime date)
    {
      Context = context;
      m_cmd = cmd;
      m_t = t;
      Manifest = manifest;
      MigrationTimestamp = date;
      Statements = new List<MigrationStatement2>();
      VersionSpecificActions();
    }

    /// <summary>
    /// For callers with no context or table objects: Context, TargetTables and SourceTables are
    /// then null.
    /// </summary>
    internal MigrationStatementGenerator(ProviderManifest manifest, DateTime date)
      : this(manifest, null, null, null, date)
    {
    }

    /// <summary>
    /// Quotes one unqualified name part. Every qualified name is built by quoting the schema and
    /// the name separately and joining them with a dot.
    /// </summary>
    protected abstract string QuoteIdentifier(string identifier);

    /// <summary>
    /// Applied to each part by SplitIdentifierParts and to the column lists of drop statements,
    /// which carry normalized rather than quoted names.
    /// </summary>
    protected abstract string NormalizeIdentifier(string identifier);

    protected abstract LiteralFormatter CreateLiteralFormatter();

    protected abstract TypeNameBuilder CreateTypeNameBuilder();

    protected abstract MigrationOptions CreateOptions();

    protected abstract DdlFactory CreateDdlFactory();

    protected abstract StatementFactory CreateStatementFactory();

    protected abstract HistoryRecorder CreateHistoryRecorder();

    /// <summary>
    /// Runs at the start of every GenerateStatements call, so each run gets fresh service objects.
    /// A factory override can read only the services assigned before it; CreateDdlFactory, for
    /// example, sees TypeNames, Literals and Options but not Factory or History.
    /// </summary>
    private void CreateServices()
    {
      TypeNames = CreateTypeNameBuilder();
      Literals = CreateLiteralFormatter();
      Options = CreateOptions();
      Ddl = CreateDdlFactory();
      Factory = CreateStatementFactory();
      History = CreateHistoryRecorder();
    }

    /// <summary>
    /// Produces statements in operation order, one per operation unless GenerateOperation skips it.
    /// It returns a copy of Statements, so the list the caller gets is not emptied when the next
    /// run clears the internal one.
    /// </summary>
    internal List<MigrationStatement2> GenerateStatements(IEnumerable<MigrationOperation> migrationOperations)
    {
      CreateServices();
      InitializeParameters();
      // Any history insert moves MigrationTimestamp forward through GetHistoryTimestamp, and
      // comparing against this snapshot tells whether that happened.
      DateTime prevDate = MigrationTimestamp;
      foreach (MigrationOperation migrationOperation in migrationOperations)
      {
        GenerateOperation(migrationOperation);
      }

      // No history timestamp was produced in this run (no insert, or no timestamp column), so the
      // current clock time becomes the timestamp instead.
      if (prevDate == MigrationTimestamp)
      {
        MigrationTimestamp = DateTime.Now;
      }

      // When the subclass supplies a history recorder, every generated statement gets it as its
      // history context, and the cast requires the recorder to be convertible to HistoryContext.
      if (History != null)
      {
        foreach (MigrationStatement2 statement in Statements)
        {
          statement.SetHistoryContext((HistoryContext)History);
        }
      }

      // Hook for subclasses. It runs after history contexts are attached and before the copy is
      // returned.
      OnGenerationCompleted();
      return Statements.ToList();
    }

    protected virtual void OnGenerationCompleted()
    {
    }

    /// <summary>
    /// Only the statement list is reset between runs. MigrationTimestamp and the version flags
    /// persist.
    /// </summary>
    private void InitializeParameters()
    {
      Statements.Clear();
    }

    /// <summary>
    /// Dispatches on the operation kind to one Generate method and appends its result. A null
    /// result from create table or move table means nothing is appended. Foreign key operations are
    /// dropped entirely when foreign keys are disabled in the DDL settings. Any other kind throws
    /// InvalidOperationException naming the kind.
    /// </summary>
    protected virtual void GenerateOperation(MigrationOperation operation)
    {
      OperationKind kind = operation.GetKind();
      MigrationStatement2 migrationDefinition;

      #region Create Definition
      switch (kind)
      {
        case OperationKind.CreateTableOperation:
          migrationDefinition = GenerateCreateTable((CreateTableOperation)operation);
          if (migrationDefinition == null)
            return;
          break;

        case OperationKind.DropTableOperation:
          migrationDefinition = GenerateDropTable((DropTableOperation)operation);
          break;

        case OperationKind.RenameTableOperation:
          migrationDefinition = GenerateRenameTable((RenameTableOperation)operation);
          break;

        case OperationKind.MoveTableOperation:
          migrationDefinition = GenerateMoveTable((MoveTableOperation)operation);
          if (migrationDefinition == null)
            return;
          break;

        case OperationKind.AddColumnOperation:
          migrationDefinition = GenerateAddColumn((AddColumnOperation)operation);
          break;

        case OperationKind.AlterColumnOperation:
          migrationDefinition = GenerateAlterColumn((AlterColumnOperation)operation);
          break;

        case OperationKind.RenameColumnOperation:
          migrationDefinition = GenerateRenameColumn((RenameColumnOperation)operation);
          break;

        case OperationKind.DropColumnOperation:
          migrationDefinition = GenerateDropColumn((DropColumnOperation)operation);
          break;

        case OperationKind.CreateIndexOperation:
          migrationDefinition = GenerateCreateIndex((CreateIndexOperation)operation);
          break;

        case OperationKind.DropIndexOperation:
          migrationDefinition = GenerateDropIndex((DropIndexOperation)operation);
          break;

        case OperationKind.AddPrimaryKeyOperation:
          migrationDefinition = GenerateAddPrimaryKey((AddPrimaryKeyOperation)operation);
          break;

        case OperationKind.DropPrimaryKeyOperation:
          migrationDefinition = GenerateDropPrimaryKey((DropPrimaryKeyOperation)operation);
          break;

        case OperationKind.AddForeignKeyOperation:
          // The setting is read again for each operation, and add and drop foreign key operations
          // are governed by the same switch.
          if (!MigrationConfig.GetDdlSettings().GetForeignKeys().IsEnabled())
            return;
          migrationDefinition = GenerateAddForeignKey((AddForeignKeyOperation)operation);
          break;

        case OperationKind.DropForeignKeyOperation:
          if (!MigrationConfig.GetDdlSettings().GetForeignKeys().IsEnabled())
            return;
          migrationDefinition = GenerateDropForeignKey((DropForeignKeyOperation)operation);
          break;

        case OperationKind.SqlOperation:
          migrationDefinition = GenerateSql((SqlOperation)operation);
          break;

        case OperationKind.DeleteHistoryOperation:
          migrationDefinition = GenerateDeleteHistory((DeleteHistoryOperation)operation);
          break;

        case OperationKind.InsertHistoryOperation:
          migrationDefinition = GenerateInsertHistory((InsertHistoryOperation)operation);
          break;

        default:
          throw new InvalidOperationException(string.Format("Unsupported migration operation '{0}'.", kind));
      }
      #endregion

      // Reached for every kind except the early returns above, so whatever the Generate method
      // returned is appended.
      Statements.Add(migrationDefinition);
    }

    /// <summary>
    /// Builds one table definition holding an optional primary key and all columns, then wraps it
    /// in a create-table statement. The table name goes through ResolveTargetName with the
    /// definition as name capture, so the history table may be renamed and the definition records
    /// the schema and base name.
    /// </summary>
    protected virtual MigrationStatement2 GenerateCreateTable(CreateTableOperation createTableOperation)
    {
      TableDefinition createTableDef = Ddl.GetTable();
      string tableName = createTableOperation.Name;
      ((INamedObject)createTableDef).SetName(ResolveTargetName(tableName, (INameCapture)createTableDef));

      // A primary key with zero columns is treated like no key. The key is named here only when
      // its name is not the default one. The table given to the key is the already quoted,
      // possibly schema-qualified name.
      if (createTableOperation.PrimaryKey != null && createTableOperation.PrimaryKey.Columns.Count() > 0)
      {
        PrimaryKeyDefinition sqlCreatePrimaryKey = Ddl.GetPrimaryKey();
        if (!MigrationOperationExtensions.AsPrimaryKeyOperation(createTableOperation.PrimaryKey).HasDefaultName)
          ((INamedObject)sqlCreatePrimaryKey).SetName(GetPrimaryKeyName(MigrationOperationExtensions.AsPrimaryKeyOperation(createTableOperation.PrimaryKey)));
        ((IQualifiedObject)sqlCreatePrimaryKey).SetTable(((INamedObject)createTableDef).GetName());
        foreach (string pKeyColumn in createTableOperation.PrimaryKey.Columns)
        {
          ((IColumnCollection)sqlCreatePrimaryKey).GetColumns().Add(QuoteIdentifier(pKeyColumn));
        }

        createTableDef.AddItemDef(sqlCreatePrimaryKey);
      }

      List<string> identityColumns = null;
      // Columns keep the operation's order. A column counts as a key column when its name appears
      // in the primary key column list, compared exactly with ==.
      foreach (ColumnModel columnModel in createTableOperation.Columns)
      {
        ColumnModel column = AsColumn(columnModel);
        bool isPrimaryKeyColumn = false;
        if (createTableOperation.PrimaryKey != null)
          isPrimaryKeyColumn = createTableOperation.PrimaryKey.Columns.Any(c => c == columnModel.Name);
        bool isIdentity = IsIdentity(isPrimaryKeyColumn, column.IsIdentity, column.Type);
        // Identity columns are collected only when the provider allows just one per table. The
        // check runs after all columns so the error lists every offending name; two identity
        // columns A and B give the list "A", "B".
        if (isIdentity && !Options.SupportsMultipleIdentityColumns())
        {
          if (identityColumns == null)
            identityColumns = new List<string>();
          identityColumns.Add(columnModel.Name);
        }
        // Columns of a new table get no generated default value; only defaults stated in the model
        // reach them.
        ColumnDefinition columnDef = CreateColumnDefinition(column, isPrimaryKeyColumn, isIdentity, 
          false, false);
        createTableDef.GetColumns().Add(columnDef);
      }

      if (identityColumns != null && identityColumns.Count > 1)
      {
        throw new InvalidOperationException($"The table {((INamedObject)createTableDef).GetName()} can have only one identity column. The list of identity columns: \"{string.Join("\", \"", identityColumns.ToArray())}\".");
      }

      CreateTableStatement migrationDefinition = Factory.GetCreateTable();
      migrationDefinition.Add(createTableDef);
      return migrationDefinition;
    }

    /// <summary>
    /// A column becomes identity only when three things hold: the model marks it identity, it is a
    /// key column or the provider allows identity on other columns, and its type is Int16, Int32 or
    /// Int64. An identity Guid key, for example, returns false.
    /// </summary>
    bool IsIdentity(bool isPrimaryKeyColumn, bool isIdentity, EdmPrimitiveTypeKind propertyType)
    {
      if (isIdentity && (isPrimaryKeyColumn || Options.AllowsIdentityOnNonKeyColumns()))
      {
        return propertyType == EdmPrimitiveTypeKind.Int32 || propertyType == EdmPrimitiveTypeKind.Int64 || propertyType == EdmPrimitiveTypeKind.Int16;
      }
      return false;
    }

    /// <summary>
    /// The statement itself serves as name capture, so it receives the split schema and base name
    /// along with the quoted target.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDropTable(DropTableOperation dropTableOperation)
    {
      DropTableStatement dropTableDef = Factory.GetDropTable();
      string tableName = dropTableOperation.Name;
      ((IDropTarget)dropTableDef).SetObjectName(ResolveTargetName(tableName, (INameCapture)dropTableDef));
      return dropTableDef;
    }

    protected virtual MigrationStatement2 GenerateMoveTable(MoveTableOperation moveTableOperation)
    {
      // Returns null, which GenerateOperation treats as skip, in three cases: all schemas are
      // ignored; the default schema is ignored and the table moves into it; or the default schema
      // is ignored and the moved table is the history table qualified with the default schema.
      // Every other move throws NotSupportedException.
      if (MigrationConfig.GetSchemaSettings().IgnoreSchemas())
        return null;
      if (MigrationConfig.GetSchemaSettings().IgnoreDefaultSchema() && moveTableOperation.NewSchema == HistoryConstants.DefaultSchema)
        return null;
      if (MigrationConfig.GetSchemaSettings().IgnoreDefaultSchema() && moveTableOperation.Name == HistoryConstants.DefaultSchemaPrefix + HistoryConstants.TableName)
        return null;
      throw new NotSupportedException("MoveTableOperation is not supported.");
    }

    /// <summary>
    /// Both names are quoted through ResolveQualifiedName, which applies the schema-ignore settings
    /// but, unlike ResolveTargetName, never swaps in the custom history table name.
    /// </summary>
    protected virtual MigrationStatement2 GenerateRenameTable(RenameTableOperation renameTableOperation)
    {
      RenameTableStatement renameTableDef = Factory.GetRenameTable();
      string tableName = renameTableOperation.Name;
      string newName = renameTableOperation.NewName;
      ((IRenameTarget)renameTableDef).SetName(ResolveQualifiedName(tableName));
      ((IRenameTarget)renameTableDef).SetNewName(ResolveQualifiedName(newName));
      return renameTableDef;
    }

    /// <summary>
    /// Passes setDefaultValue true, so a non-null column added to an existing table can receive a
    /// zero-like default (see GetDefaultValueSql). This gives rows already in the table a value for
    /// it. The table name goes through ResolveTargetName without a name capture.
    /// </summary>
    protected virtual MigrationStatement2 GenerateAddColumn(AddColumnOperation addColumnOperation)
    {
      AddColumnStatement addColumnDef = Factory.GetAddColumn();
      string tableName = addColumnOperation.Table;
      ((ITableColumnTarget)addColumnDef).SetTable(ResolveTargetName(tableName, null));
      ((ITableColumnTarget)addColumnDef).SetColumn(
          CreateColumnDefinition(GetAddedColumn(addColumnOperation), false, false, true, false));
      return addColumnDef;
    }

    /// <summary>
    /// Follows the same column path as add column but with setDefaultValue false, so only an
    /// explicit default from the model reaches the altered column.
    /// </summary>
    protected virtual MigrationStatement2 GenerateAlterColumn(AlterColumnOperation alterColumnOperation)
    {
      AlterColumnStatement alterColumnDef = Factory.GetAlterColumn();
      string tableName = alterColumnOperation.Table;
      ((ITableColumnTarget)alterColumnDef).SetTable(ResolveTargetName(tableName, null));
      ((ITableColumnTarget)alterColumnDef).SetColumn(
          CreateColumnDefinition(GetAlteredColumn(alterColumnOperation), false, false, false, true));
      return alterColumnDef;
    }

    /// <summary>
    /// The column name is only quoted, not split, so a dotted column name is quoted whole.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDropColumn(DropColumnOperation dropColumnOperation)
    {
      DropColumnStatement dropColumnDef = Factory.GetDropColumn();
      string tableName = dropColumnOperation.Table;
      ((IDefaultNameTarget)dropColumnDef).SetTable(ResolveTargetName(tableName, null));
      ((IDropTarget)dropColumnDef).SetObjectName(QuoteIdentifier(dropColumnOperation.Name));
      return dropColumnDef;
    }

    /// <summary>
    /// The table is quoted without history table substitution, and the old and new column names are
    /// each quoted on their own.
    /// </summary>
    protected virtual MigrationStatement2 GenerateRenameColumn(RenameColumnOperation renameColumnOperation)
    {
      RenameColumnStatement renameColumnDef = Factory.GetRenameColumn();
      string tableName = renameColumnOperation.Table;
      renameColumnDef.SetTable(ResolveQualifiedName(tableName));
      ((IRenameTarget)renameColumnDef).SetName(QuoteIdentifier(renameColumnOperation.Name));
      ((IRenameTarget)renameColumnDef).SetNewName(QuoteIdentifier(renameColumnOperation.NewName));
      return renameColumnDef;
    }

    /// <summary>
    /// A null IsNullable means nullable. The identity flag stored on the definition comes from the
    /// model's IsIdentity, while the computed isIdentity argument reaches only the store type
    /// through GetStoreType. SetChanged(false) runs after all the setters.
    /// </summary>
    protected virtual ColumnDefinition CreateColumnDefinition(ColumnModel columnModel,
      bool isPrimaryKeyColumn, bool isIdentity, bool setDefaultValue, bool forcedNull)
    {
      ColumnDefinition columnDef = Ddl.GetColumn();
      ((INamedObject)columnDef).SetName(QuoteIdentifier(columnModel.Name));
      columnDef.SetNullable(columnModel.IsNullable == null ? true : columnModel.IsNullable.GetValueOrDefault());
      columnDef.SetIdentity(columnModel.IsIdentity);
      columnDef.SetTimestamp(columnModel.IsTimestamp);
      columnDef.SetType(GetStoreType(columnModel, isPrimaryKeyColumn, isIdentity, columnModel.StoreType));
      columnDef.SetDefaultValue(GetDefaultValueSql(columnDef, columnModel, isPrimaryKeyColumn, setDefaultValue));
      columnDef.SetChanged(false);
      return columnDef;
    }

    /// <summary>
    /// Picks a default in this order. First, the model's DefaultValueSql text, used verbatim. Next,
    /// a literal formatted from DefaultValue. Last, only when setDefaultValue is set and the column
    /// is non-nullable, not identity, not a timestamp and not computed, a zero-like literal for its
    /// type. Otherwise it returns null, meaning no default. A non-nullable Int32 column added to a
    /// table gets the literal for 0, while the same column in a new table gets none.
    /// </summary>
    protected virtual string GetDefaultValueSql(ColumnDefinition columnDef, ColumnModel columnModel,
      bool isPrimaryKeyColumn, bool setDefaultValue)
    {
      if (columnModel.DefaultValueSql != null)
        return columnModel.DefaultValueSql;

      // The length is 0 unless GetColumnLength is overridden, and it is only passed on to the
      // literal formatter.
      var typeKind = ToPrimitiveTypeKind(columnModel.Type);
      var length = GetColumnLength(columnModel);
      if (columnModel.DefaultValue != null)
        return FormatLiteral(columnDef, typeKind, length, columnModel.DefaultValue);

      if (setDefaultValue && !columnDef.GetNullable() && !columnDef.GetIdentity() &&
          !columnDef.GetIsTimestamp() && !columnDef.GetIsComputed())
        return GetDefaultLiteral(columnDef, typeKind, length);

      return null;
    }

    protected virtual string FormatLiteral(ColumnDefinition columnDef,
      PrimitiveTypeKind typeKind, int typeLength, object value)
    {
      return Literals.LiteralFor(value, typeKind, typeLength);
    }

    /// <summary>
    /// Numeric kinds map to 0, String to the empty string, Boolean to false, DateTime and
    /// DateTimeOffset to MinValue, Time to TimeSpan.Zero and Guid to Guid.Empty. Any kind not
    /// listed gets null and so no default. The same int 0 goes out for every numeric kind, and
    /// typeKind tells the formatter how to render it.
    /// </summary>
    protected virtual string GetDefaultLiteral(ColumnDefinition columnDef,
      PrimitiveTypeKind typeKind, int typeLength)
    {
      switch (typeKind)
      {
        case PrimitiveTypeKind.Byte:
        case PrimitiveTypeKind.Decimal:
        case PrimitiveTypeKind.Double:
        case PrimitiveTypeKind.Single:
        case PrimitiveTypeKind.SByte:
        case PrimitiveTypeKind.Int16:
        case PrimitiveTypeKind.Int32:
        case PrimitiveTypeKind.Int64:
          return Literals.LiteralFor(0, typeKind, typeLength);
        case PrimitiveTypeKind.String:
          return Literals.LiteralFor(string.Empty, typeKind, typeLength);
        case PrimitiveTypeKind.Boolean:
          return Literals.LiteralFor(false, typeKind, typeLength);
        case PrimitiveTypeKind.DateTime:
          return Literals.LiteralFor(DateTime.MinValue, typeKind, typeLength);
        case PrimitiveTypeKind.DateTimeOffset:
          return Literals.LiteralFor(DateTimeOffset.MinValue, typeKind, typeLength);
        case PrimitiveTypeKind.Time:
          return Literals.LiteralFor(TimeSpan.Zero, typeKind, typeLength);
        case PrimitiveTypeKind.Guid:
          return Literals.LiteralFor(Guid.Empty, typeKind, typeLength);
        default:
          return null;
      }
    }

    protected virtual int GetColumnLength(ColumnModel columnModel)
    {
      return 0;
    }

    /// <summary>
    /// Hands the model's TypeUsage, the computed identity flag and the explicit store type to the
    /// type name builder. The key-column flag is not passed on here but is available to overrides.
    /// </summary>
    protected virtual string GetStoreType(ColumnModel columnModel, bool isPrimaryKeyColumn, bool isIdentity, string storeType)
    {
      return TypeNames.CreateTypeName(columnModel.TypeUsage, isIdentity, storeType);
    }

    // Maps the EDM primitive type kind to the provider primitive type kind.
    protected static PrimitiveTypeKind ToPrimitiveTypeKind(EdmPrimitiveTypeKind type)
    {
      // Relies on a fixed offset of one between the two enums: an EDM kind with numeric value n
      // becomes the provider kind with value n + 1.
      return (PrimitiveTypeKind)((int)type + 1);
    }

    protected ColumnModel AsColumn(ColumnModel columnModel)
    {
      return columnModel;
    }

    protected ColumnModel GetAddedColumn(AddColumnOperation o)
    {
      return o.Column;
    }

    protected ColumnModel GetAlteredColumn(AlterColumnOperation o)
    {
      return o.Column;
    }

    /// <summary>
    /// Converts to the shared IndexOperation view and takes uniqueness from the create operation
    /// itself.
    /// </summary>
    protected virtual MigrationStatement2 GenerateCreateIndex(CreateIndexOperation createIndexOperation)
    {
      IndexOperation index = MigrationOperationExtensions.AsIndexOperation(createIndexOperation);
      return BuildCreateIndex(index, createIndexOperation.IsUnique);
    }

    /// <summary>
    /// The name is built for creation (addSchemaToName false). When the provider cannot qualify
    /// index tables, the schema is split off and only the quoted table name is kept, so
    /// "dbo.Orders" yields just the quoted Orders.
    /// </summary>
    private CreateIndexStatement BuildCreateIndex(IndexOperation index, bool isUnique)
    {
      IndexDefinition idxDef = Ddl.GetIndex();
      ((INamedObject)idxDef).SetName(GetIndexName(index, false));
      if (Options.SupportsIndexSchemas())
      {
        ((IQualifiedObject)idxDef).SetTable(ResolveQualifiedName(index.Table));
      }
      else
      {
        string table, schema;
        SplitIdentifier(index.Table, out schema, out table);
        ((IQualifiedObject)idxDef).SetTable(QuoteIdentifier(table));
      }

      idxDef.SetUnique(isUnique);
      ((IColumnCollection)idxDef).SetColumns(index.Columns.Select(c => QuoteIdentifier(c)).ToList());
      CreateIndexStatement indexDefinition = Factory.GetCreateIndex();
      indexDefinition.AddItemDef(idxDef);
      return indexDefinition;
    }

    /// <summary>
    /// Passes the default-name flag to the statement, and column names are normalized rather than
    /// quoted. A null column list leaves the statement's columns unset.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDropIndex(DropIndexOperation dropIndexOperation)
    {
      IndexOperation index = MigrationOperationExtensions.AsIndexOperation(dropIndexOperation);

      DropIndexStatement sql = BuildDropIndex(index);
      ((IDefaultNameTarget)sql).SetDefault(dropIndexOperation.HasDefaultName);
      if (index.Columns != null)
        sql.SetColumns(index.Columns.Select(c => NormalizeIdentifier(c)).ToList());
      return sql;
    }

    /// <summary>
    /// The table goes through ResolveTargetName with the statement as capture, and the index name
    /// is built for dropping (addSchemaToName true).
    /// </summary>
    private DropIndexStatement BuildDropIndex(IndexOperation index)
    {
      DropIndexStatement dropIndexDef = Factory.GetDropIndex();
      ((IDefaultNameTarget)dropIndexDef).SetTable(ResolveTargetName(index.Table, (INameCapture)dropIndexDef));
      ((IDropTarget)dropIndexDef).SetObjectName(GetIndexName(index, true));
      return dropIndexDef;
    }

    private string GetIndexName(IndexOperation index, bool addSchemaToName)
    {
      return GetIndexName(index.Name, index.Table, index.HasDefaultName, addSchemaToName);
    }

    /// <summary>
    /// Builds the final name in three passes over indexName: default-name rewriting, schema
    /// splitting, then schema qualification from the table. Each pass works on the previous result,
    /// so reordering them changes the output.
    /// </summary>
    private string GetIndexName(string name, string tableName, bool hasDefaultName, bool addSchemaToName)
    {
      string schema, nameWithoutSchema;
      string indexName = QuoteQualifiedName(name, out schema, out nameWithoutSchema);
      // With renaming on, a default name must start with the index prefix or "UX_", or
      // InvalidOperationException is thrown. The table name is inserted after the first two
      // characters, so "UX_Name" on table "dbo.Orders" becomes "UX_Orders_Name". The result is
      // then truncated to MaxIndexNameLength, quoted, and qualified with the index's own quoted
      // schema or, if it has none, the table's schema quoted.
      if (hasDefaultName && MigrationConfig.GetNaming().RenameDefaultIndexes())
      {
        string table, defSchema;
        SplitIdentifier(tableName, out defSchema, out table);
        if (nameWithoutSchema.StartsWith(ConstraintPrefixes.Index) || nameWithoutSchema.StartsWith("UX_"))
        {
          indexName = TruncateName(ConstraintPrefixes.Index, nameWithoutSchema.Insert(2, "_" + table), Options.MaxIndexNameLength());
          indexName = QuoteIdentifier(indexName);
          if (!string.IsNullOrEmpty(schema))
          {
            indexName = JoinQualifiedName(schema, indexName);
          }
          else if (!string.IsNullOrEmpty(defSchema))
          {
            indexName = JoinQualifiedName(QuoteIdentifier(defSchema), indexName);
          }
        }
        else
        {
          throw new InvalidOperationException("Unexpected default index name");
        }
      }

      // When set, the name built so far is split again and rejoined with its schema requoted. If
      // the split leaves no schema, for instance because schemas are ignored, only the name part
      // remains.
      if (MigrationConfig.GetNaming().SplitIndexSchema())
      {
        string defSchema, indexNameWithoutSchema;
        SplitIdentifier(indexName, out defSchema, out indexNameWithoutSchema);
        if (!string.IsNullOrEmpty(defSchema))
        {
          indexName = JoinQualifiedName(QuoteIdentifier(defSchema), indexNameWithoutSchema);
        }
        else
        {
          indexName = indexNameWithoutSchema;
        }
      }

      // Qualification from the table applies to created names when QualifyCreatedIndexName is set
      // and to dropped names when QualifyDroppedIndexName is set. It applies only when the table
      // has a schema and the index name has none. The name part is reused as is when indexName
      // ends with it, and quoted first otherwise.
      if (!addSchemaToName && Options.QualifyCreatedIndexName() ||
        addSchemaToName && Options.QualifyDroppedIndexName())
      {
        string tableSchema, tableNameWithoutSchema;
        SplitIdentifier(tableName, out tableSchema, out tableNameWithoutSchema);
        if (!string.IsNullOrEmpty(tableSchema))
        {
          string indexSchema, indexNameWithoutSchema;
          SplitIdentifier(indexName, out indexSchema, out indexNameWithoutSchema);
          if (string.IsNullOrEmpty(indexSchema))
          {
            if (indexName.EndsWith(indexNameWithoutSchema))
              indexName = JoinQualifiedName(QuoteIdentifier(tableSchema), indexNameWithoutSchema);
            else
              indexName = JoinQualifiedName(QuoteIdentifier(tableSchema), QuoteIdentifier(indexNameWithoutSchema));
          }
        }
      }

      return indexName;
    }

    /// <summary>
    /// The table goes through ResolveTargetName without a capture. The key name goes through
    /// GetPrimaryKeyName, which strips and truncates default names before quoting.
    /// </summary>
    protected virtual MigrationStatement2 GenerateAddPrimaryKey(AddPrimaryKeyOperation addPrimaryKeyOperation)
    {
      PrimaryKeyDefinition createPrimaryKey = Ddl.GetPrimaryKey();
      ((IQualifiedObject)createPrimaryKey).SetTable(ResolveTargetName(addPrimaryKeyOperation.Table, null));
      ((INamedObject)createPrimaryKey).SetName(GetPrimaryKeyName(MigrationOperationExtensions.AsPrimaryKeyOperation(addPrimaryKeyOperation)));
      ((IColumnCollection)createPrimaryKey).SetColumns(
          addPrimaryKeyOperation.Columns.Select(c => QuoteIdentifier(c)).ToList());
      AddPrimaryKeyStatement createPkDef = Factory.GetAddPrimaryKey();
      createPkDef.AddItemDef(createPrimaryKey);
      return createPkDef;
    }

    /// <summary>
    /// Records whether the key had a default name, and captures the table's schema and base name on
    /// the statement.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDropPrimaryKey(DropPrimaryKeyOperation dropPrimaryKeyOperation)
    {
      PrimaryKeyOperation primaryKeyOperation = MigrationOperationExtensions.AsPrimaryKeyOperation(dropPrimaryKeyOperation);
      DropPrimaryKeyStatement sql = Factory.GetDropPrimaryKey();
      ((IDefaultNameTarget)sql).SetDefault(primaryKeyOperation.HasDefaultName);
      ((IDropTarget)sql).SetObjectName(GetPrimaryKeyName(primaryKeyOperation));
      ((IDefaultNameTarget)sql).SetTable(ResolveTargetName(dropPrimaryKeyOperation.Table, (INameCapture)sql));
      return sql;
    }

    /// <summary>
    /// Example: with stripping enabled, a default-named key "PK_dbo.Orders" on table "dbo.Orders"
    /// becomes "PK_Orders". It is then truncated to MaxConstraintNameLength if truncation is on,
    /// and finally quoted. A table name without a dot, or a key name that does not contain the full
    /// table name, skips the stripping.
    /// </summary>
    private string GetPrimaryKeyName(PrimaryKeyOperation primaryKeyOperation)
    {
      string pkName = primaryKeyOperation.Name;
      if (primaryKeyOperation.HasDefaultName && MigrationConfig.GetNaming().StripTableFromKeyNames() && primaryKeyOperation.Table.Contains('.') && pkName.Contains(primaryKeyOperation.Table))
      {
        pkName = RemoveSchemaPrefix(primaryKeyOperation.Table, pkName);
      }

      pkName = TruncateName(ConstraintPrefixes.PrimaryKey, pkName, 
        Options.MaxConstraintNameLength());
      return QuoteIdentifier(pkName);
    }

    /// <summary>
    /// The dependent table is quoted without history table substitution. Dependent columns are set
    /// only when present, while the principal columns are read from the add operation without a
    /// null check.
    /// </summary>
    protected virtual MigrationStatement2 GenerateAddForeignKey(AddForeignKeyOperation addForeignKeyOperation)
    {
      ForeignKeyOperation foreignKey = MigrationOperationExtensions.AsForeignKeyOperation(addForeignKeyOperation);
      ForeignKeyDefinition createForeignKeySql = Ddl.GetForeignKey();

      ((IQualifiedObject)createForeignKeySql).SetTable(ResolveQualifiedName(foreignKey.DependentTable));
      ((INamedObject)createForeignKeySql).SetName(GetForeignKeyName(foreignKey));
      if (foreignKey.DependentColumns != null)
        ((IColumnCollection)createForeignKeySql).SetColumns(foreignKey.DependentColumns.Select(c => QuoteIdentifier(c)).ToList());

      // Providers without foreign key schema support reference only the quoted principal table
      // name, with its schema dropped.
      if (Options.SupportsForeignKeySchemas())
      {
        createForeignKeySql.SetReferenceTable(ResolveQualifiedName(foreignKey.PrincipalTable));
      }
      else
      {
        string table, schema;
        SplitIdentifier(foreignKey.PrincipalTable, out schema, out table);
        createForeignKeySql.SetReferenceTable(QuoteIdentifier(table));
      }
      createForeignKeySql.SetReferenceColumns(
          addForeignKeyOperation.PrincipalColumns.Select(c => QuoteIdentifier(c)).ToList());
      createForeignKeySql.SetOnDelete(GetCascadeAction(addForeignKeyOperation));

      AddForeignKeyStatement createFkDef = Factory.GetAddForeignKey();
      createFkDef.AddItemDef(createForeignKeySql);
      return createFkDef;
    }

    /// <summary>
    /// CascadeDelete true gives Cascade, and false gives Restrict.
    /// </summary>
    protected virtual ForeignKeyAction GetCascadeAction(AddForeignKeyOperation addForeignKeyOperation)
    {
      if (addForeignKeyOperation.CascadeDelete)
        return ForeignKeyAction.Cascade;
      else
        return ForeignKeyAction.Restrict;
    }

    /// <summary>
    /// Uses the dependent table as the statement's table with name capture, the same key naming as
    /// creation, and normalized dependent column names.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDropForeignKey(DropForeignKeyOperation dropForeignKeyOperation)
    {
      ForeignKeyOperation foreignKey = MigrationOperationExtensions.AsForeignKeyOperation(dropForeignKeyOperation);
      DropForeignKeyStatement sql = Factory.GetDropForeignKey();
      ((IDefaultNameTarget)sql).SetDefault(foreignKey.HasDefaultName);
      ((IDefaultNameTarget)sql).SetTable(ResolveTargetName(foreignKey.DependentTable, (INameCapture)sql));
      ((IDropTarget)sql).SetObjectName(GetForeignKeyName(foreignKey));
      if (foreignKey.DependentColumns != null)
        sql.SetColumns(foreignKey.DependentColumns.Select(c => NormalizeIdentifier(c)).ToList());
      return sql;
    }

    /// <summary>
    /// Example: with stripping on, the default name "FK_dbo.Orders_dbo.Customers_CustomerId" loses
    /// both schema prefixes and becomes "FK_Orders_Customers_CustomerId". Each strip needs a dotted
    /// table whose full name appears in the key name, and the principal step is also skipped when
    /// PrincipalTable is null or empty.
    /// </summary>
    private string GetForeignKeyName(ForeignKeyOperation foreignKey)
    {
      string fkName = foreignKey.Name;
      if (foreignKey.HasDefaultName && MigrationConfig.GetNaming().StripTableFromKeyNames())
      {
        if (foreignKey.DependentTable.Contains('.') && fkName.Contains(foreignKey.DependentTable))
          fkName = RemoveSchemaPrefix(foreignKey.DependentTable, fkName);
        if (!string.IsNullOrEmpty(foreignKey.PrincipalTable) && foreignKey.PrincipalTable.Contains('.') && fkName.Contains(foreignKey.PrincipalTable))
          fkName = RemoveSchemaPrefix(foreignKey.PrincipalTable, fkName);
      }

      fkName = TruncateName(ConstraintPrefixes.ForeignKey, fkName, 
        Options.MaxConstraintNameLength());
      return QuoteIdentifier(fkName);
    }

    /// <summary>
    /// Passes the SQL text through unchanged and keeps the operation's SuppressTransaction flag on
    /// the statement.
    /// </summary>
    protected virtual MigrationStatement2 GenerateSql(SqlOperation sqlOperation)
    {
      SqlStatement customSql = Factory.GetSql();
      customSql.SetSql(sqlOperation.Sql);
      customSql.SetSuppressTransaction(sqlOperation.SuppressTransaction);
      return customSql;
    }

    /// <summary>
    /// Reads the version of the assembly that defines HistoryOperation. A timestamp column exists
    /// below 4.4 and a context key column from 6.0 on. So 4.3 gives a timestamp but no context key,
    /// 5.0 gives neither, and 6.1 gives only the context key.
    /// </summary>
    private void VersionSpecificActions()
    {
      var version = typeof(HistoryOperation).Assembly.GetName().Version;
      HasTimestampColumn = (version < new Version(4, 4, 0, 0));
      HasContextKeyColumn = (version >= new Version(6, 0, 0, 0));
    }

    /// <summary>
    /// These length hints for the history column literals are 0 here. Subclasses override them to
    /// give the literal formatter real sizes.
    /// </summary>
    protected virtual int MigrationIdLength
    {
      get { return 0; }
    }

    protected virtual int TimestampLength
    {
      get { return 0; }
    }

    protected virtual int ContextKeyLength
    {
      get { return 0; }
    }

    protected virtual int ModelLength
    {
      get { return 0; }
    }

    protected virtual int ProductVersionLength
    {
      get { return 0; }
    }

    /// <summary>
    /// Builds the history INSERT as raw SQL inside an SQL statement, with room for 300 characters
    /// plus two per model byte for the binary literal. The timestamp and context key literals are
    /// computed only when those columns exist, so GetHistoryTimestamp, which advances
    /// MigrationTimestamp, runs only for versions with a timestamp column.
    /// </summary>
    protected virtual MigrationStatement2 GenerateInsertHistory(InsertHistoryOperation insertHistoryOperation)
    {
      StringBuilder sb = new StringBuilder(300 + insertHistoryOperation.Model.Length * 2);
      AppendInsertStatement(sb, GetHistoryTableName(insertHistoryOperation.Table),
          Literals.StringLiteralFor(insertHistoryOperation.MigrationId, MigrationIdLength),
          !HasTimestampColumn ? null : Literals.DateTimeLiteralFor(GetHistoryTimestamp(insertHistoryOperation), TimestampLength),
          !HasContextKeyColumn ? null : Literals.StringLiteralFor(GetContextKeyValue(insertHistoryOperation), ContextKeyLength),
          Literals.BinaryLiteralFor(insertHistoryOperation.Model, ModelLength),
          Literals.StringLiteralFor(insertHistoryOperation.ProductVersion, ProductVersionLength),
          true, HistoryConstants.MigrationIdColumn, HistoryConstants.TimestampColumn, HistoryConstants.ContextKeyColumn,
          HistoryConstants.ModelColumn, HistoryConstants.ProductVersionColumn);

      SqlStatement statementDef = Factory.GetSql();
      statementDef.SetSql(sb.ToString());
      return statementDef;
    }

    /// <summary>
    /// Writes the column list and the values in the same fixed order: migration id, timestamp if
    /// HasTimestampColumn, context key if HasContextKeyColumn, model, product version. Each is
    /// separated by the configured delimiter. Values are appended as given, so they must already be
    /// formatted literals, and the value for a skipped column is ignored. With withColumnNames
    /// false the values must match the table's own column order.
    /// </summary>
    protected void AppendInsertStatement(StringBuilder sb,
            string tableName, string migrationId, string timestamp, string contextKey, string model, string productVersion,
            bool withColumnNames, string migrationIdColumnName, string timestampColumnName, string contextKeyColumnName, string modelColumnName, string productVersionColumnName)
    {
      sb.Append("INSERT INTO ");
      sb.Append(tableName);
      if (withColumnNames)
      {
        sb.Append(" (");
        sb.Append(QuoteIdentifier(migrationIdColumnName));
        if (HasTimestampColumn)
        {
          sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
          sb.Append(QuoteIdentifier(timestampColumnName));
        }
        if (HasContextKeyColumn)
        {
          sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
          sb.Append(QuoteIdentifier(contextKeyColumnName));
        }
        sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
        sb.Append(QuoteIdentifier(modelColumnName));
        sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
        sb.Append(QuoteIdentifier(productVersionColumnName));
        sb.Append(")");
      }
      sb.Append(" VALUES (");
      sb.Append(migrationId);
      if (HasTimestampColumn)
      {
        sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
        sb.Append(timestamp);
      }
      if (HasContextKeyColumn)
      {
        sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
        sb.Append(contextKey);
      }
      sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
      sb.Append(model);
      sb.Append(MigrationConfig.GetSyntax().GetDelimiter());
      sb.Append(productVersion);
      sb.Append(")");
    }

    /// <summary>
    /// The custom history table name is returned as stored, unquoted, and only when the source is
    /// exactly the unqualified default history name. Any other source, including a schema-qualified
    /// history table, is quoted via ResolveQualifiedName, whereas ResolveTargetName compares the
    /// name part after splitting.
    /// </summary>
    protected string GetHistoryTableName(string source)
    {
      if (MigrationConfig.GetSchemaSettings().RenameHistoryTable() && HistoryConstants.HasCustomTableName() && source == HistoryConstants.TableName)
        return HistoryConstants.CustomTableName;
      return ResolveQualifiedName(source);
    }

    /// <summary>
    /// Reads the timestamp through reflection, using the timestamp column's name as the property
    /// name, and throws when the operation type has no such property. The value must be a DateTime
    /// or the cast throws.
    /// </summary>
    protected virtual DateTime GetHistoryTimestamp(InsertHistoryOperation sqlOperation)
    {
      PropertyInfo propertyInfo = sqlOperation.GetType().GetProperty(HistoryConstants.TimestampColumn);
      if (propertyInfo == null)
      {
        throw new InvalidOperationException("InsertHistoryOperation has no '" + HistoryConstants.TimestampColumn + "'.");
      }

      var timestamp = (DateTime)propertyInfo.GetValue(sqlOperation, null);

      // For example, 12:00:00.250 becomes 12:00:00.000.
      if (TruncateMilliseconds && timestamp.Millisecond != 0)
      {
        timestamp = timestamp.AddMilliseconds(-timestamp.Millisecond);
      }

      // Keeps history timestamps increasing: a value less than MinimumTimestampStepMs after the
      // previous one, or earlier than it, becomes the previous value plus the step. With a step of
      // 10 and a previous value of 12:00:00.000, 12:00:00.004 becomes 12:00:00.010, while
      // 12:00:00.030 is kept.
      if ((timestamp - MigrationTimestamp) < new TimeSpan(MinimumTimestampStepMs * TimeSpan.TicksPerMillisecond))
      {
        timestamp = MigrationTimestamp.AddMilliseconds(MinimumTimestampStepMs);
      }

      // The stored value is the baseline for the next insert, in this run and later ones, and
      // signals to GenerateStatements that a timestamp was produced.
      MigrationTimestamp = timestamp;
      return timestamp;
    }

    protected virtual bool TruncateMilliseconds
    {
      get { return false; }
    }

    protected virtual int MinimumTimestampStepMs
    {
      get { return 10; }
    }

    protected string GetContextKeyValue(InsertHistoryOperation sqlOperation)
    {
      return sqlOperation.ContextKey;
    }

    /// <summary>
    /// Builds the DELETE as raw SQL that matches the migration id, using the equality operator text
    /// from the configured syntax.
    /// </summary>
    protected virtual MigrationStatement2 GenerateDeleteHistory(DeleteHistoryOperation deleteHistoryOperation)
    {
      string column1 = HistoryConstants.MigrationIdColumn;
      string column2 = HistoryConstants.ContextKeyColumn;

      StringBuilder sb = new StringBuilder(150);
      sb.Append("DELETE FROM ");
      sb.Append(GetHistoryTableName(deleteHistoryOperation.Table));
      sb.Append(" WHERE ");
      sb.Append(QuoteIdentifier(column1));
      sb.Append(MigrationConfig.GetSyntax().GetEqualsOperator());
      sb.Append(Literals.StringLiteralFor(deleteHistoryOperation.MigrationId, MigrationIdLength));
      // With a context key column, the delete also matches the operation's context key.
      if (HasContextKeyColumn)
      {
        sb.Append(" AND ");
        sb.Append(QuoteIdentifier(column2));
        sb.Append(MigrationConfig.GetSyntax().GetEqualsOperator());
        sb.Append(Literals.StringLiteralFor(GetContextKeyValue(deleteHistoryOperation), ContextKeyLength));
      }

      SqlStatement statementDef = Factory.GetSql();
      statementDef.SetSql(sb.ToString());
      return statementDef;
    }

    private string GetContextKeyValue(DeleteHistoryOperation sqlOperation)
    {
      return sqlOperation.ContextKey;
    }

    /// <summary>
    /// Splits and quotes a name, applying the schema-ignore settings but never history table
    /// substitution or name capture.
    /// </summary>
    protected string ResolveQualifiedName(string qualifiedName)
    {
      string schema, name;
      return QuoteQualifiedName(qualifiedName, out schema, out name);
    }

    /// <summary>
    /// Standard target-name path, with history table substitution on.
    /// </summary>
    protected string ResolveTargetName(string qualifiedName, INameCapture sql)
    {
      return ResolveTargetName(qualifiedName, sql, true);
    }

    /// <summary>
    /// Joins the raw schema and name, then resolves them without history table substitution.
    /// Because the joined text is split again, a schema or name containing a dot makes
    /// SplitIdentifierParts throw.
    /// </summary>
    protected string QualifyWithSchema(string schema, string name)
    {
      string qualifiedName = JoinQualifiedName(schema, name);
      return ResolveTargetName(qualifiedName, null, false);
    }

    /// <summary>
    /// Splits the name, swaps in the custom history table name when the base name matches, then
    /// quotes both parts and joins them. A given capture receives the quoted schema, the unquoted
    /// schema and the unquoted, possibly substituted, base name; the schema is null when absent or
    /// ignored.
    /// </summary>
    private string ResolveTargetName(string qualifiedName, INameCapture sql, bool correctHistoryTable)
    {
      string quotedSchema, schema, name;
      SplitIdentifier(qualifiedName, out schema, out name);

      if (correctHistoryTable && MigrationConfig.GetSchemaSettings().RenameHistoryTable() && HistoryConstants.HasCustomTableName() && name == HistoryConstants.TableName)
      {
        name = HistoryConstants.CustomTableName;
      }

      string safeIdentifier = QuoteParts(schema, name, out quotedSchema);

      if (sql != null)
      {
        sql.SetQuotedSchema(quotedSchema);
        sql.SetSchema(schema);
        sql.SetBaseName(name);
      }

      return safeIdentifier;
    }

    /// <summary>
    /// Returns the quoted full name. quotedSchema gets the quoted schema or null, and name gets the
    /// unquoted base name.
    /// </summary>
    private string QuoteQualifiedName(string qualifiedName, out string quotedSchema, out string name)
    {
      string schema;
      SplitIdentifier(qualifiedName, out schema, out name);
      return QuoteParts(schema, name, out quotedSchema);
    }

    /// <summary>
    /// A null or empty schema yields just the quoted name, so (null, "Orders") gives the quoted
    /// Orders alone.
    /// </summary>
    private string QuoteParts(string schemaName, string name, out string quotedSchema)
    {
      if (!string.IsNullOrEmpty(schemaName))
        quotedSchema = QuoteIdentifier(schemaName);
      else
        quotedSchema = null;
      return JoinQualifiedName(quotedSchema, QuoteIdentifier(name));
    }

    /// <summary>
    /// An empty name yields an empty string even when a schema is given, and an empty schema yields
    /// the name alone. Otherwise the two are joined with one dot, so ("s", "t") gives "s.t".
    /// </summary>
    protected string JoinQualifiedName(string schema, string name)
    {
      if (string.IsNullOrEmpty(name))
        return string.Empty;
      if (string.IsNullOrEmpty(schema))
        return name;
      return schema + "." + name;
    }

    /// <summary>
    /// Works like SplitIdentifierParts, except that the schema becomes null when all schemas are
    /// ignored, or when the default schema is ignored and the split schema equals it exactly.
    /// </summary>
    protected void SplitIdentifier(string schemaQualifiedName, out string schema, out string name)
    {
      SplitIdentifierParts(schemaQualifiedName, out schema, out name);
      if (MigrationConfig.GetSchemaSettings().IgnoreSchemas() ||
          MigrationConfig.GetSchemaSettings().IgnoreDefaultSchema() && schema == HistoryConstants.DefaultSchema)
      {
        schema = null;
      }
    }

    /// <summary>
    /// Accepts at most one dot. Null or empty input comes back as the name, unchanged and
    /// unnormalized. "Orders" gives no schema and a normalized Orders, and "dbo.Orders" gives dbo
    /// and Orders, each normalized. "a.b.c" throws because its first and last dots differ, and
    /// ".Orders" and "dbo." throw as invalid.
    /// </summary>
    protected void SplitIdentifierParts(string qualifiedName, out string schemaName, out string name)
    {
      schemaName = null;
      name = qualifiedName;
      if (string.IsNullOrEmpty(qualifiedName))
        return;
      int i = qualifiedName.IndexOf('.');
      if (i < 0)
      {
        name = NormalizeIdentifier(qualifiedName);
        return;
      }
      int lastIndex = qualifiedName.LastIndexOf('.');
      if (i != lastIndex)
      {
        throw new InvalidOperationException(
            "The multi-part identifier '" + qualifiedName + "' could not be used. " +
            "Use two-part identifier instead.");
      }
      if (i == 0 || i == qualifiedName.Length - 1)
      {
        throw new InvalidOperationException(
            "Invalid multi-part identifier '" + qualifiedName + "'.");
      }

      schemaName = NormalizeIdentifier(qualifiedName.Substring(0, i));
      name = NormalizeIdentifier(qualifiedName.Substring(i + 1, qualifiedName.Length - i - 1));
    }

    /// <summary>
    /// Uses SplitIdentifierParts rather than SplitIdentifier so the schema is found even when the
    /// schema-ignore settings are on. Every occurrence of the schema followed by a dot is removed
    /// from the name by plain string replacement.
    /// </summary>
    private string RemoveSchemaPrefix(string qualifiedName, string name)
    {
      string schema, table;
      SplitIdentifierParts(qualifiedName, out schema, out table);
      return name.Replace(schema + ".", string.Empty);
    }

    /// <summary>
    /// Truncates only when the naming settings enable it, passing the prefix and length limit to
    /// NameTruncator unchanged.
    /// </summary>
    protected string TruncateName(string prefix, string name, int remainSize)
    {
      if (MigrationConfig.GetNaming().TruncateNames())
      {
        return NameTruncator.Truncate(prefix, name, remainSize);
      }
      return name;
    }

    /// <summary>
    /// Starts as the constructor's date and is moved forward by GetHistoryTimestamp. It is set to
    /// DateTime.Now when a run produced no history timestamp, and it is never reset between runs.
    /// </summary>
    internal DateTime MigrationTimestamp { get; set; }

    internal bool IsCompleted { get; set; }

    /// <summary>
    /// Both flags are fixed in the constructor by VersionSpecificActions and decide the column list
    /// and the values of history statements.
    /// </summary>
    protected bool HasTimestampColumn { get; private set; }

    protected bool HasContextKeyColumn { get; private set; }

    /// <summary>
    /// Refilled by each GenerateStatements run, and GenerateOperation appends each result here.
    /// </summary>
    protected List<MigrationStatement2> Statements { get; private set; }

    protected ProviderManifest Manifest { get; private set; }

    /// <summary>
    /// This and the service properties below stay null until the first GenerateStatements call and
    /// are replaced on every call.
    /// </summary>
    protected LiteralFormatter Literals { get; private set; }

    protected TypeNameBuilder TypeNames { get; private set; }

    protected MigrationOptions Options { get; private set; }

    protected DdlFactory Ddl { get; private set; }

    protected StatementFactory Factory { get; private set; }

    protected HistoryRecorder History { get; private set; }

    protected object Context { get; private set; }

    /// <summary>
    /// Read from the manifest on every access.
    /// </summary>
    protected string ManifestToken
    {
      get { return Manifest.GetToken(); }
    }
  }
}
