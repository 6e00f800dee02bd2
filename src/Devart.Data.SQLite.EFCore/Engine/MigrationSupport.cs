using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity.Migrations
{
  // A column as the migration converter sees it: the operation's facets, the store type and
  // whether the store generates its values.
  internal partial class ColumnModel
  {
    public string Name { get; set; }
    public Type ClrType { get; set; }
    public string StoreType { get; set; }
    public bool? IsNullable { get; set; }
    public int? MaxLength { get; set; }
    public object DefaultValue { get; set; }
    public string DefaultValueSql { get; set; }
    public string ComputedColumnSql { get; set; }
    public IEnumerable<Annotation> Annotations { get; set; }
    public bool IsIdentity { get; set; }
    public bool IsTimestamp { get; set; }
  }

  // Provider arguments of an operation, kept as its annotations.
  internal abstract class OperationConfiguration
  {
  }

  // The name, table and columns of an index, unique constraint, key or foreign key operation; a
  // default name is the one EF Core gives such an object.
  internal class IndexOperation
  {
    public string Name { get; set; }
    public string Table { get; set; }
    public bool HasDefaultName { get; set; }
    public string[] Columns { get; set; }
  }

  internal class PrimaryKeyOperation
  {
    public string Name { get; set; }
    public string Table { get; set; }
    public bool HasDefaultName { get; set; }
  }

  internal class ForeignKeyOperation
  {
    public string Name { get; set; }
    public string DependentTable { get; set; }
    public string PrincipalTable { get; set; }
    public string[] DependentColumns { get; set; }
    public bool HasDefaultName { get; set; }
  }

  internal static class MigrationOperationExtensions
  {
    /// <summary>
    /// The kind is found by the exact name of the operation's CLR type. An operation type with no
    /// enum member of the same name throws.
    /// </summary>
    public static OperationKind GetOperationKind(this MigrationOperation operation)
    {
      OperationKind kind;
      if (!Enum.TryParse(operation.GetType().Name, out kind))
        throw new InvalidOperationException(string.Format("Unknown operation kind {0}.", operation.GetType().Name));
      return kind;
    }

    /// <summary>
    /// Gives "s.t", or just "t" when the schema is null or empty. Nothing is quoted.
    /// </summary>
    private static string Table(string schema, string table)
    {
      return string.IsNullOrEmpty(schema) ? table : schema + "." + table;
    }

    /// <summary>
    /// "IX_", "Blogs" and { "Url", "Name" } give IX_Blogs_Url_Name. Null columns give IX_Blogs.
    /// </summary>
    private static string DefaultName(string prefix, string table, IEnumerable<string> columns)
    {
      return prefix + table + (columns == null ? string.Empty : string.Concat(columns.Select(c => "_" + c)));
    }

    public static IndexOperation GetIndexOperation(this CreateIndexOperation operation)
    {
      // The default name is built from the bare table name, never the schema-qualified one, and
      // must match it exactly.
      return new IndexOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), Columns = operation.Columns, HasDefaultName = operation.Name == DefaultName(DdlNames.IndexPrefix, operation.Table, operation.Columns) };
    }

    public static IndexOperation GetIndexOperation(this DropIndexOperation operation)
    {
      // A drop carries no columns, so only the prefix and table are checked. Any name starting
      // with IX_Blogs counts as default.
      return new IndexOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), HasDefaultName = operation.Name.StartsWith(DdlNames.IndexPrefix + operation.Table, StringComparison.Ordinal) };
    }

    public static IndexOperation GetIndexOperation(this AddUniqueConstraintOperation operation)
    {
      // Unique constraints follow EF Core's alternate-key naming, AK_ plus table and columns.
      return new IndexOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), Columns = operation.Columns, HasDefaultName = operation.Name == DefaultName("AK_", operation.Table, operation.Columns) };
    }

    public static IndexOperation GetIndexOperation(this DropUniqueConstraintOperation operation)
    {
      return new IndexOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), HasDefaultName = operation.Name.StartsWith("AK_" + operation.Table, StringComparison.Ordinal) };
    }

    public static PrimaryKeyOperation GetPrimaryKeyOperation(this AddPrimaryKeyOperation operation)
    {
      // The primary key's default name has no columns, so it is just PK_Blogs.
      return new PrimaryKeyOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), HasDefaultName = operation.Name == DdlNames.PkPrefix + operation.Table };
    }

    public static PrimaryKeyOperation GetPrimaryKeyOperation(this DropPrimaryKeyOperation operation)
    {
      return new PrimaryKeyOperation { Name = operation.Name, Table = Table(operation.Schema, operation.Table), HasDefaultName = operation.Name == DdlNames.PkPrefix + operation.Table };
    }

    public static ForeignKeyOperation GetForeignKeyOperation(this AddForeignKeyOperation operation)
    {
      return new ForeignKeyOperation
      {
        Name = operation.Name,
        DependentTable = Table(operation.Schema, operation.Table),
        PrincipalTable = Table(operation.PrincipalSchema, operation.PrincipalTable),
        DependentColumns = operation.Columns,
        HasDefaultName = operation.Name == DefaultName(DdlNames.FkPrefix + operation.Table + "_", operation.PrincipalTable, operation.Columns),
      };
    }

    public static ForeignKeyOperation GetForeignKeyOperation(this DropForeignKeyOperation operation)
    {
      // As with indexes, only the FK_ prefix and dependent table are checked on drop.
      return new ForeignKeyOperation { Name = operation.Name, DependentTable = Table(operation.Schema, operation.Table), HasDefaultName = operation.Name.StartsWith(DdlNames.FkPrefix + operation.Table, StringComparison.Ordinal) };
    }

    public static bool HasArguments(this MigrationOperation operation)
    {
      // Every annotation counts as an argument, whatever its name.
      return operation.GetAnnotations().Any();
    }

    public static bool ArgumentExists(this MigrationOperation operation, string name)
    {
      return operation.FindAnnotation(name) != null;
    }

    public static object GetArgumentValue(this MigrationOperation operation, string name)
    {
      return operation[name];
    }

    public static string GetStringArgument(this MigrationOperation operation, string name, string defaultValue)
    {
      // A present annotation whose value is not a string throws. A present null value returns
      // null, not the default.
      return operation.ArgumentExists(name) ? (string)operation[name] : defaultValue;
    }
  }

  // The entity type the stand-alone column properties of a migration belong to.
  internal class MutableEntityType : EntityType
  {
    /// <summary>
    /// A model that is not a Model is replaced by a fresh empty one, so the columns never join the
    /// real model.
    /// </summary>
    public MutableEntityType(IModel model)
      : base("MigrationColumns", (model as Model) ?? new Model(), ConfigurationSource.Explicit)
    {
    }
  }

  // A column of a migration operation that no entity property maps: a property with the
  // operation's facets, so the type mapping source finds its mapping.
  internal class ColumnModelProperty : Property
  {
    public ColumnModelProperty(ColumnModel column, MutableEntityType entityType)
      : base(column.Name, column.ClrType, null, null, entityType, ConfigurationSource.Explicit, ConfigurationSource.Explicit)
    {
      // Facets are set only when given, so a null store type leaves the mapping to be chosen by
      // CLR type.
      if (column.StoreType != null)
        SetAnnotation(RelationalAnnotationNames.ColumnType, column.StoreType);
      if (column.MaxLength != null)
        SetAnnotation(CoreAnnotationNames.MaxLength, column.MaxLength);
    }

    // The property belongs to no model builder, so no conventions run on its facets.
    protected override IConventionAnnotation OnAnnotationSet(string name, IConventionAnnotation annotation, IConventionAnnotation oldAnnotation)
    {
      return annotation;
    }
  }

  // Turns migration operations into SQL commands: the converter makes the actions, the DDL
  // generator writes them.
  internal abstract class EntityMigrationGenerator
  {
    private readonly IRelationalCommandBuilderFactory commandBuilderFactory;
    private readonly ISqlGenerationHelper sqlGenerationHelper;

    protected EntityMigrationGenerator(IModel model, IRelationalCommandBuilderFactory commandBuilderFactory, ISqlGenerationHelper sqlGenerationHelper, IRelationalTypeMappingSource typeMapper, DateTime lastDate)
    {
      Model = model;
      this.commandBuilderFactory = commandBuilderFactory;
      this.sqlGenerationHelper = sqlGenerationHelper;
      TypeMapper = typeMapper;
      LastDate = lastDate;
    }

    protected IModel Model { get; }

    protected IRelationalTypeMappingSource TypeMapper { get; }

    public DateTime LastDate { get; private set; }

    protected abstract EntityDdlGenerator CreateDdlGenerator(ServerStorage storage);

    protected abstract EntityMigrationConverter CreateMigrationConverter(ServerStorage storage);

    /// <summary>
    /// The converter runs first, and LastDate is taken from it before DDL generation. Each script
    /// command becomes its own MigrationCommand ending in the statement terminator.
    /// </summary>
    public IReadOnlyList<MigrationCommand> Generate(IReadOnlyList<MigrationOperation> operations, ServerStorage storage)
    {
      EntityMigrationConverter converter = CreateMigrationConverter(storage);
      List<DbAction> actions = converter.ConvertToActions(operations);
      LastDate = converter.LastDate;
      DdlScript script = CreateDdlGenerator(storage).Generate(actions);
      return script.Commands
        .Select(sql => new MigrationCommand(commandBuilderFactory.Create().Append(sql).AppendLine(sqlGenerationHelper.StatementTerminator).Build(), null, null, false))
        .ToList();
    }
  }
}

namespace Microsoft.EntityFrameworkCore
{
  // EF Core 2.x's Relational() accessors of the metadata, over 3.1's extension methods.
  internal static class RelationalAnnotationsExtensions
  {
    /// <summary>
    /// A new wrapper is made on every call, so nothing set on it is kept.
    /// </summary>
    public static RelationalPropertyAnnotations Relational(this IProperty property)
    {
      return new RelationalPropertyAnnotations(property);
    }

    public static RelationalEntityTypeAnnotations Relational(this IEntityType entityType)
    {
      return new RelationalEntityTypeAnnotations(entityType);
    }
  }
}
