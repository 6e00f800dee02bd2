using System;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Devart.Common;

namespace Devart.Common.Entity
{
    /// <summary>
    /// Builds batches that share one set of dependencies, which must be non-null at
    /// construction.
    /// </summary>
    internal class ProviderModificationBatchFactory: IModificationCommandBatchFactory
  {
    private ModificationCommandBatchFactoryDependencies dependencies;

    public ProviderModificationBatchFactory(ModificationCommandBatchFactoryDependencies dependencies)
    {
      if (dependencies == null)
        throw new ArgumentNullException("dependencies");

      this.dependencies = dependencies;
    }

    /// <summary>
    /// A new batch is created on each call, and none are shared between save operations.
    /// </summary>
    public ModificationCommandBatch Create()
    {
      return new ProviderModificationCommandBatch(this.dependencies);
    }
  }
}
