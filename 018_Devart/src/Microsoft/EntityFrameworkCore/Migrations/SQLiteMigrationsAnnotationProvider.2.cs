/*
 * Gives a property the Autoincrement annotation during migrations only under five conditions. It
 * must be the sole primary key column, be generated on add, have an integer CLR type, and
 * HasCorrectValueConverter must return false for it. The override never calls the base method, so
 * every other property gets no annotations from it.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Microsoft.EntityFrameworkCore.Migrations
{
  internal class SQLiteMigrationsAnnotationProvider : MigrationsAnnotationProvider
  {
    public SQLiteMigrationsAnnotationProvider(MigrationsAnnotationProviderDependencies dependencies)
      : base(dependencies)
    {
    }

    public override IEnumerable<IAnnotation> For(IProperty property)
    {
      var primaryKey = property.DeclaringEntityType.FindPrimaryKey();
      // For an entity without a key, the null-conditional makes the count null, which is not equal
      // to 1, so the test fails without dereferencing null.
      if (primaryKey?.Properties.Count == 1
          && primaryKey.Properties.First() == property
          && property.ValueGenerated == ValueGenerated.OnAdd
          && TypeHelpers.IsIntegerType(property.ClrType)
          && !EntityMetadataExtensions.HasCorrectValueConverter(property))
      {
        yield return new Annotation(Devart.Data.SQLite.Entity.SQLiteAnnotationNames.Autoincrement, true);
      }
    }
  }
}
