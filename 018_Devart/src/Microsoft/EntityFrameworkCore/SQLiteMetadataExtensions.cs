/*
 * Gives read-only and mutable EF Core metadata objects (model, entity type, property, key, index,
 * foreign key) a SQLite() accessor that wraps the object in the matching relational annotations
 * class. Each mutable overload calls the read-only one and casts the result. The cast works
 * because the read-only overload always creates the concrete class; it would fail if that overload
 * returned another implementation of the interface.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;


using Microsoft.EntityFrameworkCore.Metadata;

namespace Microsoft.EntityFrameworkCore
{
  public static class SQLiteMetadataExtensions
  {
    /// <summary>
    /// A fresh wrapper is built on each call, so results are not cached, and two calls return
    /// different objects over the same metadata.
    /// </summary>
    public static IRelationalModelAnnotations SQLite(this IModel model)
    {
      return new RelationalModelAnnotations(
        Check.GetNotNullValue(model, "model"));
    }

    /// <summary>
    /// The cast to IModel makes overload resolution pick the read-only SQLite() method; without it
    /// the call would resolve to this method again and recurse.
    /// </summary>
    public static RelationalModelAnnotations SQLite(this IMutableModel model)
    {
      return (RelationalModelAnnotations)SQLite((IModel)model);
    }

		public static IRelationalEntityTypeAnnotations SQLite(this IEntityType entityType)
		{
			return new RelationalEntityTypeAnnotations(
				Check.GetNotNullValue(entityType, "entityType"));
		}

		public static RelationalEntityTypeAnnotations SQLite(this IMutableEntityType entityType)
		{
			return (RelationalEntityTypeAnnotations)SQLite((IEntityType)entityType);
		}

		public static IRelationalPropertyAnnotations SQLite(this IProperty property)
		{
			return new RelationalPropertyAnnotations(
				Check.GetNotNullValue(property, "property"));
		}

		public static RelationalPropertyAnnotations SQLite(this IMutableProperty property)
		{
			return (RelationalPropertyAnnotations)SQLite((IProperty)property);
		}

		public static IRelationalKeyAnnotations SQLite(this IKey key)
		{
			return new RelationalKeyAnnotations(
				Check.GetNotNullValue(key, "key"));
		}

        public static RelationalKeyAnnotations SQLite(this IMutableKey key)
		{
			return (RelationalKeyAnnotations)SQLite((IKey)key);
		}

		public static IRelationalIndexAnnotations SQLite(this IIndex index)
		{
			return new RelationalIndexAnnotations(
				Check.GetNotNullValue(index, "index"));
		}

        public static RelationalIndexAnnotations SQLite(this IMutableIndex index)
		{
			return (RelationalIndexAnnotations)SQLite((IIndex)index);
		}

		public static IRelationalForeignKeyAnnotations SQLite(this IForeignKey foreignKey)
		{
			return new RelationalForeignKeyAnnotations(
				Check.GetNotNullValue(foreignKey, "foreignKey"));
		}

		public static RelationalForeignKeyAnnotations SQLite(this IMutableForeignKey foreignKey)
		{
			return (RelationalForeignKeyAnnotations)SQLite((IForeignKey)foreignKey);
		}
  }
}
