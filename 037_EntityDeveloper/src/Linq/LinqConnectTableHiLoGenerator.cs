/*
 * Extends the table hi-lo generator with two strings: KeyField, a column name, and KeyFieldValue,
 * the value in that column that identifies the row. Both are entries in the inherited Parameters
 * collection, so serialized GeneratorParameter elements fill them and changes raise change
 * notifications.
 */
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
    public class LinqConnectTableHiLoGenerator : TableHiLoGenerator
    {
        public LinqConnectTableHiLoGenerator()
            : base()
        {
            // The entries start empty so the getters find a key before anything is assigned.
            Parameters.Add("KeyField", "");
            Parameters.Add("KeyFieldValue", "");
        }

        [Description("Name of the column, used for unique identification of table rows by the KeyFieldValue property."), Browsable(true), 
        RefreshProperties(RefreshProperties.Repaint), DisplayName("KeyField")]
        public string KeyField
        {
            get
            {
                return Parameters["KeyField"];
            }
            set
            {
                // Uses string equality. A null assignment differs from the empty default, so it is
                // stored and raises notifications.
                if (Parameters["KeyField"] != value)
                {
                    SendPropertyChanging("KeyField");
                    Parameters["KeyField"] = value;
                    SendPropertyChanged("KeyField");
                }
            }
        }

        [Browsable(true), DisplayName("KeyFieldValue"),
        RefreshProperties(RefreshProperties.Repaint), Description("The value that is used for unique identification of table rows by the KeyField column.")]
        public string KeyFieldValue
        {
            get
            {
                return Parameters["KeyFieldValue"];
            }
            set
            {
                if (Parameters["KeyFieldValue"] != value)
                {
                    SendPropertyChanging("KeyFieldValue");
                    Parameters["KeyFieldValue"] = value;
                    SendPropertyChanged("KeyFieldValue");
                }
            }
        }
    }
}
