/*
 * For each property, migrations get a single annotation: the column type read through the
 * property's SQLite() annotations, so a changed column type shows up as a difference between
 * models.
 */
using System.Collections.Generic;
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
      return new IAnnotation[]
      {
        new RelationalAnnotation(RelationalAnnotationNames.ColumnType, property.SQLite().ColumnType)
      };
    }
  }
}
