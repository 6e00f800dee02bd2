/*
 * Turns EF Core migration operations into SQLite migration commands. Each Generate call creates a
 * new SQLiteMigrationGenerator and passes it the storage held by the type mapping source. The
 * generator's LastDate is saved in _lastDate and handed to the next generator, so that value
 * carries from call to call on the same instance, starting from DateTime.MinValue.
 */
using System.Collections.Generic;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;
using System;

namespace Devart.Data.SQLite.Entity.Migrations
{
  public class SQLiteEntityMigrationSqlGenerator : IMigrationsSqlGenerator
  {
    private IRelationalCommandBuilderFactory commandFactory;
    private ISqlGenerationHelper sqlGenerator;
    private IRelationalTypeMappingSource typeMapper;
    private DateTime _lastDate;
    public SQLiteEntityMigrationSqlGenerator(IRelationalCommandBuilderFactory commandFactory, ISqlGenerationHelper sqlGenerator, IRelationalTypeMappingSource typeMapper)
    {
      Check.NotNull(commandFactory, "commandFactory");
      Check.NotNull(sqlGenerator, "sqlGenerator");
      Check.NotNull(typeMapper, "annotationProvider");

      this.commandFactory = commandFactory;
      this.sqlGenerator = sqlGenerator;
      this.typeMapper = typeMapper;
      _lastDate = DateTime.MinValue;
    }
    public IReadOnlyList<MigrationCommand> Generate(IReadOnlyList<MigrationOperation> migrationOperations, IModel model)
    {
      SQLiteStorage storage = CreateStorage(null);
      SQLiteMigrationGenerator generator = CreateGenerator(model);
      var info = generator.Generate(migrationOperations, storage);

      // LastDate is read only after Generate, so the next call starts from the value this run
      // ended with.
      _lastDate = generator.LastDate;

      return info;
    }
    private SQLiteStorage CreateStorage(string providerInvariantName)
    {
      // The cast requires the registered type mapping source to be a SQLiteProviderManifest; any
      // other type throws InvalidCastException.
      return ((SQLiteProviderManifest)this.typeMapper).Storage;
    }
    private SQLiteMigrationGenerator CreateGenerator(IModel model)
    {
      return new SQLiteMigrationGenerator(model, commandFactory, sqlGenerator, typeMapper, _lastDate);
    }
  }
}
