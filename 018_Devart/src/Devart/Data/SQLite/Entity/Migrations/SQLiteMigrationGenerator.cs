/*
 * Supplies the SQLite pieces to the shared migration generator. Each factory method casts the
 * given ServerStorage to SQLiteStorage, so any other storage throws InvalidCastException, and
 * wraps it in SQLiteEntityDdlGenerator or SQLiteMigrationConverter. The converter also receives
 * this generator's Model, TypeMapper and LastDate.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.SQLite.Entity.Migrations
{
  internal class SQLiteMigrationGenerator : EntityMigrationGenerator
  {
    internal SQLiteMigrationGenerator(IModel model, IRelationalCommandBuilderFactory commandBuilderFactory, ISqlGenerationHelper sqlGenerationHelper, IRelationalTypeMappingSource typeMapper, DateTime lastDate)
      : base(model, commandBuilderFactory, sqlGenerationHelper, typeMapper, lastDate)
    {
    }

    protected override EntityDdlGenerator CreateDdlGenerator(ServerStorage storage)
    {
      return new SQLiteEntityDdlGenerator((SQLiteStorage)storage);
    }

    protected override EntityMigrationConverter CreateMigrationConverter(ServerStorage storage)
    {
      return new SQLiteMigrationConverter((SQLiteStorage)storage, this.Model, this.TypeMapper, this.LastDate);
    }
  }
}
