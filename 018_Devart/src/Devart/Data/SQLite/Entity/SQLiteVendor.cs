/*
 * Holds one shared SQLite DDL vendor, built by the static constructor, that sets the base class's
 * capability flags: schemas, foreign keys and ON DELETE are on; adding or dropping foreign keys
 * and ON UPDATE are off.
 */
using System.Linq.Expressions;
using System.Data.Common;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteVendor : Devart.Common.Entity.SqlDdlVendor
  {
    public static SQLiteVendor Instance;

    static SQLiteVendor()
    {
      Instance = new SQLiteVendor();
    }

    private SQLiteVendor()
    {
      DatabaseSchemasSupported = true;
      ForeignKeysSupported = true;
      ForeignKeyAdditionSupported = false;
      ForeignKeyDeletionSupported = false;
      OnDeleteSupported = true;
      OnUpdateSupported = false;
      SchemaNameInForeignKeyTableSpecificationSupported = false;
      IndexWithoutSchemaUseTableSchema = false;
      SchemaNameInIndexTableSpecificationSupported = false;
      UseTableSchemaNameForCreateIndex = true;
      UseTableSchemaNameForDropIndex = true;
    }
  
  }
}
