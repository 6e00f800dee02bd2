/*
 * Gives tables and views an optional primary key, plus a display string that prefixes the schema
 * name when there is one.
 */
using System.ComponentModel;

namespace EntityDeveloper
{
    public partial class DbTableBase : DbCursor
    {
        private DbPrimaryKey primaryKey;

        public DbTableBase(DbSchema schema) : base(schema) { }

        [Browsable(false)]
        public virtual DbPrimaryKey PrimaryKey
        {
            get { return primaryKey; }
            set { primaryKey = value; }
        }

        public void ClearPrimaryKey()
        {
            primaryKey = null;
        }

        [Browsable(false)]
        public bool IsContainPrimaryKey
        {
            get { return primaryKey != null; }
        }

        public override string ToString()
        {
            // For example, schema "dbo" and name "Orders" give "dbo.Orders". With no schema, or an
            // empty schema name, only the name is returned.
            if (Schema != null && !string.IsNullOrEmpty(Schema.Name))
                return string.Format("{0}.{1}", Schema.Name, Name);
            else
                return Name;
        }
    }
}
