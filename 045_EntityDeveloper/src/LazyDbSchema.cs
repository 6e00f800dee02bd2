/*
 * A schema that defers loading its contents until they are read. Tables and Views share one flag
 * and one provider call, while Procedures, Functions and Packages share another. Each getter fills
 * through DbObjectsProvider using the vendor of the owning lazy data source, sets its flag, and
 * then returns the base list. The AddNew overrides create lazy procedures, functions and packages
 * and append them to the base lists without triggering a load.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class LazyDbSchema : DbSchema
    {
        public LazyDbSchema(LazyDbDataSource dataSource)
            : this("", dataSource)
        {
        }

        [Browsable(false)]
        public bool LoadedTablesAndViews { get; set; }

        [Browsable(false)]
        public bool LoadedProceduresAndFunctions { get; set; }
        
        [Browsable(false)]
        public bool IsCrossSchemaRelationLoaded { get; set; }
        
        /// <summary>
        /// Both flags start false, but LazyDbDataSource.AddNewSchema may set the procedures flag to
        /// true right after construction.
        /// </summary>
        public LazyDbSchema(string name, LazyDbDataSource dataSource)
            : base(name, dataSource)
        {
            LoadedTablesAndViews = false;
            LoadedProceduresAndFunctions = false;
        }

        [Browsable(false)]
        public new LazyDbDataSource DataSource
        {
            get
            {
                return (LazyDbDataSource)base.DataSource;
            }
        }

        public override List<DbTable> Tables
        {
            get
            {
                // Reading Tables also loads Views, and the reverse, because both share
                // LoadedTablesAndViews. The flag is set after the fill, so a fill that throws is
                // retried on the next read.
                if (!LoadedTablesAndViews)
                {
                    DbObjectsProvider.FillDbTablesAndViews(this.Vendor, this);
                    LoadedTablesAndViews = true;
                }
                return base.Tables;
            }
        }

        public override List<DbView> Views
        {
            get
            {
                if (!LoadedTablesAndViews)
                {
                    DbObjectsProvider.FillDbTablesAndViews(this.Vendor, this);
                    LoadedTablesAndViews = true;
                }
                return base.Views;
            }
        }

        public override List<DbFunction> Functions
        {
            get
            {
                if (!LoadedProceduresAndFunctions)
                {
                    DbObjectsProvider.FillDbProceduresAndFunctions(this.Vendor, this);
                    LoadedProceduresAndFunctions = true;
                }
                return base.Functions;
            }
        }

        public override List<DbProcedure> Procedures
        {
            get
            {
                if (!LoadedProceduresAndFunctions)
                {
                    DbObjectsProvider.FillDbProceduresAndFunctions(this.Vendor, this);
                    LoadedProceduresAndFunctions = true;
                }
                return base.Procedures;
            }
        }

        public override List<DbPackage> Packages
        {
            get
            {
                if (!LoadedProceduresAndFunctions)
                {
                    DbObjectsProvider.FillDbProceduresAndFunctions(this.Vendor, this);
                    LoadedProceduresAndFunctions = true;
                }
                return base.Packages;
            }
        }

        public override DbFunction AddNewFunction()
        {
            DbFunction func = new LazyDbFunction(this);
            // Goes through base.Functions rather than this.Functions, so adding never triggers the
            // load, even while LoadedProceduresAndFunctions is still false.
            base.Functions.Add(func);
            return func;
        }

        public override DbProcedure AddNewProcedure()
        {
            DbProcedure proc = new LazyDbProcedure(this);
            base.Procedures.Add(proc);
            return proc;
        }

        public override DbPackage AddNewPackage()
        {
            DbPackage package = new LazyDbPackage(this);
            base.Packages.Add(package);
            return package;
        }

        [Browsable(false)]
        public Vendor Vendor
        {
            // Reads the vendor from the owning lazy data source. Every provider call in this class
            // goes through it, and so does every call in lazy procedures and functions.
            get { return DataSource.Vendor; }
        }
    }
}
