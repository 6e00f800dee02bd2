/*
 * Migrations history repository in which every SQL-producing member throws NotSupportedException,
 * so any attempt to query or script the migrations history table fails. Only the constructor does
 * work, passing the dependencies to HistoryRepository, and because it is protected the class can
 * be built only through a derived class.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Common.Entity.Migrations
{
  internal class ProviderHistoryRepository : HistoryRepository
  {
    protected ProviderHistoryRepository(HistoryRepositoryDependencies dependencies)
        : base(dependencies)
    {
    }

    protected override string ExistsSql
    {
      get { throw new NotSupportedException(); }
    }

    public override string GetBeginIfExistsScript(string migrationId)
    {
      throw new NotSupportedException();
    }

    public override string GetBeginIfNotExistsScript(string migrationId)
    {
      throw new NotSupportedException();
    }

    public override string GetCreateIfNotExistsScript()
    {
      throw new NotSupportedException();
    }

    public override string GetEndIfScript()
    {
      throw new NotSupportedException();
    }

    protected override bool InterpretExistsResult(object value)
    {
      throw new NotSupportedException();
    }
  }
}
