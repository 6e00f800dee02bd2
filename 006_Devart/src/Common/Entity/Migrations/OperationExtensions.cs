/*
 * Extension methods that return an add or create migration operation, or its drop counterpart, as
 * the base type the pair shares: IndexOperation, PrimaryKeyOperation or ForeignKeyOperation. Each
 * body just returns its argument through an implicit conversion, so the result is the same
 * operation object.
 */
using System.Data.Entity.Migrations.Model;

namespace Devart.Common.Entity.Migrations
{
  internal static class OperationExtensions
  {
    public static IndexOperation AsIndexOperation(this CreateIndexOperation source)
    {
      return source;
    }

    public static IndexOperation AsIndexOperation(this DropIndexOperation source)
    {
      return source;
    }

    public static PrimaryKeyOperation AsPrimaryKeyOperation(this AddPrimaryKeyOperation source)
    {
      return source;
    }

    public static PrimaryKeyOperation AsPrimaryKeyOperation(this DropPrimaryKeyOperation source)
    {
      return source;
    }

    public static ForeignKeyOperation AsForeignKeyOperation(this AddForeignKeyOperation source)
    {
      return source;
    }

    public static ForeignKeyOperation AsForeignKeyOperation(this DropForeignKeyOperation source)
    {
      return source;
    }
  }
}
