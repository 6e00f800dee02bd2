/*
 * Represents a table-like view that uses the base primary-key support and redeclares Name only to
 * attach property-grid attributes.
 */
using System.ComponentModel;

namespace EntityDeveloper
{
    public class DbView : DbTableBase
    {
        public DbView(DbSchema schema) : base(schema) { }

        [Browsable(true)]
        [Category("General")]
        [ReadOnly(true)]
        [DisplayName("Name")]
        [Description("Name of the view.")]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
