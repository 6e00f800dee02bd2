using System;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Devart.Common;

namespace Devart.Common.Entity
{
    /// <summary>
    /// Builds batches that share one set of dependencies; all four must be non-null at
    /// construction.
    /// </summary>
    internal class ProviderModificationBatchFactory: IModificationCommandBatchFactory
  {
    private IRelationalCommandBuilderFactory commandBuilderFactory;
    private ISqlGenerationHelper sqlGenerationHelper;
    private IUpdateSqlGenerator updateSqlGenerator;
    private IRelationalValueBufferFactoryFactory valueBufferFactoryFactory;

    public ProviderModificationBatchFactory(
      IRelationalCommandBuilderFactory commandBuilderFactory,
      ISqlGenerationHelper sqlGenerator,
      IUpdateSqlGenerator updateSqlGenerator,
      IRelationalValueBufferFactoryFactory valueBufferFactoryFactory)
    {
      if (commandBuilderFactory == null)
        throw new ArgumentNullException("commandBuilderFactory");
      if (sqlGenerator == null)
        throw new ArgumentNullException("sqlGenerator");
      if (updateSqlGenerator == null)
        throw new ArgumentNullException("updateSqlGenerator");
      if (valueBufferFactoryFactory == null)
        throw new ArgumentNullException("valueBufferFactoryFactory");

      this.commandBuilderFactory = commandBuilderFactory;
      this.sqlGenerationHelper = sqlGenerator;
      this.updateSqlGenerator = updateSqlGenerator;
      this.valueBufferFactoryFactory = valueBufferFactoryFactory;
    }

    /// <summary>
    /// A new batch is created on each call, and none are shared between save operations.
    /// </summary>
    public ModificationCommandBatch Create()
    {
      return new ProviderModificationCommandBatch(
        this.commandBuilderFactory,
        this.sqlGenerationHelper,
        this.updateSqlGenerator,
        this.valueBufferFactoryFactory);
    }
  }
}
