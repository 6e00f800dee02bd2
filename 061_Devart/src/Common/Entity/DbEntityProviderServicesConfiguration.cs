/*
 * Registers one ADO.NET provider with Entity Framework code-based configuration. A subclass
 * supplies the invariant name, factory, services and migration generator, and the base constructor
 * wires them up under that name.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Migrations.Sql;

namespace Devart.Common.Entity
{
  public abstract class DbEntityProviderServicesConfiguration : DbConfiguration
  {
    /// <summary>
    /// The abstract members are called virtually here, before the subclass constructor body runs,
    /// so overrides must not depend on fields that the subclass sets in its own constructor.
    /// </summary>
    protected DbEntityProviderServicesConfiguration()
    {
      SetProviderFactory(InvariantName, CreateProviderFactory());
      SetProviderServices(InvariantName, CreateProviderServices());
      if (IsMigrationSupported)
      {
        // The delegate defers CreateMigrationSqlGenerator until a generator is requested.
        SetMigrationSqlGenerator(InvariantName, new Func<MigrationSqlGenerator>(CreateMigrationSqlGenerator));
      }
    }

    public abstract string InvariantName { get; }

    public abstract DbProviderServices CreateProviderServices();

    public abstract MigrationSqlGenerator CreateMigrationSqlGenerator();

    public abstract DbProviderFactory CreateProviderFactory();

    public virtual bool IsMigrationSupported
    {
      get { return true; }
    }
  }
}
