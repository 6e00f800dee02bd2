/*
 * Migrations SQL generator that produces no commands: every call to Generate throws
 * NotSupportedException, so migrations cannot be scripted or applied through it.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Metadata;
using Devart.Common;

namespace Devart.Common.Entity.Migrations
{
  public class CloudMigrationSqlGenerator : IMigrationsSqlGenerator
  {
    public CloudMigrationSqlGenerator()
    {
    }

    public IReadOnlyList<MigrationCommand> Generate(
      IReadOnlyList<MigrationOperation> operations, IModel model = null)
    {
      throw new NotSupportedException();
    }
  }
}
