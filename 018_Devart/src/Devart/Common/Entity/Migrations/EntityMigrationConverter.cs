/*
 * Translates a sequence of Entity Framework Core migration operations into DbAction objects, with
 * a derived converter supplying identifier quoting and the vendor-specific factories.
 * ConvertToActions first builds the vendor, factories, constant generator and identifier checker,
 * clears the shared action list, then sends each operation through Visit to a typed overload. Each
 * overload fills objects from ObjectFactory and wraps them in actions from ActionFactory. Column
 * conversions look up the mapped EF property to settle store type and identity, while a group of
 * identifier helpers splits, unquotes, requotes and optionally truncates schema-qualified names
 * under EntityConfig switches. After all operations are visited, every action is offered to the
 * identifier length checker, a post-processing hook runs, and a copy of the list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity.Migrations {
  /// <summary>
  /// Subclasses supply identifier quoting, unquoting and the vendor factories; every other step is
  /// shared, and the typed Visit overloads stay virtual so a provider can replace single
  /// conversions.
  /// </summary>
  internal abstract class EntityMigrationConverter {
    /// <summary>
    /// Maps properties and CLR types to store types; InitializeVendorAndFactories also casts this
    /// same object to BaseProviderManifest for ProviderManifest.
    /// </summary>
    private IRelationalTypeMappingSource _modelManifest;
    /// <summary>
    /// Created lazily for the first column with no matching model property, then reused for all
    /// later ones, including across ConvertToActions calls, as the owner of temporary
    /// ColumnModelProperty instances.
    /// </summary>
    private MutableEntityType _tempEntityType;
    /// <summary>
    /// Created once in the constructor and cleared at the start of every conversion, so actions
    /// from one ConvertToActions call never carry into the next.
    /// </summary>
    private List<DbAction> _actions;
    private ServerStorage _storage;
    /// <summary>
    /// These vendor fields stay null until InitializeVendorAndFactories runs, so the Visit
    /// overloads and helpers that read them only work when reached from ConvertToActions.
    /// </summary>
    private EntityConstantGenerator _constantGenerator;
    private BaseProviderManifest _fallbackModelManifest;
    private SqlDdlVendor _vendor;
    private DbObjectFactory _objectFactory;
    private DbActionFactory _actionFactory;
    private IdentifierLengthChecker _identifierLengthChecker;
    private IModel _model;

    /// <summary>
    /// Quotes one identifier part; every schema and object name produced here passes through it one
    /// part at a time.
    /// </summary>
    protected abstract string QuoteSingleId(string id);

    /// <summary>
    /// Removes quoting from one identifier part; AlwaysSplitTwoPartId applies it to each part
    /// before names are requoted or compared.
    /// </summary>
    protected abstract string UnQuote(string id);

    /// <summary>
    /// Each factory hook runs once per ConvertToActions call, in the order set by
    /// InitializeVendorAndFactories; CreateIdentifierLengthChecker may return null to skip length
    /// checks.
    /// </summary>
    protected abstract EntityConstantGenerator CreateConstantGenerator();

    protected abstract SqlDdlVendor CreateVendor();

    protected abstract DbObjectFactory CreateObjectFactory();

    protected abstract DbActionFactory CreateActionFactory();

    protected abstract IdentifierLengthChecker CreateIdentifierLengthChecker();

    /// <summary>
    /// Only stores its inputs. No factory is built here, so the base constructor never calls the
    /// abstract hooks. LastDate keeps the given value until a conversion finishes without changing
    /// it.
    /// </summary>
    internal EntityMigrationConverter(ServerStorage storage, IModel model, IRelationalTypeMappingSource store, DateTime lastDate) {
      _model = model;
      _modelManifest = store;
      _storage = storage;
      LastDate = lastDate;

      _actions = new List<DbAction>();
    }

    /// <summary>
    /// Rebuilds all vendor objects on each conversion. The cast throws InvalidCastException when
    /// the type mapping source given to the constructor is not a BaseProviderManifest.
    /// </summary>
    private void InitializeVendorAndFactories() {
      _fallbackModelManifest = (BaseProviderManifest)_modelManifest;
      _constantGenerator = CreateConstantGenerator();
      _vendor = CreateVendor();
      _objectFactory = CreateObjectFactory();
      _actionFactory = CreateActionFactory();
      _identifierLengthChecker = CreateIdentifierLengthChecker();
    }

    /// <summary>
    /// The order of steps matters. The factories must exist before any Visit runs. The list is
    /// cleared before new actions are added. The length checker sees the complete list before
    /// PostprocessActions. An empty operation sequence yields an empty list and still stamps
    /// LastDate with the current time.
    /// </summary>
    internal List<DbAction> ConvertToActions(IEnumerable<MigrationOperation> operations) {
      InitializeVendorAndFactories();

      ResetActions();

      // Snapshot used to detect whether visiting changed LastDate; if nothing did, the conversion
      // time is stamped instead.
      DateTime lastDate = LastDate;

      foreach (MigrationOperation operation in operations) {
        Visit(operation);
      }

      if (lastDate == LastDate) {
        LastDate = DateTime.Now;
      }

      // Skipped entirely when the subclass returns no checker; otherwise every collected action is
      // offered to it before post-processing.
      if (IdentifierLengthChecker != null) {
        foreach (DbAction action in Actions)
          action.Accept(IdentifierLengthChecker);
      }
      PostprocessActions();

      // ToList returns a new list, so callers can keep or change the result while Actions is
      // cleared by the next call.
      return Actions.ToList();
    }

    /// <summary>
    /// Hook for subclasses to adjust Actions after the identifier checks; the base does nothing.
    /// </summary>
    protected virtual void PostprocessActions() {
    }

    private void ResetActions() {
      Actions.Clear();
    }

    /// <summary>
    /// Dispatches on OperationKind, casts to the matching typed overload and appends its result.
    /// Only create-table and ensure-schema results are checked for null, so the base EnsureSchema
    /// overload adds nothing. Foreign key operations are skipped when EntityConfig disables foreign
    /// key scripting. An unlisted kind throws InvalidOperationException and stops the whole
    /// conversion.
    /// </summary>
    protected virtual void Visit(MigrationOperation operation) {
      OperationKind kind = operation.GetOperationKind();

      DbAction action;

      switch (kind) {
      case OperationKind.CreateTableOperation:
        action = Visit((CreateTableOperation)operation);
        if (action == null)
          return;
        break;
      case OperationKind.DropTableOperation:
        action = Visit((DropTableOperation)operation);
        break;
      case OperationKind.RenameTableOperation:
        action = Visit((RenameTableOperation)operation);
        break;
      case OperationKind.AddColumnOperation:
        action = Visit((AddColumnOperation)operation);
        break;
      case OperationKind.AlterColumnOperation:
        action = Visit((AlterColumnOperation)operation);
        break;
      case OperationKind.RenameColumnOperation:
        action = Visit((RenameColumnOperation)operation);
        break;
      case OperationKind.DropColumnOperation:
        action = Visit((DropColumnOperation)operation);
        break;
      case OperationKind.CreateIndexOperation:
        action = Visit((CreateIndexOperation)operation);
        break;
      case OperationKind.DropIndexOperation:
        action = Visit((DropIndexOperation)operation);
        break;
      case OperationKind.RenameIndexOperation:
        // Rename-index goes through a separate helper, which performs the cast before calling the
        // typed overload.
        action = VisitRenameIndex(operation);
        break;
      case OperationKind.AddUniqueConstraintOperation:
        action = Visit((AddUniqueConstraintOperation)operation);
        break;
      case OperationKind.DropUniqueConstraintOperation:
        action = Visit((DropUniqueConstraintOperation)operation);
        break;
      case OperationKind.AddPrimaryKeyOperation:
        action = Visit((AddPrimaryKeyOperation)operation);
        break;
      case OperationKind.DropPrimaryKeyOperation:
        action = Visit((DropPrimaryKeyOperation)operation);
        break;
      case OperationKind.AddForeignKeyOperation:
        if (!EntityConfig.DatabaseScript.ForeignKey.Enabled) {
          return;
        }
        action = Visit((AddForeignKeyOperation)operation);
        break;
      case OperationKind.DropForeignKeyOperation:
        if (!EntityConfig.DatabaseScript.ForeignKey.Enabled) {
          return;
        }
        action = Visit((DropForeignKeyOperation)operation);
        break;
      case OperationKind.CreateSequenceOperation:
        action = Visit((CreateSequenceOperation)operation);
        break;
      case OperationKind.AlterSequenceOperation:
        action = Visit((AlterSequenceOperation)operation);
        break;
      case OperationKind.RestartSequenceOperation:
        action = Visit((RestartSequenceOperation)operation);
        break;
      case OperationKind.DropSequenceOperation:
        action = Visit((DropSequenceOperation)operation);
        break;
      case OperationKind.SqlOperation:
        action = Visit((SqlOperation)operation);
        break;
      case OperationKind.EnsureSchemaOperation:
        action = Visit((EnsureSchemaOperation)operation);
        if (action == null)
          return;
        break;
      case OperationKind.DropSchemaOperation:
        action = Visit((DropSchemaOperation)operation);
        break;
      case OperationKind.InsertDataOperation:
        action = Visit((InsertDataOperation)operation);
        break;
      case OperationKind.UpdateDataOperation:
        action = Visit((UpdateDataOperation)operation);
        break;
      case OperationKind.DeleteDataOperation:
        action = Visit((DeleteDataOperation)operation);
        break;
      default:
        throw new InvalidOperationException(string.Format("Unknown operation kind {0}.", kind));
      }

      _actions.Add(action);
    }

    /// <summary>
    /// Builds a DbTable with its columns, an optional primary key, inline foreign keys, and unique
    /// constraints turned into indexes. The primary key gets an explicit name only when the
    /// operation's name is not the default; otherwise FullName stays as CreatePrimaryKey left it.
    /// </summary>
    protected virtual DbAction Visit(CreateTableOperation operation) {
      DbTable table = ObjectFactory.CreateTable();

      // Example: Schema "sales" and Name "Orders" give "sales.Orders", which QuoteComplexTableName
      // splits and requotes part by part while filling the table's schema fields.
      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Name : operation.Schema + '.' + operation.Name;
      table.FullName = QuoteComplexTableName(tableName, table);

      // A primary key with no columns is treated as absent, so no DbPrimaryKey is attached.
      if (operation.PrimaryKey != null && operation.PrimaryKey.Columns.Count() > 0) {
        DbPrimaryKey primaryKey = ObjectFactory.CreatePrimaryKey();

        if (!operation.PrimaryKey.GetPrimaryKeyOperation().HasDefaultName) {
          primaryKey.FullName = CreatePrimaryFullName(operation.PrimaryKey.GetPrimaryKeyOperation());
        }
        primaryKey.TableName = table.FullName;

        foreach (string columnName in operation.PrimaryKey.Columns) {
          primaryKey.Columns.Add(QuoteSingleId(columnName));
        }

        table.PrimaryKey = primaryKey;
      }

      List<string> identityColumns = null;

      foreach (var columnOperation in operation.Columns) {
        ColumnModel columnModel = GetColumnModel(columnOperation);

        bool isPrimaryKeyColumn = false;
        if (operation.PrimaryKey != null) {
          // Column membership uses an exact, case-sensitive string comparison against the primary
          // key column names.
          isPrimaryKeyColumn = operation.PrimaryKey.Columns.Any(columnName => columnName == columnOperation.Name);
        }

        // Identity columns are collected only for vendors that forbid more than one, so the check
        // below never fires for vendors that allow several.
        bool isIdentity = IsIdentityColumn(isPrimaryKeyColumn, columnModel.IsIdentity, columnModel.Type);
        if (isIdentity && !Vendor.AllowMultipleIdentity) {
          if (identityColumns == null) {
            identityColumns = new List<string>();
          }
          identityColumns.Add(columnOperation.Name);
        }

        DbColumn column = ConvertColumn(columnModel, isPrimaryKeyColumn, isIdentity, false, false);
        table.Columns.Add(column);
      }

      // Example: on a vendor that forbids multiple identities, two Int32 key columns both
      // generated on add give two entries here, and the table conversion throws, listing both
      // names.
      if (identityColumns != null && identityColumns.Count > 1) {
        throw new InvalidOperationException(
          string.Format("Identity columns in the table '{0}' overlap: multiple identities are not supported by the database. Overlapping identities are '{1}'.",
            table.FullName,
            string.Join(", ", identityColumns.ToArray())
          )
        );
      }

      // Inline foreign keys call the typed overload directly rather than the dispatcher, so the
      // EntityConfig foreign key switch does not apply to them. An override of that overload must
      // still return an AddForeignKeyAction, or the cast throws.
      if (operation.ForeignKeys != null && operation.ForeignKeys.Count > 0) {
        table.ForeignKeys = new List<DbForeignKey>(operation.ForeignKeys.Count);
        foreach (AddForeignKeyOperation fkOperation in operation.ForeignKeys) {
          AddForeignKeyAction fkAction = (AddForeignKeyAction)Visit(fkOperation);
          table.ForeignKeys.Add(fkAction.ForeignKey);
        }
      }

      // Unique constraints are stored as unique indexes on the table; the overload's result must
      // be a CreateIndexAction for the cast to succeed.
      if (operation.UniqueConstraints != null && operation.UniqueConstraints.Count > 0) {
        table.Indexes = new List<DbIndex>(operation.UniqueConstraints.Count);
        foreach (AddUniqueConstraintOperation ucOperation in operation.UniqueConstraints) {
          CreateIndexAction cia = (CreateIndexAction)Visit(ucOperation);
          table.Indexes.Add(cia.Index);
        }
      }

      CreateTableAction createTableAction = ActionFactory.CreateTable();
      createTableAction.Table = table;

      return createTableAction;
    }

    /// <summary>
    /// A column is identity only when three things hold: the model marks it so, it is in the
    /// primary key or the vendor allows identity elsewhere, and its type is Int16, Int32 or Int64.
    /// Example: a non-key Int64 generated column on a vendor without AllowNonPkIdentity yields
    /// false, as does a decimal key column.
    /// </summary>
    private bool IsIdentityColumn(bool isPrimaryKeyColumn, bool isIdentity, PrimitiveTypeKind type) {
      if (isIdentity) {
        return (isPrimaryKeyColumn || Vendor.AllowNonPkIdentity) && (type == PrimitiveTypeKind.Int32 || type == PrimitiveTypeKind.Int64 || type == PrimitiveTypeKind.Int16);
      } else {
        return false;
      }
    }

    /// <summary>
    /// Passing the action as the identifier target lets QuoteComplexTableName fill its schema and
    /// unquoted names.
    /// </summary>
    protected virtual DbAction Visit(DropTableOperation operation) {
      DropTableAction dropTableAction = ActionFactory.DropTable();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Name : operation.Schema + '.' + operation.Name;
      dropTableAction.FullName = QuoteComplexTableName(tableName, dropTableAction);
      return dropTableAction;
    }

    /// <summary>
    /// Both names go through QuoteTwoPartId rather than QuoteComplexTableName, so the migration
    /// history workaround is not applied and no schema fields are filled on the action.
    /// </summary>
    protected virtual DbAction Visit(RenameTableOperation operation) {
      RenameTableAction renameTableAction = ActionFactory.RenameTable();

      string oldTableName = string.IsNullOrEmpty(operation.Schema) ? operation.Name : operation.Schema + '.' + operation.Name;
      string newTableName = string.IsNullOrEmpty(operation.NewSchema) ? operation.NewName : operation.NewSchema + '.' + operation.NewName;

      renameTableAction.OldName = QuoteTwoPartId(oldTableName);
      renameTableAction.NewName = QuoteTwoPartId(newTableName);

      return renameTableAction;
    }

    /// <summary>
    /// The added column is never treated as key or identity, and isAddedColumn lets GetDefaultValue
    /// supply a default for non-nullable columns.
    /// </summary>
    protected virtual DbAction Visit(AddColumnOperation operation) {
      AddColumnAction action = ActionFactory.AddColumn();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Table : operation.Schema + '.' + operation.Table;

      action.TableName = QuoteComplexTableName(tableName, null);
      action.Column = ConvertColumn(GetColumnModel(operation), false, false, true, false);

      return action;
    }

    /// <summary>
    /// The new definition is looked up in the EF model. The old column passes isAlteredColumn true
    /// to GetColumnModel, which skips the model lookup, so the old definition comes only from the
    /// operation itself.
    /// </summary>
    protected virtual DbAction Visit(AlterColumnOperation operation) {
      AlterColumnAction action = ActionFactory.AlterColumn();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Table : operation.Schema + '.' + operation.Table;

      action.TableName = QuoteComplexTableName(tableName, null);
      action.Column = ConvertColumn(GetColumnModel(operation), false, false, false, true);
      if (operation.OldColumn != null) {
        ColumnModel oldColumn = GetColumnModel(operation.OldColumn, operation.Schema, operation.Table, operation.Name, true);
        action.OldColumn = ConvertColumn(oldColumn, false, false, false, true);
      }

      return action;
    }

    /// <summary>
    /// Only the table and column names are needed to drop a column; no column model is built.
    /// </summary>
    protected virtual DbAction Visit(DropColumnOperation operation) {
      DropColumnAction action = ActionFactory.DropColumn();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Table : operation.Schema + '.' + operation.Table;

      action.TableName = QuoteComplexTableName(tableName, null);
      action.FullName = QuoteSingleId(operation.Name);

      return action;
    }

    /// <summary>
    /// Column names are quoted as single parts; they are never split on a dot here.
    /// </summary>
    protected virtual DbAction Visit(RenameColumnOperation operation) {
      RenameColumnAction action = ActionFactory.RenameColumn();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Table : operation.Schema + '.' + operation.Table;

      action.TableName = QuoteTwoPartId(tableName);
      action.OldName = QuoteSingleId(operation.Name);
      action.NewName = QuoteSingleId(operation.NewName);

      return action;
    }

    /// <summary>
    /// A null IsNullable becomes nullable. The default value is computed after nullability,
    /// identity and timestamp are set, because GetDefaultValue reads those from the column.
    /// </summary>
    protected virtual DbColumn ConvertColumn(ColumnModel operation, bool isPrimaryKeyColumn, bool isIdentity, bool isAddedColumn, bool isAlteredColumn) {
      DbColumn column = ObjectFactory.CreateColumn();

      column.FullName = QuoteSingleId(operation.Name);
      column.IsNullable = operation.IsNullable ?? true;
      column.IsIdentity = isIdentity;
      column.IsTimestamp = operation.IsTimestamp;
      column.ServerType = GetStoreType(operation, isPrimaryKeyColumn, isIdentity, operation.StoreType);
      column.DefaultValue = GetDefaultValue(column, operation, isPrimaryKeyColumn, isAddedColumn);
      column.IsComputed = false;

      return column;
    }

    /// <summary>
    /// Precedence: raw DefaultValueSql is returned verbatim. Next comes a literal for DefaultValue
    /// from the constant generator. Next, a newly added column that is non-nullable, not identity,
    /// not computed and not a timestamp gets a type default. Otherwise null means no default.
    /// Adding a NOT NULL column to a table that already has rows needs such a value.
    /// </summary>
    protected virtual string GetDefaultValue(DbColumn column, ColumnModel operation, bool isPrimaryKeyColumn, bool isAddedColumn) {
      if (operation.DefaultValueSql != null)
        return operation.DefaultValueSql;

      PrimitiveTypeKind primitiveType = ToDevartPrimitiveTypeKind(operation.Type);
      int dbSpecificType = GetDatabaseSpecificType(operation);

      if (operation.DefaultValue != null) {
        return GetDefaultByValueForColumn(column, primitiveType, dbSpecificType, operation.DefaultValue);
      } else if (isAddedColumn && !column.IsNullable && !column.IsIdentity && !column.IsComputed && !column.IsTimestamp) {
        return GetDefaultForAddedColumn(column, primitiveType, dbSpecificType);
      }

      return null;
    }

    protected virtual string GetDefaultByValueForColumn(DbColumn column, PrimitiveTypeKind primitiveType, int dbSpecificType, object operationDefaultValue) {
      return ConstantGenerator.Visit(operationDefaultValue, primitiveType, dbSpecificType);
    }

    /// <summary>
    /// Supplies a zero-like literal per primitive kind: 0 for the numeric kinds, an empty string,
    /// false, the minimum DateTime or DateTimeOffset, a zero TimeSpan and Guid.Empty. Any other
    /// kind returns null, and the added column gets no default.
    /// </summary>
    protected virtual string GetDefaultForAddedColumn(DbColumn column, PrimitiveTypeKind primitiveType, int dbSpecificType) {
      switch (primitiveType) {
      case PrimitiveTypeKind.Byte:
      case PrimitiveTypeKind.Decimal:
      case PrimitiveTypeKind.Double:
      case PrimitiveTypeKind.Single:
      case PrimitiveTypeKind.SByte:
      case PrimitiveTypeKind.Int16:
      case PrimitiveTypeKind.Int32:
      case PrimitiveTypeKind.Int64:
        // The boxed integer 0 is passed for every numeric kind; the constant generator also
        // receives the target kind.
        return ConstantGenerator.Visit(0, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.String:
        return ConstantGenerator.Visit(string.Empty, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.Boolean:
        return ConstantGenerator.Visit(false, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.DateTime:
        return ConstantGenerator.Visit(DateTime.MinValue, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.DateTimeOffset:
        return ConstantGenerator.Visit(DateTimeOffset.MinValue, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.Time:
        return ConstantGenerator.Visit(TimeSpan.Zero, primitiveType, dbSpecificType);
      case PrimitiveTypeKind.Guid:
        return ConstantGenerator.Visit(Guid.Empty, primitiveType, dbSpecificType);
      default:
        return null;
      }
    }

    /// <summary>
    /// The base value 0 is forwarded to the constant generator as the database-specific type;
    /// subclasses may override it to pass a different code.
    /// </summary>
    protected virtual int GetDatabaseSpecificType(ColumnModel operation) {
      return 0;
    }

    /// <summary>
    /// Delegates to the provider manifest and tells it whether the column's primitive kind is
    /// Boolean; the key and identity flags are only available to overrides.
    /// </summary>
    protected virtual string GetStoreType(ColumnModel columnModel, bool isPrimaryKeyColumn, bool isIdentity, string storeType) {
      return ProviderManifest.GetStoreTypeDefinition(columnModel, columnModel.Type == PrimitiveTypeKind.Boolean, storeType);
    }

    /// <summary>
    /// Returns its argument unchanged; it is static, so subclasses cannot change it.
    /// </summary>
    protected static PrimitiveTypeKind ToDevartPrimitiveTypeKind(PrimitiveTypeKind primitiveTypeKind) {
      return primitiveTypeKind;
    }

    protected ColumnModel GetColumnModel(AddColumnOperation operation) {
      return GetColumnModel(operation, operation.Schema, operation.Table, operation.Name);
    }

    protected ColumnModel GetColumnModel(AlterColumnOperation operation) {
      return GetColumnModel(operation, operation.Schema, operation.Table, operation.Name);
    }

    /// <summary>
    /// Copies the operation's column settings into a new ColumnModel and derives the primitive kind
    /// from the CLR type. FillIdentity runs first to settle the store type and generated-on-add
    /// identity from the EF model. FillStoreType then can also mark identity from the provider's
    /// autoincrement annotation. Neither step clears an identity flag already set.
    /// </summary>
    protected ColumnModel GetColumnModel(ColumnOperation operation, string schemaName, string tableName, string columnName, bool isAlteredColumn = false) {
      ColumnModel result = new ColumnModel();
      result.Name = columnName;
      result.ClrType = operation.ClrType;
      result.Type = TypeHelpers.ToPrimitiveTypeKind(operation.ClrType);
      result.StoreType = operation.ColumnType;
      result.IsNullable = operation.IsNullable;
      result.MaxLength = operation.MaxLength;
      result.DefaultValue = operation.DefaultValue;
      result.DefaultValueSql = operation.DefaultValueSql;
      result.ComputedColumnSql = operation.ComputedColumnSql;
      result.Annotations = operation.GetAnnotations();

      FillIdentity(result, schemaName, tableName, columnName, isAlteredColumn);
      FillStoreType(result);

      return result;
    }

    /// <summary>
    /// Runs only when the subclass names an autoincrement annotation. The base name is null, so in
    /// the base class this never changes the model. Only an annotation whose value is the boolean
    /// true sets IsIdentity.
    /// </summary>
    private void FillStoreType(ColumnModel newmodel) {
      if (newmodel.Annotations != null && newmodel.Annotations.Any() && !String.IsNullOrEmpty(AutoincrementAnnotationName)) {
        Annotation identityAnnotation = newmodel.Annotations.FirstOrDefault(r => r.Name == AutoincrementAnnotationName);

        if (identityAnnotation != null && identityAnnotation.Value != null && identityAnnotation.Value is bool && (bool)identityAnnotation.Value) {
          newmodel.IsIdentity = true;
        }
      }
    }

    /// <summary>
    /// Overrides return the annotation name that marks autoincrement columns; null or empty turns
    /// the annotation check off.
    /// </summary>
    protected virtual string AutoincrementAnnotationName {
      get { return null; }
    }

    /// <summary>
    /// Resolves a property for the column: the real EF property when one maps to this schema, table
    /// and column, otherwise a ColumnModelProperty wrapping the ColumnModel itself. Old columns of
    /// an alter skip the lookup. The resolved property then drives both store type and identity.
    /// </summary>
    void FillIdentity(ColumnModel newmodel, string schemaName, string tableName, string columnName, bool isAlteredColumn) {
      IProperty sameProperty = isAlteredColumn ? null : FindSamePropetryForCodeFirst(schemaName, tableName, columnName);

      if (sameProperty == null) {
        if (_tempEntityType == null)
          _tempEntityType = new MutableEntityType(Model);

        sameProperty = new ColumnModelProperty(newmodel, _tempEntityType);
      }

      // With no explicit column type, the store type comes entirely from the property's type
      // mapping.
      if (string.IsNullOrEmpty(newmodel.StoreType)) {
        RelationalTypeMapping typeMapping;

        if (sameProperty != null)
          typeMapping = _modelManifest.GetMapping(sameProperty);
        else
          typeMapping = _modelManifest.GetMapping(newmodel.ClrType);

        newmodel.StoreType = typeMapping.StoreType;
      } else if (sameProperty != null) {
        RelationalTypeMapping typeMapping = _modelManifest.GetMapping(sameProperty);
        string defaultType = typeMapping.StoreType.ToLowerInvariant();
        string columnType = newmodel.StoreType.ToLowerInvariant();
        if (defaultType != columnType && defaultType.StartsWith(columnType)) {
          newmodel.StoreType = typeMapping.StoreType;
        }
      }

      // Generated-on-add properties become identity here. CreateTable then filters this through
      // IsIdentityColumn, while the other column conversions pass identity false to ConvertColumn.
      if (sameProperty != null && sameProperty.ValueGenerated == ValueGenerated.OnAdd) {
        newmodel.IsIdentity = true;
      }
    }

    /// <summary>
    /// Returns the first property, across every entity type mapped to the table, whose relational
    /// column name equals the given name exactly; null when there is no model or no matching type.
    /// </summary>
    private IProperty FindSamePropetryForCodeFirst(string schemaName, string tableName, string columnName) {
      IEnumerable<IEntityType> entityTypes = FindTypesByTableNameForCodeFirst(schemaName, tableName);

      if (entityTypes == null || !entityTypes.Any())
        return null;

      return entityTypes.SelectMany(entityType => entityType.GetProperties()).FirstOrDefault(property => property.Relational().ColumnName == columnName);
    }

    /// <summary>
    /// Schema and table names are compared with plain equality. A null schema here matches only
    /// entity types whose relational schema is also null, and differences in case prevent a match.
    /// </summary>
    private IEnumerable<IEntityType> FindTypesByTableNameForCodeFirst(string schemaName, string tableName) {
      if (Model == null)
        return null;
      return Model.GetEntityTypes().Where(entityType =>
          entityType.Relational().TableName == tableName &&
          entityType.Relational().Schema == schemaName);
    }

    /// <summary>
    /// A regular index keeps the operation's uniqueness flag, while a unique constraint below
    /// always yields a unique index through the same builder.
    /// </summary>
    protected virtual DbAction Visit(CreateIndexOperation operation) {
      var indexOperation = operation.GetIndexOperation();

      return CreateIndex(indexOperation, operation.IsUnique);
    }

    protected virtual DbAction Visit(AddUniqueConstraintOperation operation) {
      var indexOperation = operation.GetIndexOperation();

      return CreateIndex(indexOperation, true);
    }

    /// <summary>
    /// The index table is schema-qualified only when the vendor accepts a schema in the index table
    /// specification; otherwise the schema is split off and only the quoted table name is used.
    /// Column names are quoted one by one, in their given order.
    /// </summary>
    private CreateIndexAction CreateIndex(IndexOperation indexOperation, bool isUnique) {
      DbIndex index = ObjectFactory.CreateIndex();

      index.FullName = CreateIndexFullName(indexOperation, false);

      if (Vendor.SchemaNameInIndexTableSpecificationSupported) {
        index.TableName = QuoteTwoPartId(indexOperation.Table);
      } else {
        string unquotedIndexTableSchemaName;

        string unquotedIndexTableName;
        SplitTwoPartId(indexOperation.Table, out unquotedIndexTableSchemaName, out unquotedIndexTableName);

        index.TableName = QuoteSingleId(unquotedIndexTableName);
      }

      index.IsUnique = isUnique;
      index.Columns = indexOperation.Columns.Select(columnName => QuoteSingleId(columnName)).ToList();

      CreateIndexAction result = ActionFactory.CreateIndex();
      result.Index = index;
      return result;
    }

    /// <summary>
    /// Drops keep the unquoted column names when the operation lists them; a dropped unique
    /// constraint does not receive them.
    /// </summary>
    protected virtual DbAction Visit(DropIndexOperation operation) {
      var indexOperation = operation.GetIndexOperation();

      DropIndexAction action = DropIndex(indexOperation);
      if (indexOperation.Columns != null)
        action.UnquotedColumns = indexOperation.Columns.Select(s => UnQuote(s)).ToList();

      return action;
    }

    protected virtual DbAction Visit(DropUniqueConstraintOperation operation) {
      IndexOperation indexOperation = operation.GetIndexOperation();

      return DropIndex(indexOperation);
    }

    /// <summary>
    /// Passing the action lets QuoteComplexTableName fill its schema fields; isDrop true selects
    /// the vendor's drop-index schema rule in CreateIndexFullName.
    /// </summary>
    private DropIndexAction DropIndex(IndexOperation indexOperation) {
      DropIndexAction action = ActionFactory.DropIndex();

      action.TableName = QuoteComplexTableName(indexOperation.Table, action);
      action.FullName = CreateIndexFullName(indexOperation, true);

      return action;
    }

    private DbAction VisitRenameIndex(MigrationOperation migrationOperation) {
      return Visit((RenameIndexOperation)migrationOperation);
    }

    /// <summary>
    /// Both old and new names are treated as default names, so truncation applies to them whenever
    /// EntityConfig enables it. With UseCurrentSchema, the old name is used without the operation's
    /// schema; the new name is never qualified with the operation's schema.
    /// </summary>
    protected virtual DbAction Visit(RenameIndexOperation operation) {
      RenameIndexAction action = ActionFactory.RenameIndex();

      string tableName = string.IsNullOrEmpty(operation.Schema) ? operation.Table : operation.Schema + '.' + operation.Table;
      bool hasDefaultName = true;

      string oldTableName;

      if (EntityConfig.DatabaseScript.Index.UseCurrentSchema) {
        oldTableName = operation.Name;
      } else {
        oldTableName = string.IsNullOrEmpty(operation.Schema) ? operation.Name : operation.Schema + '.' + operation.Name;
      }

      action.TableName = QuoteTwoPartId(tableName);
      action.OldName = CreateIndexFullName(oldTableName, tableName, hasDefaultName, false);
      action.NewName = CreateIndexFullName(operation.NewName, tableName, hasDefaultName, false);

      return action;
    }

    private string CreateIndexFullName(IndexOperation indexOperation, bool isDrop) {
      return CreateIndexFullName(indexOperation.Name, indexOperation.Table, indexOperation.HasDefaultName, isDrop);
    }

    /// <summary>
    /// Builds an index name in stages. It first quotes the possibly schema-qualified name, then
    /// truncates and requotes a default name that exceeds the vendor limit. It may then leave the
    /// index part unquoted. Finally it borrows the table's schema when the vendor wants indexes
    /// qualified by it and the name has none.
    /// </summary>
    private string CreateIndexFullName(string name, string tableName, bool hasDefaultName, bool isDrop) {
      string quotedSchemaName;
      string unquotedIndexName;
      string result = QuoteTwoPartId(name, out quotedSchemaName, out unquotedIndexName);

      if (hasDefaultName) {
        string truncatedIndexName = GetTruncatedDefaultName(DdlNames.IndexPrefix, unquotedIndexName, Vendor.IndexNameMaxLength);
        // The name is rebuilt only when truncation actually shortened it, keeping any schema part
        // already quoted.
        if (truncatedIndexName != unquotedIndexName) {
          unquotedIndexName = truncatedIndexName;
          if (string.IsNullOrEmpty(quotedSchemaName))
            result = QuoteSingleId(truncatedIndexName);
          else
            result = quotedSchemaName + '.' + QuoteSingleId(truncatedIndexName);
        }
      }

      // With index quoting disabled, the schema stays quoted but the index name itself is emitted
      // bare.
      if (EntityConfig.CodeFirstOptions.DisableIndexQuoting) {
        string indexSchemaName;
        string indexUnquotedName;
        SplitTwoPartId(result, out indexSchemaName, out indexUnquotedName);
        if (!string.IsNullOrEmpty(indexSchemaName))
          result = ConcatMultipartId(QuoteSingleId(indexSchemaName), indexUnquotedName);
        else
          result = indexUnquotedName;
      }

      // Example: index "IX_Orders_Date" on table "sales.Orders", created on a vendor with
      // UseTableSchemaNameForCreateIndex, gives the quoted "sales" schema joined to the index
      // name. A name that already carries a schema is left alone. When the result ends with the
      // bare index name, that bare form is kept rather than quoted again.
      if (isDrop && Vendor.UseTableSchemaNameForDropIndex ||
          !isDrop && Vendor.UseTableSchemaNameForCreateIndex) {
        string tableSchemaName;
        string unquotedTableName;
        SplitTwoPartId(tableName, out tableSchemaName, out unquotedTableName);

        if (!string.IsNullOrEmpty(tableSchemaName)) {
          string indexSchemaName;
          string indexUnquotedName;
          SplitTwoPartId(result, out indexSchemaName, out indexUnquotedName);
          if (string.IsNullOrEmpty(indexSchemaName)) {
            if (result.EndsWith(indexUnquotedName))
              result = ConcatMultipartId(QuoteSingleId(tableSchemaName), indexUnquotedName);
            else
              result = ConcatMultipartId(QuoteSingleId(tableSchemaName), QuoteSingleId(indexUnquotedName));
          }
        }
      }

      return result;
    }

    protected virtual DbAction Visit(AddPrimaryKeyOperation operation) {
      var primaryKey = ObjectFactory.CreatePrimaryKey();

      // An operation table that already contains a dot is taken as schema-qualified, and its
      // Schema property is ignored.
      string tableName = string.IsNullOrEmpty(operation.Schema) || operation.Table.Contains('.') ? operation.Table : operation.Schema + '.' + operation.Table;
      primaryKey.TableName = QuoteComplexTableName(tableName, null);
      primaryKey.FullName = CreatePrimaryFullName(operation.GetPrimaryKeyOperation());
      primaryKey.Columns = operation.Columns.Select(column => QuoteSingleId(column)).ToList();

      AddPrimaryKeyAction result = ActionFactory.AddPrimaryKey();
      result.PrimaryKey = primaryKey;
      return result;
    }

    /// <summary>
    /// WasDefaultName records whether the key name was generated, next to the quoted key and table
    /// names.
    /// </summary>
    protected virtual DbAction Visit(DropPrimaryKeyOperation operation) {
      PrimaryKeyOperation pko = operation.GetPrimaryKeyOperation();

      DropPrimaryKeyAction dpka = ActionFactory.DropPrimaryKey();
      dpka.WasDefaultName = pko.HasDefaultName;

      dpka.FullName = CreatePrimaryFullName(pko);
      dpka.TableName = QuoteComplexTableName(operation.Table, dpka);

      //Check if table name was defined without scheme name.
      if (string.IsNullOrEmpty(dpka.SchemaName) && !string.IsNullOrEmpty(operation.Schema) && !operation.Table.Contains('.'))
        dpka.TableName = QuoteComplexTableName(operation.Schema + '.' + operation.Table, dpka);

      return dpka;
    }

    /// <summary>
    /// Example with RemoveSchemaFromDefaultConstraintName on: table "sales.Orders" and default name
    /// "PK_sales.Orders" become "PK_Orders" before truncation to ConstraintNameMaxLength and
    /// quoting. Explicit names are never stripped, but truncation still applies to them when
    /// enabled.
    /// </summary>
    private string CreatePrimaryFullName(PrimaryKeyOperation pko) {
      string name = pko.Name;
      if (pko.HasDefaultName && EntityConfig.CodeFirstOptions.RemoveSchemaFromDefaultConstraintName) {
        if (pko.Table.Contains('.') && name.Contains(pko.Table))
          name = RemoveSchemaFormTableName(pko.Table, name);
      }
      name = GetTruncatedDefaultName(DdlNames.PkPrefix, name, Vendor.ConstraintNameMaxLength);
      return QuoteSingleId(name);
    }

    /// <summary>
    /// The dependent table is always schema-qualified. The principal table keeps its schema only
    /// when the vendor supports a schema in foreign key references. Dependent columns are copied
    /// only when present; principal columns are always read and must not be null, or Select throws.
    /// </summary>
    protected virtual DbAction Visit(AddForeignKeyOperation operation) {
      var foreignKeyOperation = operation.GetForeignKeyOperation();
      DbForeignKey foreignKey = ObjectFactory.CreateForeignKey();

      foreignKey.TableName = QuoteTwoPartId(foreignKeyOperation.DependentTable);
      foreignKey.FullName = CreateForeignKeyFullName(foreignKeyOperation);
      if (foreignKeyOperation.DependentColumns != null)
        foreignKey.Columns = foreignKeyOperation.DependentColumns.Select(column => QuoteSingleId(column)).ToList();

      if (Vendor.SchemaNameInForeignKeyTableSpecificationSupported) {
        foreignKey.ReferencedTableName = QuoteTwoPartId(foreignKeyOperation.PrincipalTable);
      } else {
        string unquotedPrincipalSchemaName;
        string unquotedPrincipalName;
        SplitTwoPartId(foreignKeyOperation.PrincipalTable, out unquotedPrincipalSchemaName, out unquotedPrincipalName);
        foreignKey.ReferencedTableName = QuoteSingleId(unquotedPrincipalName);
      }

      foreignKey.ReferencedColumns = operation.PrincipalColumns.Select(column => QuoteSingleId(column)).ToList();
      foreignKey.OnDeleteAction = GetDeleteAction(operation);

      AddForeignKeyAction result = ActionFactory.AddForeignKey();
      result.ForeignKey = foreignKey;
      return result;
    }

    /// <summary>
    /// Maps the EF referential actions one to one; any value outside the five known ones falls back
    /// to NoAction.
    /// </summary>
    protected virtual Devart.Common.Entity.Migrations.ForeignKeyAction GetDeleteAction(AddForeignKeyOperation operation) {
      switch (operation.OnDelete) {
      case ReferentialAction.NoAction:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.NoAction;
      case ReferentialAction.Cascade:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.Cascade;
      case ReferentialAction.Restrict:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.Restrict;
      case ReferentialAction.SetNull:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.SetNull;
      case ReferentialAction.SetDefault:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.SetDefault;
      default:
        return Devart.Common.Entity.Migrations.ForeignKeyAction.NoAction;
      }
    }

    /// <summary>
    /// Like the index drop, the action carries WasDefaultName and the unquoted dependent column
    /// names next to the quoted key and table names.
    /// </summary>
    protected virtual DbAction Visit(DropForeignKeyOperation operation) {
      var foreignKeyOperation = operation.GetForeignKeyOperation();

      DropForeignKeyAction action = ActionFactory.DropForeignKey();

      action.WasDefaultName = foreignKeyOperation.HasDefaultName;
      action.TableName = QuoteComplexTableName(foreignKeyOperation.DependentTable, action);
      action.FullName = CreateForeignKeyFullName(foreignKeyOperation);

      if (foreignKeyOperation.DependentColumns != null)
        action.UnquotedColumns = foreignKeyOperation.DependentColumns.Select(column => UnQuote(column)).ToList();

      return action;
    }

    /// <summary>
    /// Strips both the dependent and the principal table schema from a default name, then truncates
    /// and quotes it. Example: "FK_sales.Orders_crm.Clients_ClientId" loses "sales." and "crm." to
    /// become "FK_Orders_Clients_ClientId".
    /// </summary>
    private string CreateForeignKeyFullName(ForeignKeyOperation operation) {
      string name = operation.Name;
      if (operation.HasDefaultName && EntityConfig.CodeFirstOptions.RemoveSchemaFromDefaultConstraintName) {
        if (operation.DependentTable.Contains('.') && name.Contains(operation.DependentTable))
          name = RemoveSchemaFormTableName(operation.DependentTable, name);

        if (!String.IsNullOrEmpty(operation.PrincipalTable) && operation.PrincipalTable.Contains('.') && name.Contains(operation.PrincipalTable))
          name = RemoveSchemaFormTableName(operation.PrincipalTable, name);
      }
      name = GetTruncatedDefaultName(DdlNames.FkPrefix, name, Vendor.ConstraintNameMaxLength);
      return QuoteSingleId(name);
    }

    /// <summary>
    /// Sequence names skip the migration history workaround and fill no identifier fields, since
    /// QuoteComplexSequenceName passes false and no target object.
    /// </summary>
    protected virtual DbAction Visit(CreateSequenceOperation operation) {
      DbSequence sequence = ObjectFactory.CreateSequence();

      sequence.FullName = QuoteComplexSequenceName(operation.Schema, operation.Name);
      sequence.StartValue = operation.StartValue;
      sequence.IncrementBy = operation.IncrementBy;
      sequence.IsCyclic = operation.IsCyclic;
      sequence.MinValue = operation.MinValue;
      sequence.MaxValue = operation.MaxValue;

      CreateSequenceAction action = ActionFactory.CreateSequence();
      action.Sequence = sequence;
      return action;
    }

    /// <summary>
    /// Alter carries every option except the start value, which only create and restart set.
    /// </summary>
    protected virtual DbAction Visit(AlterSequenceOperation operation) {
      DbSequence sequence = ObjectFactory.CreateSequence();

      sequence.FullName = QuoteComplexSequenceName(operation.Schema, operation.Name);
      sequence.IncrementBy = operation.IncrementBy;
      sequence.IsCyclic = operation.IsCyclic;
      sequence.MinValue = operation.MinValue;
      sequence.MaxValue = operation.MaxValue;

      AlterSequenceAction action = ActionFactory.AlterSequence();
      action.Sequence = sequence;
      return action;
    }

    /// <summary>
    /// Restart carries only the name and the new start value.
    /// </summary>
    protected virtual DbAction Visit(RestartSequenceOperation operation) {
      DbSequence sequence = ObjectFactory.CreateSequence();

      sequence.FullName = QuoteComplexSequenceName(operation.Schema, operation.Name);
      sequence.StartValue = operation.StartValue;

      RestartSequenceAction action = ActionFactory.RestartSequence();
      action.Sequence = sequence;
      return action;
    }

    protected virtual DbAction Visit(DropSequenceOperation operation) {
      DropSequenceAction action = ActionFactory.DropSequence();

      action.FullName = QuoteComplexSequenceName(operation.Schema, operation.Name);
      return action;
    }

    /// <summary>
    /// Raw SQL is copied verbatim; no quoting is applied to its text.
    /// </summary>
    protected virtual DbAction Visit(SqlOperation operation) {
      SqlAction action = ActionFactory.Sql();

      action.Sql = operation.Sql;
      return action;
    }

    /// <summary>
    /// Returns null, which makes the dispatcher record no action for schema creation.
    /// </summary>
    protected virtual DbAction Visit(EnsureSchemaOperation operation) {
      return null;
    }

    /// <summary>
    /// Any drop-schema operation aborts the whole conversion with InvalidOperationException.
    /// </summary>
    protected virtual DbAction Visit(DropSchemaOperation operation) {
      throw new InvalidOperationException("There is a bug in Entity Framework.");
    }

    #region DataMigration

    /// <summary>
    /// Requires a table name and a non-empty two-dimensional value grid. Columns are optional and
    /// stay unset when null. The quoted schema returned through tableQualifier is not used further.
    /// </summary>
    protected virtual DbAction Visit(InsertDataOperation operation) {
      if (string.IsNullOrWhiteSpace(operation.Table))
        throw new InvalidOperationException("Table name must be set.");

      if (operation.Values == null || operation.Values.GetLength(0) == 0 || operation.Values.GetLength(1) == 0)
        throw new InvalidOperationException("There is no value to insert into table.");

      InsertDataAction action = ActionFactory.InsertData();
      string tableQualifier;
      action.FullTableName = QuoteTableName(operation.Schema, operation.Table, out tableQualifier);

      if (operation.Columns != null) {
        action.Columns = QuoteIdentifiers(operation.Columns);
      }

      action.Values = VisitValues(operation.Values);

      return action;
    }

    /// <summary>
    /// Checks run in order, and the first failing one throws. Values and KeyValues must have the
    /// same number of rows, one key row per value row; their widths are not compared. Example: 2
    /// value rows with 3 key rows throws, reporting the row and column counts of both grids.
    /// </summary>
    protected virtual DbAction Visit(UpdateDataOperation operation) {
      if (string.IsNullOrWhiteSpace(operation.Table))
        throw new InvalidOperationException("Table name must be set.");

      if (operation.KeyColumns == null || operation.KeyColumns.Length == 0)
        throw new InvalidOperationException("Key columns must be set.");

      if (operation.KeyValues == null || operation.KeyValues.GetLength(0) == 0 || operation.KeyValues.GetLength(1) == 0)
        throw new InvalidOperationException("Key values cannot be empty.");

      if (operation.Columns == null || operation.Columns.Length == 0)
        throw new InvalidOperationException("Columns must be set.");

      if (operation.Values == null || operation.Values.GetLength(0) == 0 || operation.Values.GetLength(1) == 0)
        throw new InvalidOperationException("Values cannot be empty.");

      if (operation.Values.GetLength(0) != operation.KeyValues.GetLength(0))
        throw new InvalidOperationException(
            String.Format("Intersecting set of columns and values are different. {0} columns with {1} values and {2} key columns with {3} key values.",
            operation.Values.GetLength(0),
            operation.Values.GetLength(1),
            operation.KeyValues.GetLength(0),
            operation.KeyValues.GetLength(1)));

      UpdateDataAction action = ActionFactory.UpdateData();
      string tableQualifier;
      action.FullTableName = QuoteTableName(operation.Schema, operation.Table, out tableQualifier);

      action.Columns = QuoteIdentifiers(operation.Columns);
      action.KeyColumns = QuoteIdentifiers(operation.KeyColumns);
      action.Values = VisitValues(operation.Values);
      action.KeyValues = VisitValues(operation.KeyValues);

      return action;
    }

    /// <summary>
    /// Needs only the table and a non-empty key grid; the key columns are quoted and each key cell
    /// is turned into a literal.
    /// </summary>
    protected virtual DbAction Visit(DeleteDataOperation operation) {
      if (string.IsNullOrWhiteSpace(operation.Table))
        throw new InvalidOperationException("Table name must be set.");

      if (operation.KeyColumns == null || operation.KeyColumns.Length == 0)
        throw new InvalidOperationException("Key columns cannot be empty.");

      if (operation.KeyValues == null || operation.KeyValues.GetLength(0) == 0 || operation.KeyValues.GetLength(1) == 0)
        throw new InvalidOperationException("Key values must be set.");

      DeleteDataAction action = ActionFactory.DeleteData();
      string tableQualifier;
      action.FullTableName = QuoteTableName(operation.Schema, operation.Table, out tableQualifier);

      action.KeyColumns = QuoteIdentifiers(operation.KeyColumns);
      action.KeyValues = VisitValues(operation.KeyValues);

      return action;
    }

    private string[] QuoteIdentifiers(string[] columns) {
      return columns.Select(s => QuoteSingleId(s)).ToArray();
    }

    /// <summary>
    /// Produces a grid of SQL literals with the same dimensions, converting each cell on its own.
    /// </summary>
    private string[,] VisitValues(object[,] values) {
      string[,] result = new string[values.GetLength(0), values.GetLength(1)];

      for (int i = 0; i < values.GetLength(0); i++) {
        for (int j = 0; j < values.GetLength(1); j++) {
          object val = values[i, j];
          result[i, j] = VisitValueForId(val);
        }
      }

      return result;
    }

    /// <summary>
    /// Both null and DBNull become the literal NULL; every other value is formatted by the constant
    /// generator without a target type.
    /// </summary>
    private string VisitValueForId(object val) {
      if (val == null || val == DBNull.Value) {
        return "NULL";
      } else {
        return ConstantGenerator.VisitValue(val);
      }
    }

    #endregion

    #region IdentifierManagementMethods

    protected string QuoteTwoPartId(string id) {
      string schemaName, name;
      return QuoteTwoPartId(id, out schemaName, out name);
    }

    /// <summary>
    /// Table-name entry point that allows the migration history workaround; pass null when no
    /// action needs its schema fields filled.
    /// </summary>
    protected string QuoteComplexTableName(string id, IDbObjectIdentifier objectId) {
      return QuoteComplexTableName(id, objectId, true);
    }

    protected string QuoteComplexSequenceName(string schemaName, string name) {
      string fullName = ConcatMultipartId(schemaName, name);
      return QuoteComplexTableName(fullName, null, false);
    }

    /// <summary>
    /// Splits the name, applies the optional migration history workaround and requotes both parts.
    /// When a target object is given, it records the quoted schema plus the unquoted schema and
    /// object names on it. The workaround swaps in the alternative name only when quoting is
    /// disabled, history-based Code First is active and the table is the migration history table.
    /// </summary>
    private string QuoteComplexTableName(string id, IDbObjectIdentifier objectId, bool isRenameCodeFirstWorkaroundSupported) {
      string unquotedSchemaName;
      string unquotedTableName;
      SplitTwoPartId(id, out unquotedSchemaName, out unquotedTableName);

      if (isRenameCodeFirstWorkaroundSupported && EntityConfig.Workarounds.DisableQuoting && CodeFirstUtils.IsMigrationHistoryBasedCodeFirst && unquotedTableName == CodeFirstUtils.MigrationHistoryTableName) {
        unquotedTableName = CodeFirstUtils.MigrationHistoryUnquotedTableName;
      }

      string schemaName;
      string result = QuoteTableName(unquotedSchemaName, unquotedTableName, out schemaName);

      if (objectId != null) {
        objectId.SchemaName = schemaName;
        objectId.UnquotedSchemaName = unquotedSchemaName;
        objectId.UnquotedObjectName = unquotedTableName;
      }

      return result;
    }

    /// <summary>
    /// Does the same split and requote without the workaround; name receives the unquoted object
    /// part, and schemaName receives the quoted schema or null.
    /// </summary>
    private string QuoteTwoPartId(string id, out string schemaName, out string name) {
      string unquotedSchemaName;
      SplitTwoPartId(id, out unquotedSchemaName, out name);
      return QuoteTableName(unquotedSchemaName, name, out schemaName);
    }

    /// <summary>
    /// Example: ("sales", "Orders") yields the quoted schema, a dot and the quoted table, and also
    /// returns the quoted schema through tableQualifier. A null or empty schema yields only the
    /// quoted table and a null qualifier.
    /// </summary>
    private string QuoteTableName(string schemaName, string tableName, out string tableQualifier) {
      if (!string.IsNullOrEmpty(schemaName)) {
        tableQualifier = QuoteSingleId(schemaName);
      } else {
        tableQualifier = null;
      }

      return ConcatMultipartId(tableQualifier, QuoteSingleId(tableName));
    }

    /// <summary>
    /// An empty name yields an empty string even when a schema is given; an empty schema yields the
    /// name alone.
    /// </summary>
    protected string ConcatMultipartId(string schemaName, string name) {
      if (string.IsNullOrEmpty(name))
        return string.Empty;

      if (string.IsNullOrEmpty(schemaName))
        return name;

      return schemaName + '.' + name;
    }

    /// <summary>
    /// Same as AlwaysSplitTwoPartId, except that EntityConfig workarounds may drop the schema:
    /// always under IgnoreSchemaName, or only when it equals CodeFirstUtils.DboSchemaName under
    /// IgnoreDboSchemaName.
    /// </summary>
    protected void SplitTwoPartId(string id, out string schemaName, out string name) {
      AlwaysSplitTwoPartId(id, out schemaName, out name);

      if (EntityConfig.Workarounds.IgnoreSchemaName ||
          EntityConfig.Workarounds.IgnoreDboSchemaName && schemaName == CodeFirstUtils.DboSchemaName) {
        schemaName = null;
      }
    }

    /// <summary>
    /// Accepts at most one dot, and not as the first or last character; each part goes through
    /// UnQuote. Examples: "Orders" gives a null schema and the unquoted name, and "sales.Orders"
    /// gives both parts. "a.b.c", ".Orders" and "sales." throw InvalidOperationException. Null or
    /// empty input comes back as the name with a null schema. The dot is found by plain character
    /// search, so a dot inside a quoted part counts as the separator.
    /// </summary>
    protected void AlwaysSplitTwoPartId(string id, out string schemaName, out string name) {
      schemaName = null;
      name = id;

      if (string.IsNullOrEmpty(id)) {
        return;
      }

      int dotPosition = id.IndexOf('.');
      if (dotPosition < 0) {
        name = UnQuote(id);
        return;
      }

      int lastDotPosition = id.LastIndexOf('.');
      if (dotPosition != lastDotPosition) {
        throw new InvalidOperationException(String.Format("Unsupported name {0}. Support only one schema name.", id));
      }

      if (dotPosition == 0 || dotPosition == id.Length - 1) {
        throw new InvalidOperationException(String.Format("Unsupported name {0}. Name shouldn't begin or end with a schema name separator.", id));
      }

      schemaName = UnQuote(id.Substring(0, dotPosition));
      name = UnQuote(id.Substring(dotPosition + 1, id.Length - dotPosition - 1));
    }

    /// <summary>
    /// Removes every occurrence of the schema followed by a dot from the given name; the split
    /// ignores the EntityConfig schema workarounds, so the literal schema text is matched.
    /// </summary>
    private string RemoveSchemaFormTableName(string id, string name) {
      string schemaName;
      string objectName;
      AlwaysSplitTwoPartId(id, out schemaName, out objectName);
      return name.Replace(schemaName + '.', String.Empty);
    }

    /// <summary>
    /// Shortening happens only when TruncateLongDefaultNames is on, with the prefix and length
    /// limit handed to EntityScriptGenerator; otherwise the name comes back untouched.
    /// </summary>
    protected string GetTruncatedDefaultName(string prefix, string objectName, int maxNameLength) {
      if (EntityConfig.CodeFirstOptions.TruncateLongDefaultNames) {
        return EntityScriptGenerator.GetTruncatedAndRenamedIndentifier(prefix, objectName, maxNameLength);
      }
      return objectName;
    }

    #endregion

    #region ConvertArguments

    /// <summary>
    /// Starts at the constructor value; ConvertToActions replaces it with the current time when
    /// visiting leaves it unchanged.
    /// </summary>
    internal DateTime LastDate { get; set; }

    internal bool Scripting { get; set; }

    protected bool CreatedOnSupports { get; private set; }

    protected bool ContextKeySupports { get; private set; }

    /// <summary>
    /// Exposes the live list, so entries a subclass adds or removes in PostprocessActions change
    /// what ConvertToActions returns.
    /// </summary>
    protected List<DbAction> Actions { get { return _actions; } }

    protected ServerStorage Storage { get { return _storage; } }

    protected EntityConstantGenerator ConstantGenerator { get { return _constantGenerator; } }

    /// <summary>
    /// The same object as the type mapping source, seen as BaseProviderManifest; null until the
    /// first conversion starts.
    /// </summary>
    protected BaseProviderManifest ProviderManifest { get { return _fallbackModelManifest; } }

    protected SqlDdlVendor Vendor { get { return _vendor; } }

    protected DbObjectFactory ObjectFactory { get { return _objectFactory; } }

    protected DbActionFactory ActionFactory { get { return _actionFactory; } }

    protected IdentifierLengthChecker IdentifierLengthChecker { get { return _identifierLengthChecker; } }

    protected IModel Model { get { return _model; } }
    #endregion

    /// <summary>
    /// Read from Storage on every access rather than cached.
    /// </summary>
    protected string ProviderManifestToken { get { return this.Storage.VersionToken; } }
  }
}
