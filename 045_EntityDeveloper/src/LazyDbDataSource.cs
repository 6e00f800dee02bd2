/*
 * A data source that queries the database only when asked. The schema list is filled through the
 * provider on the first read of Schemas, and the name is fetched from the vendor on the first read
 * of Name. New schemas are lazy schemas, and their procedure and function loading is marked as
 * done in advance when fetching those was not requested.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper
{
    public class LazyDbDataSource : DbDataSource
    {
        private Vendor vendor;

        private string name;

        private bool fetchProceduresAndFunctions;

        public bool LoadedSchemas { get; set; }

        public LazyDbDataSource(Vendor vendor, bool fetchProceduresAndFunctions)
        {
            this.vendor = vendor;
            this.name = String.Empty;
            LoadedSchemas = false;
            this.fetchProceduresAndFunctions = fetchProceduresAndFunctions;
        }

        public LazyDbDataSource(Connection connection, bool fetchProceduresAndFunctions) : this(ProvidersManager.GetVendor(connection), fetchProceduresAndFunctions) { }

        public override List<DbSchema> Schemas
        {
            get
            {
                if (!LoadedSchemas)
                {
                    // The flag is set only after filling returns, so if the provider throws, the
                    // next read tries again.
                    DbObjectsProvider.FillDbSchemas(this, vendor, true);
                    LoadedSchemas = true;
                }
                return base.Schemas;
            }
        }

        public override DbSchema AddNewSchema()
        {
            LazyDbSchema schema = new LazyDbSchema(this);
            // Marking the schema as already loaded stops its getters from ever querying
            // procedures, functions or packages.
            schema.LoadedProceduresAndFunctions = !fetchProceduresAndFunctions;
            base.Schemas.Add(schema);
            return schema;
        }

        public Vendor Vendor
        {
            get { return vendor; }
        }

        public override string Name
        {
            get
            {
                // Retries the lookup on every read while the name is empty. Any error is
                // swallowed, and an empty string is returned.
                if (String.IsNullOrEmpty(name))
                {
                    try
                    {
                        name = vendor.GetCurrentDatabase();
                    }
                    catch
                    {
                        name = String.Empty;
                    }
                }
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
