/*
 * Describes a database trigger that belongs to a table, with its name, owning table and enabled
 * flag. The component-model attributes control how a property browser shows each property. A new
 * trigger starts out enabled.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization.Formatters.Binary;

using Devart.Common; 

namespace EntityDeveloper
{
    public class DbTrigger : DbObject
    {
        /// <summary>
        /// Set only in the constructor and read through Table; no setter exists.
        /// </summary>
        protected DbTableBase table;

        protected bool enabled;

        public DbTrigger(DbTableBase table)
        {
            this.table = table;
            this.enabled = true;
        }


        #region Properties

        /// <summary>
        /// Trigger's name
        /// </summary>
        [ReadOnly(true), Browsable(true), DisplayName("Name"), Description("Name of the trigger."), Category("General")]
        public string Name
        {
            // Redeclares the base Name so the attributes above apply to it; both get and set pass
            // straight through to base.Name.
            get { return(base.Name); }
            set { base.Name = value; }
        }

        public DbTableBase Table
        {
            get { return(this.table); }
        }

        /// <summary>
        /// Browsable(false) hides this property from a property browser, but code can still set it.
        /// </summary>
        [ReadOnly(true), Browsable(false), DisplayName("Enabled"), Description(""), Category("General")]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        #endregion
    }
}
