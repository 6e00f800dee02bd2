/*
 * A function whose result sets are fetched from the provider on first request, using the vendor of
 * its lazy schema.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper
{
    public class LazyDbFunction : DbFunction
    {
        public LazyDbFunction(DbSchema schema)
            : base(schema)
        {
            LoadedResultSets = false;
        }

        /// <summary>
        /// Unlike the schema constructor, this one leaves LoadedResultSets at its default of false.
        /// </summary>
        public LazyDbFunction(DbPackage package)
            : base(package)
        {
        }

        [Browsable(false)]
        public bool LoadedResultSets { get; set; }

        public override List<DbCursor> GetResultSets(bool prompt)
        {
            if (!LoadedResultSets)
            {
                DbObjectsProvider.FillProcedureResultSets(this.Schema.Vendor, this, prompt);
                LoadedResultSets = true;
            }
            return base.GetResultSets(prompt);
        }

        [DisplayName("Schema")]
        [Description("Name of the database schema.")]
        [Category("General")]
        public new LazyDbSchema Schema
        {
            get
            {
                // Casts the base schema, so this throws if the function belongs to a schema that
                // is not a LazyDbSchema.
                return (LazyDbSchema)base.Schema;
            }
        }
    }
}
