/*
 * Entity Framework configuration for the provider. It supplies the invariant name, factory and
 * services for the base to register, then sets SalesforceConnectionFactory.Default as the default
 * connection factory.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations.Sql;
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity
{
  public class SalesforceEntityProviderServicesConfiguration : DbEntityProviderServicesConfiguration
  {
    public SalesforceEntityProviderServicesConfiguration()
    {
      // Runs only after the base constructor has registered the factory and services.
      SetDefaultConnectionFactory((IDbConnectionFactory)SalesforceConnectionFactory.Default);
    }

    public override string InvariantName
    {
      get { return "Devart.Data.Salesforce"; }
    }

    public override DbProviderServices CreateProviderServices()
    {
      return new SalesforceEntityProviderServices();
    }

    public override MigrationSqlGenerator CreateMigrationSqlGenerator()
    {
      throw new NotSupportedException();
    }

    public override DbProviderFactory CreateProviderFactory()
    {
      return SalesforceProviderFactory.Instance;
    }

    public override bool IsMigrationSupported
    {
      // Returning false stops the base from registering a migration generator, so
      // CreateMigrationSqlGenerator is never reached through it.
      get { return false; }
    }
  }
}
