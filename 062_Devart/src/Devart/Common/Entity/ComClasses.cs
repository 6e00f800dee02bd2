/*
 * Adapts the EF Core relational pipeline for the Salesforce provider. ConnectionTransaction wraps
 * a provider transaction so that it reports a connection wrapper as its connection.
 * PrimitiveTypeMapping gives each type mapping a primitive kind and an integer provider type code.
 * SingularCommandBatch takes one modification command at a time. When the column-name formatter's
 * InsertNullBehaviour is Omit, it strips null-valued write columns and re-wraps the rest in a
 * ReadOnlyModificationCommand. It then turns the remaining columns into command parameters and,
 * after execution, checks the affected-row count of a lone update or delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Common.Entity
{
  using ValueConverter = Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter;

  /// <summary>
  /// Code that reads Connection from this transaction gets the DbConnectionWrapper, not the
  /// connection that owns the inner transaction.
  /// </summary>
  internal class ConnectionTransaction : DbTransaction, IDisposable
  {
    #region Fields
    private DbConnectionWrapper connection;
    private DbTransaction internalTransaction;
    #endregion

    #region Constructors
    public ConnectionTransaction(DbConnectionWrapper connection, DbTransaction internalTransaction)
    {
      // Both arguments are required; a null throws before any field is assigned.
      ArgumentGuard.ThrowIfNull(connection, "connection");
      ArgumentGuard.ThrowIfNull(internalTransaction, "internalTransaction");
      this.connection = connection;
      InternalTransaction = internalTransaction;
    }
    #endregion

    #region Overrided Members
    public override System.Data.IsolationLevel IsolationLevel {
      get { return InternalTransaction.IsolationLevel; }
    }

    protected override DbConnection DbConnection {
      get { return connection; }
    }

    public override void Commit()
    {
      InternalTransaction.Commit();
    }

    public override void Rollback()
    {
      InternalTransaction.Rollback();
    }

    /// <summary>
    /// Disposing the wrapper also disposes the inner transaction; the finalizer path, where
    /// disposing is false, leaves it alone.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && internalTransaction != null)
        internalTransaction.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Hides Dispose rather than overriding it. base.Dispose() runs Dispose(true) first, and then
    /// both references are cleared. A caller holding the object as DbTransaction gets the base
    /// Dispose, which disposes the inner transaction but keeps both references.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
      connection = null;
      InternalTransaction = null;
    }

    #endregion

    #region Properties
    /// <summary>
    /// The setter is private: the constructor sets it and the hiding Dispose clears it.
    /// </summary>
    public DbTransaction InternalTransaction {
      get { return internalTransaction; }
      private set { internalTransaction = value; }
    }
    #endregion
  }

  internal abstract partial class PrimitiveTypeMapping : Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping, ITypeMapping
  {
    /// <summary>
    /// Read and written only through the explicit ITypeMapping methods below.
    /// </summary>
    private PrimitiveTypeKind _primitiveTypeKind;

    #region Constructors
    /// <summary>
    /// The kind is derived from the CLR type by ClrTypeMapper, and the integer code is stored as
    /// given.
    /// </summary>
    protected PrimitiveTypeMapping(string storeType, Type clrType, Int32 databaseSpecificType)
       : base(storeType, clrType, null, false)
    {
      this.PrimitiveTypeKind = ClrTypeMapper.GetPrimitiveTypeFromValueType(clrType);
      DatabaseSpecificType = databaseSpecificType;
    }

    /// <summary>
    /// The clone paths use this constructor so that kind and code carry over from the source
    /// mapping instead of being derived again.
    /// </summary>
    protected PrimitiveTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind primitiveTypeKind, Int32 databaseSpecificType)
         : base(parameters)
    {
      this.PrimitiveTypeKind = primitiveTypeKind;
      this.DatabaseSpecificType = databaseSpecificType;
    }
    #endregion

    #region  Methods
    /// <summary>
    /// Each EF Core Clone overload forwards to its numbered counterpart (Clone2, Clone3 or Clone4),
    /// which SalesforceTypeMapping overrides to return its own type.
    /// </summary>
    public override Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping Clone(string storeType, int? size)
    {
      return Clone2(storeType, size);
    }

    public override CoreTypeMapping Clone(ValueConverter converter)
    {
      return Clone3(converter);
    }

    protected override Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping Clone(Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping.RelationalTypeMappingParameters parameters)
    {
      return Clone4(parameters);
    }
    #endregion

    #region Public Fields

    /// <summary>
    /// Provider type code; SalesforceTypeMapping reads it back as a SalesforceType.
    /// </summary>
    public Int32 DatabaseSpecificType { get; set; }

    #endregion

    #region ITypeMapping Members

    PrimitiveTypeKind ITypeMapping.GetTypeKind()
    {
      return _primitiveTypeKind;
    }

    void ITypeMapping.SetTypeKind(PrimitiveTypeKind value)
    {
      _primitiveTypeKind = value;
    }

    #endregion
  }

  internal interface IRelationalOptionsProvider : ISingletonOptions
  {
    ProviderVersionBase GetOptions();
  }

  internal enum LikeType
  {
    None = 0,
    StartsWith = 1,
    Contains = 2,
    EndsWith = 3
  }

  internal enum PrimitiveTypeKind
  {
    Default = 0,
    Binary = 1,
    Boolean = 2,
    Byte = 3,
    DateTime = 4,
    Decimal = 5,
    Double = 6,
    Guid = 7,
    Single = 8,
    SByte = 9,
    Int16 = 10,
    Int32 = 11,
    Int64 = 12,
    String = 13,
    Time = 14,
    DateTimeOffset = 15,
    Geometry = 16,
    Geography = 17,
    /// <summary>
    /// Kinds from 1001 up are numbered apart from the scalar kinds 0 to 17.
    /// </summary>
    CollectionType = 1001,
    Enum = 1002,
    EnumAsString = 1003,
    Dictionary = 1004,
    ProviderSpecific = 1005
  }

  internal enum ValueKind
  {
    Null = 0,
    Default = 1,
    Constant = 2,
    Parameter = 3
  }

  [Flags]
  internal enum AccessFlags
  {
    None = 0,
    Read = 1,
    Write = 2,
    Execute = 3
  }

  /// <summary>
  /// Checks affected rows after its single command runs. Before queuing, it can drop write columns
  /// whose value is null.
  /// </summary>
  internal class SingularCommandBatch : SingularModificationCommandBatch
  {
    #region Public Fields
    private readonly IRelationalCommandBuilderFactory _commandBuilderFactory;
    #endregion

    #region Constructors
    public SingularCommandBatch(
       ModificationCommandBatchFactoryDependencies dependencies)
       : base(dependencies)
    {
      _commandBuilderFactory = dependencies.CommandBuilderFactory;
    }
    #endregion

    #region  Methods
    /// <summary>
    /// The base consumes the reader first, so RecordsAffected is inspected only after that.
    /// </summary>
    protected override void Consume(RelationalDataReader reader)
    {
      base.Consume(reader);
      ConsumeDataReader(reader);
    }

    /// <summary>
    /// ConsumeDataReader runs after the base task completes, so it reads RecordsAffected only
    /// once the base has finished with the reader.
    /// </summary>
    protected override async Task ConsumeAsync(RelationalDataReader reader, CancellationToken cancellationToken = default)
    {
      await base.ConsumeAsync(reader, cancellationToken).ConfigureAwait(false);
      ConsumeDataReader(reader);
    }
    /// <summary>
    /// The check applies only when the batch holds one command that returns no result set and is an
    /// update or a delete. Inserts and commands that read values back are never checked here.
    /// </summary>
    private void ConsumeDataReader(RelationalDataReader reader)
    {
      DbDataReader dbReader = reader.DbDataReader;
      if (ModificationCommands.Count == 1) {
        ModificationCommand modificationCommand = ModificationCommands[0];
        if (CommandResultSet[0] == ResultSetMapping.NoResultSet) {
          if (modificationCommand.EntityState == EntityState.Modified || modificationCommand.EntityState == EntityState.Deleted) {
            // Exactly one row must be affected. For example, an update whose condition matched no
            // row reports 0 and raises a concurrency exception with expected 1 and actual 0.
            if (dbReader.RecordsAffected != 1) {
              ThrowAggregateUpdateConcurrencyException(1, 1, dbReader.RecordsAffected);
            }
          }
        }
      }
    }
    /// <summary>
    /// Under Omit, null-valued write columns are taken out so the SQL sends no value for them.
    /// Under any other behaviour, the command passes to the base unchanged.
    /// </summary>
    public override bool AddCommand(ModificationCommand modificationCommand)
    {
      InsertNullBehaviour nullBehaviour = ServiceLocator.GetColumnNameFormatter().InsertNullBehaviour;
      if ((nullBehaviour == InsertNullBehaviour.Omit)) {
        bool removedAny = false;
        List<ColumnModification> columnModifications = new List<ColumnModification>(modificationCommand.ColumnModifications);
        // Walks backwards so that RemoveAt shifts only entries already visited.
        for (int i = (columnModifications.Count - 1); i >= 0; i--)
        {
          ColumnModification modification = columnModifications[i];
          // The Count check uses the shrinking list, so at least one column always remains. For
          // example, with columns Id (read), Name = null (write) and Age = 5 (write), only Name is
          // removed.
          if ((modification.IsWrite) && (modification.Value == null) && (columnModifications.Count > 1)) {
            if (!modification.IsRead) {
              columnModifications.RemoveAt(i);
              removedAny = true;
            } else {
              // A column that is also read back stays in the list as a read-only copy, so its
              // value still returns after the statement runs.
              columnModifications[i] = CreateModificationCommand(modification, false);
              removedAny = true;
            }
          }
        }
        // A new command is built only when something changed; otherwise the original command
        // object is added as is.
        if ((removedAny)) {
          ModificationCommand coreCommand = new ReadOnlyModificationCommand(modificationCommand.TableName, modificationCommand.Schema, columnModifications.AsReadOnly(), modificationCommand.RequiresResultPropagation);
          return base.AddCommand(coreCommand);
        }
      }
      return base.AddCommand(modificationCommand);
    }
    /// <summary>
    /// Without an entry, the copy takes the column name and both values directly. With an entry, it
    /// is built from the entry and reuses the original parameter name through the lambda.
    /// </summary>
    private ColumnModification CreateModificationCommand(ColumnModification original, bool isWrite)
    {
      if ((original.Entry == null)) {
        return (new ColumnModification(original.ColumnName, original.OriginalValue, original.Value, original.Property, original.IsRead, isWrite, original.IsKey, original.IsCondition, true));
      }
      return (new ColumnModification(original.Entry, original.Property,() => original.ParameterName, original.IsRead, isWrite, original.IsKey, original.IsCondition, original.IsConcurrencyToken, true));
    }
    /// <summary>
    /// Appends the generated command text, then adds one parameter for each current or original
    /// value the update generator needs. It walks every column of every command in the batch.
    /// </summary>
    protected override RawSqlCommand CreateStoreCommand()
    {
      IRelationalCommandBuilder commandBuilder = _commandBuilderFactory.Create()
          .Append(GetCommandText());
      // Capacity comes from GetParameterCount. Dictionary.Add throws if two columns produce the
      // same parameter name.
      Dictionary<string, object> parameterValues = new Dictionary<string, object>(GetParameterCount());
      for (int i = 0; i < ModificationCommands.Count; i++) {
        ModificationCommand modificationCommand = ModificationCommands[i];
        for (int index = 0; index < modificationCommand.ColumnModifications.Count; index++) {
          ColumnModification modification = modificationCommand.ColumnModifications[index];
          if (modification.UseCurrentValueParameter && UpdateSqlGenerator.RequiresParameter(modification)) {
            // AddParameter registers the plain name as the invariant name and the generator's
            // formatted name as the placeholder in the SQL.
            string paramName = SqlGenerationHelper.GenerateParameterName(modification.ParameterName);
            commandBuilder.AddParameter(modification.ParameterName, paramName, modification.Property);
            parameterValues.Add(modification.ParameterName, modification.Value);
          }
          // Original values are sent as separate parameters under OriginalParameterName, typically
          // for condition columns.
          if (modification.UseOriginalValueParameter && UpdateSqlGenerator.RequiresOriginalValueParameter(modification)) {
            string paramName = SqlGenerationHelper.GenerateParameterName(modification.OriginalParameterName);
            commandBuilder.AddParameter(modification.OriginalParameterName, paramName, modification.Property);
            parameterValues.Add(modification.OriginalParameterName, modification.OriginalValue);
          }
        }
      }
      return new RawSqlCommand(commandBuilder.Build(), parameterValues);
    }
    #endregion

    #region Properties
    protected new ISqlGenerationHelper SqlGenerationHelper {
      get { return Dependencies.SqlGenerationHelper; }
    }

    /// <summary>
    /// Casts the dependency, so accessing this with any other update generator registered throws
    /// InvalidCastException.
    /// </summary>
    protected new SalesforceUpdateSqlGenerator UpdateSqlGenerator {
      get { return (SalesforceUpdateSqlGenerator)Dependencies.UpdateSqlGenerator; }
    }
    #endregion
  }

  /// <summary>
  /// Returns the column list and the result-propagation flag handed to its constructor, instead of
  /// what the base would compute.
  /// </summary>
  internal class ReadOnlyModificationCommand : ModificationCommand
  {
    private readonly bool _requiresResultPropagation;
    private readonly IReadOnlyList<ColumnModification> _columnModifications;

    #region Constructors
    public ReadOnlyModificationCommand(
      string name,
      string schema,
      IReadOnlyList<ColumnModification> columnModifications,
      bool requiresResultPropagation) : base(name, schema, columnModifications, true)
    {
      _columnModifications = columnModifications;
      _requiresResultPropagation = requiresResultPropagation;
    }
    #endregion

    public override IReadOnlyList<ColumnModification> ColumnModifications {
      get { return _columnModifications; }
    }

    public override bool RequiresResultPropagation {
      get { return _requiresResultPropagation; }
    }
  }
}
