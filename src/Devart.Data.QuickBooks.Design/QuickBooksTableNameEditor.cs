using System.Collections;
using System.Data;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
    // Drop-down of the table names of the loader's connection (opened if closed; no connection, no names).
    public class QuickBooksTableNameEditor : DropDownDatadaseObjectEditor
    {
        protected override IList GetItems(object instance)
        {
            QuickBooksConnection connection = ((QuickBooksLoader)instance).Connection;
            ArrayList names = new ArrayList();
            if (connection == null)
                return names;
            connection.Open();
            using (DataTable schema = connection.GetSchema("Tables"))
                foreach (DataRow row in schema.Rows)
                    names.Add(row["Name"].ToString());
            return names;
        }
    }
}
