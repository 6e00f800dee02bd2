// Own code: the EF Core connection base of the cloud providers (called by 067's SugarRelationalConnection): the
// derived connection makes the ADO.NET connection and finds its provider's options among the context options.
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  internal abstract class EntityConnectionBase : RelationalConnection
  {
    protected EntityConnectionBase(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
      if (FindSugarOptionsExtension(dependencies.ContextOptions) == null)
        throw new InvalidOperationException("The context options do not configure this provider.");
    }

    protected abstract RelationalOptionsExtension FindSugarOptionsExtension(IDbContextOptions options);
  }
}
