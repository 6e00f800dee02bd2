/*
 * Column metadata with SQLite settings: collation, custom collation name, a spatial flag, an SRID
 * starting at -1, and a foreign key that the DDL generator writes inline.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteColumn : DbColumn
  {
    public SQLiteColumn()
    {
      this.Srid = -1;
    }

    public SQLiteCollation Collation { get; set; }

    public string CustomCollationName { get; set; }

    public bool IsSpatial { get; set; }

    public int Srid { get; set; }

    public DbForeignKey ForeignKey { get; set; }
  }
}
