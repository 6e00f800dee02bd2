using System.Data;

namespace Devart.Common
{
    // A data table that is filled and updated through its own data adapter (the design-time adapter editor edits it).
    public class DbDataTable : DataTable
    {
        public IDbDataAdapter DataAdapter { get; set; }
    }
}
