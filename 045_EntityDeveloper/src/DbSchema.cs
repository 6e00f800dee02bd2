/*
 * Holds one database schema's tables, views, procedures, functions and packages in separate lists,
 * each exposed by a virtual getter so that a subclass can fill it on first read. The AddNew
 * methods create an object that is given this schema, and append it to the backing field directly
 * rather than through the getter. The Clear methods empty the fields in the same direct way. The
 * owning data source is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class DbSchema : DbObject
    {
        private DbDataSource dataSource;

        /// <summary>
        /// Delegates to the two-argument constructor with an empty name.
        /// </summary>
        public DbSchema(DbDataSource dataSource)
            : this("", dataSource)
        {
        }

        [DisplayName("Name")]
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Name of the database schema.")]
        [Category("General")]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Backing field for Tables. AddNewTable, RemoveTable and ClearTables work on it directly
        /// instead of going through the virtual getter.
        /// </summary>
        private List<DbTable> tables = new List<DbTable>();

        [Browsable(false)]
        public virtual List<DbTable> Tables
        {
            get { return tables; }
        }

        private List<DbView> views = new List<DbView>();

        [Browsable(false)]
        public virtual List<DbView> Views
        {
            get { return views; }
        }

        private List<DbProcedure> procedures = new List<DbProcedure>();

        [Browsable(false)]
        public virtual List<DbProcedure> Procedures
        {
            get { return procedures; }
        }

        private List<DbFunction> functions = new List<DbFunction>();

        [Browsable(false)]
        public virtual List<DbFunction> Functions
        {
            get { return functions; }
        }

        private List<DbPackage> packages = new List<DbPackage>();

        [Browsable(false)]
        public virtual List<DbPackage> Packages
        {
            get { return packages; }
        }

        [Browsable(false)]
        public DbDataSource DataSource
        {
            get { return dataSource; }
        }

        public DbSchema(string name, DbDataSource dataSource)
        {
            this.dataSource = dataSource;
            Name = name;
        }

        /// <summary>
        /// Passes this schema to the table's constructor and appends the table to the backing list,
        /// so the table shows up in Tables without the getter being read.
        /// </summary>
        public virtual DbTable AddNewTable()
        {
            DbTable table = new DbTable(this);
            tables.Add(table);
            return table;
        }

        /// <summary>
        /// Returns false when the table is not in the list. Remove matches by equality, so if the
        /// same table was added twice, only the first entry is removed.
        /// </summary>
        public bool RemoveTable(DbTable table)
        {
            if (tables.Contains(table))
                return tables.Remove(table);
            else
                return false;
        }

        public virtual DbView AddNewView()
        {
            DbView view = new DbView(this);
            views.Add(view);
            return view;
        }

        public virtual DbProcedure AddNewProcedure()
        {
            DbProcedure proc = new DbProcedure(this);
            procedures.Add(proc);
            return proc;
        }

        public virtual DbFunction AddNewFunction()
        {
            DbFunction func = new DbFunction(this);
            functions.Add(func);
            return func;
        }

        public virtual DbPackage AddNewPackage()
        {
            DbPackage package = new DbPackage(this);
            packages.Add(package);
            return package;
        }

        /// <summary>
        /// Empties the backing list directly. In a subclass whose Tables getter loads lazily, a
        /// later read may still trigger a load if that load has not happened yet.
        /// </summary>
        public void ClearTables()
        {
            tables.Clear();
        }

        public void ClearViews()
        {
            views.Clear();
        }

        public void ClearProcedures()
        {
            procedures.Clear();
        }

        public void ClearFunctions()
        {
            functions.Clear();
        }

        public void ClearPackages()
        {
            packages.Clear();
        }
    }
}
