/*
 * Models a table that owns lists of unique keys and foreign keys on top of what its base provides.
 * A foreign key can be added empty, from column objects, or from column names. Names are resolved
 * against this table's Columns and the referenced table's Columns, and resolution either finds
 * every column or throws before any key is created. GetDependencies scans every table in the
 * owning schema for keys that touch this table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class DbTable : DbTableBase
    {
        private List<DbUniqueKey> uniqueKeys = new List<DbUniqueKey>();

        private List<DbForeignKey> foreignKeys = new List<DbForeignKey>();

        public DbTable(DbSchema schema)
            : base(schema)
        {
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [ReadOnly(true)]
        [Description("Name of the table.")]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [Browsable(false)]
        public virtual List<DbUniqueKey> UniqueKeys
        {
            get { return uniqueKeys; }
        }

        /// <summary>
        /// List of foreign keys if the table. If the table is parent for others' foreign keys - you can get list of all foreign keys
        /// in tables property of his schema object.
        /// </summary>
        [Browsable(false)]
        public virtual List<DbForeignKey> ForeignKeys
        {
            get { return foreignKeys; }
        }

        public void AddUniqueKey(DbUniqueKey uniqueKey)
        {
            uniqueKeys.Add(uniqueKey);
        }

        public void ClearForeignKeys()
        {
            foreignKeys.Clear();
        }

        /// <summary>
        /// Creates a key owned by this table and appends it. The overloads below build on this one.
        /// </summary>
        public DbForeignKey AddNewForeignKey()
        {
            DbForeignKey foreignKey = new DbForeignKey(this);
            foreignKeys.Add(foreignKey);
            return foreignKey;
        }

        public DbForeignKey AddNewForeignKey(List<DbColumn> columns, DbTable referencedTable, List<DbColumn> referencedColumns)
        {
            DbForeignKey foreignKey = AddNewForeignKey();
            foreignKey.ReferencedTable = referencedTable;
            foreignKey.Columns.AddRange(columns);
            foreignKey.ReferencedColumns.AddRange(referencedColumns);
            return foreignKey;
        }

        /// <summary>
        /// Resolves each name to the first column in Columns with exactly that name. For example,
        /// names ["id","x"] where only "id" exists give [idColumn, null], and the null makes the
        /// check below throw.
        /// </summary>
        public DbForeignKey AddNewForeignKey(List<string> columns, DbTable referencedTable, List<string> referencedColumns)
        {
            List<DbColumn> columnObjects = columns.ConvertAll(
                delegate(string s) {
                    return (from c in Columns where c.Name == s select c).FirstOrDefault();
                }
            );

            if (!columnObjects.TrueForAll(delegate(DbColumn c) { return c != null; }))
                throw new ArgumentException("Unknown columns");

            // Resolved against referencedTable's Columns, and only after the local columns have
            // passed, so an unknown local name is reported first.
            List<DbColumn> referencedColumnObjects = referencedColumns.ConvertAll(
                delegate(string s) {
                    return (from c in referencedTable.Columns where c.Name == s select c).FirstOrDefault();
                }
            );

            if (!referencedColumnObjects.TrueForAll(delegate(DbColumn c) { return c != null; }))
                throw new ArgumentException("Unknown referenced columns");

            // No key is added until both name lists resolve, so a throw leaves ForeignKeys
            // unchanged.
            return AddNewForeignKey(columnObjects, referencedTable, referencedColumnObjects);
        }

        public void AddForeignKey(DbForeignKey foreignKey)
        {
            foreignKeys.Add(foreignKey);
        }

        /// <summary>
        /// Collects the foreign keys in this schema whose Table or ReferencedTable is this table;
        /// keys in other schemas are not searched.
        /// </summary>
        public override List<DbObject> GetDependencies()
        {
            List<DbObject> dependencies = new List<DbObject>();

            // Checks every table's keys, including this table's own. A key declared here and a key
            // in another table that references this one both appear. A self-referencing key is
            // added only once.
            foreach (DbTable t in this.Schema.Tables)
            {
                foreach (DbForeignKey fk in t.ForeignKeys)
                {
                    if (fk.Table == this || fk.ReferencedTable == this)
                        dependencies.Add(fk);
                }
            }

            return dependencies;
        }
    }
}
