/*
 * Supplies a relational connection that creates SugarDbConnection instances from the configured
 * connection string and finds its own options extension among the context options.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections;
using System.Data.Common;
using System.Linq;

namespace Devart.Data.Sugar.Entity
{
  internal class SugarRelationalConnection : EntityConnectionBase
  {
    public SugarRelationalConnection(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
    }

    protected override DbConnection CreateDbConnection()
    {
      return (DbConnection) new SugarDbConnection(this.ConnectionString);
    }

    protected override RelationalOptionsExtension FindSugarOptionsExtension(IDbContextOptions options)
    {
      // Takes the first SugarOptionsExtension among the registered extensions, or null when none
      // is registered.
      return (RelationalOptionsExtension) ((IEnumerable) options.Extensions).OfType<SugarOptionsExtension>().FirstOrDefault<SugarOptionsExtension>();
    }
  }
}
