/*
 * Runs one entity change per database round trip and adds a concurrency check on top of the
 * singular batch it extends. CreateStoreCommand turns the batch's command text and each column
 * modification into a raw command with named parameters and their values. After execution, Consume
 * and ConsumeAsync let the base class read the results and then compare the affected-row count
 * with the one row expected. A delete or update that reports any other count ends in the base
 * class's concurrency exception. Which parameters are emitted is decided by the update SQL
 * generator, which must be an EntityDmlGenerator.
 */
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Common.Entity
{
  internal class EntitySingularModificationCommandBatch : SingularModificationCommandBatch
  {
    private readonly IRelationalCommandBuilderFactory _commandBuilderFactory;
    private readonly ISqlGenerationHelper SqlGenerationHelper;
    public EntitySingularModificationCommandBatch(ModificationCommandBatchFactoryDependencies dependencies)
      : base(dependencies)
    {
      _commandBuilderFactory = dependencies.CommandBuilderFactory;
      SqlGenerationHelper = dependencies.SqlGenerationHelper;
    }
    
    public override bool AddCommand(ModificationCommand modificationCommand)
    {
      return base.AddCommand(modificationCommand);
    }
    
    protected override void Consume(RelationalDataReader relationalDataReader)
    {
      base.Consume(relationalDataReader);
      CheckRowsAffected(relationalDataReader);
    }
    
    protected override Task ConsumeAsync(RelationalDataReader relationalDataReader, CancellationToken cancellationToken = default(CancellationToken))
    {
      Task result = base.ConsumeAsync(relationalDataReader, cancellationToken);
      CheckRowsAffected(relationalDataReader);
      return result;
    }

    /// <summary>
    /// Checks only a lone command whose result set mapping is NoResultSet, because then the
    /// reader's RecordsAffected is the only sign of a conflict; inserts are skipped. For example,
    /// an UPDATE whose WHERE on original values matched no row reports 0, which is not 1, so the
    /// concurrency exception is thrown.
    /// </summary>
    private void CheckRowsAffected(RelationalDataReader relationalDataReader)
    {
      DbDataReader dbReader = relationalDataReader.DbDataReader;
      if (ModificationCommands.Count == 1)
      {
        ModificationCommand command = ModificationCommands[0];
        if (CommandResultSet[0] == ResultSetMapping.NoResultSet)
        {
          if ((command.EntityState == EntityState.Deleted) || (command.EntityState == EntityState.Modified))
          {
            if (dbReader.RecordsAffected != 1)
            {
              ThrowAggregateUpdateConcurrencyException(1, 1, dbReader.RecordsAffected);
            }
          }
        }
      }
    }
    
    protected override RawSqlCommand CreateStoreCommand()
    {
      IRelationalCommandBuilder commandBuilder = _commandBuilderFactory.Create();
      commandBuilder.Append(GetCommandText());
      // The capacity comes from the batch's parameter count. Keys are parameter names, so a name
      // repeated across modifications would make Add throw.
      var parameterValues = new Dictionary<string, object>(GetParameterCount());
      for (int i = 0; i < ModificationCommands.Count; i++)
      {
        ModificationCommand modificationCommand = ModificationCommands[i];
        for (int j = 0; j < modificationCommand.ColumnModifications.Count; j++)
        {
          ColumnModification columnModification = modificationCommand.ColumnModifications[j];
          if ((columnModification.UseCurrentValueParameter) && (DmlGenerator.CanAddCurrentValueParameter(columnModification)))
          {
            string parameterName = SqlGenerationHelper.GenerateParameterName(columnModification.ParameterName);
            commandBuilder.AddParameter(columnModification.ParameterName, parameterName, columnModification.Property);
            parameterValues.Add(columnModification.ParameterName, columnModification.Value);
          }
          // One column can add both a current and an original value, as a concurrency token on an
          // update does, which gives two parameters for a single column.
          if ((columnModification.UseOriginalValueParameter) && (DmlGenerator.CanAddOriginalValueParameter(columnModification)))
          {
            string originalParameterName = SqlGenerationHelper.GenerateParameterName(columnModification.OriginalParameterName);
            commandBuilder.AddParameter(columnModification.OriginalParameterName, originalParameterName, columnModification.Property);
            parameterValues.Add(columnModification.OriginalParameterName, columnModification.OriginalValue);
          }
        }
      }
      var commandText = commandBuilder.Build();
      return new RawSqlCommand(commandText, parameterValues);
    }
    
    /// <summary>
    /// The cast fails with InvalidCastException if the configured update SQL generator is of
    /// another type.
    /// </summary>
    protected EntityDmlGenerator DmlGenerator => (EntityDmlGenerator)(object)UpdateSqlGenerator;
  }
}
