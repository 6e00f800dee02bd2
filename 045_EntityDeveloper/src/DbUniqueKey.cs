/*
 * Represents a unique constraint as a list of columns on the table it was created for.
 */
using System.Collections.Generic;

namespace EntityDeveloper
{
    public class DbUniqueKey : DbConstraint
    {
        private List<DbColumn> columns = new List<DbColumn>();

        public DbUniqueKey(DbTableBase table)
        {
            this.table = table;
        }

        public List<DbColumn> Columns
        {
            get { return columns; }
        }

        public new DbTable Table
        {
            // Casts the stored table to DbTable, so this throws if the key was built for a view.
            get { return (DbTable)base.Table; }
        }
    }
}
